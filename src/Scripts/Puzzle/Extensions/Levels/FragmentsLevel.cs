/*
 * Reveals jigsaw puzzles one at a time down a scrolling strip and plays them in order. Start
 * leaves only the first puzzle and its border active, with its pieces hidden. It then waits for a
 * touch after a grace period, which completes the year card and enables scrolling. Update compares
 * the scroll position with the current puzzle, and when the strip reaches it the pieces float in.
 * Completing a puzzle advances _currentPuzzleIndex, shrinks the finished puzzle, reveals the next
 * with its reason images, and shifts earlier content down before recalculating the scroller. After
 * the last puzzle, the end button appears and completes the level.
 */
using UnityEngine;


namespace Levels.Fragments
{
    public class FragmentsLevel : AbstractLevel
    {
        /// <summary>
        /// Compared with Time.time, the seconds since the game started, so touches that end in the
        /// first second are ignored.
        /// </summary>
        const float TOUCH_GRACE_PERIOD = 1;
        /// <summary>
        /// Used as a duration in seconds, as a distance in world units in ShowPuzzle, and as the
        /// base of the delays in coroutine_MoveEverythingDown.
        /// </summary>
        const float FADE_TIME = 1;
        /// <summary>
        /// Uniform scale a finished puzzle shrinks to, and a factor in the downward offsets.
        /// </summary>
        const float PUZZLE_SCALE = 0.5f;
        const float BORDER_SCALE = 1.00352f;

        [Header("Years intro")]
        [SerializeField] private ContentSequence _contentSequence;
        [SerializeField] private ContentNode _yearCard;

        [Header("Object references")]
        [SerializeField] private RectTransform _titleCard;
        /// <summary>
        /// _puzzles and _borders are indexed in parallel, so _borders needs at least as many
        /// entries as _puzzles.
        /// </summary>
        [SerializeField] private Puzzles.Jigsaw.JigsawPuzzle[] _puzzles;
        [SerializeField] private Transform[] _borders;

        [SerializeField] private NavButton _endButton;
        [SerializeField] private StripScroller _stripScroller;

        [Header("Reasons image references")]
        [SerializeField] private RectTransform[] _reasonGroup1;
        [SerializeField] private RectTransform[] _reasonGroup2;
        [SerializeField] private RectTransform[] _reasonGroup3;

        /// <summary>
        /// Index of the puzzle now being played. It equals _puzzles.Length once the last puzzle is
        /// done, which stops Update.
        /// </summary>
        private int _currentPuzzleIndex;
        /// <summary>
        /// Set when the current puzzle's pieces have floated in, and reset on completion, so that
        /// each puzzle's float-in starts only once.
        /// </summary>
        private bool _currentPuzzleShown;
        private RectTransform[][] _reasonGroups;

        protected override void Start()
        {
            base.Start();

            _endButton.OnClickEvent += OnEndButtonPress;

            foreach (var puzzle in _puzzles)
            {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
                puzzle.gameObject.SetActive(false);
            }

            foreach (var border in _borders)
            {
                border.gameObject.SetActive(false);
            }

            // The first puzzle's content and frame start now, but its pieces stay inactive until
            // the strip scrolls to it.
            _puzzles[0].ContentNode.StartNode();
            _puzzles[0].gameObject.SetActive(true);
            _borders[0].gameObject.SetActive(true);

            foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in _puzzles[0].Pieces)
            {
                piece.gameObject.SetActive(false);
            }

            _endButton.SetStateImmediate(NavButtonState.Hidden);

            TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;

            // imma iterate this puppy
            _reasonGroups = new RectTransform[][] { _reasonGroup1, _reasonGroup2, _reasonGroup3 };
            foreach (var group in _reasonGroups)
            {
                foreach (var image in group)
                {
                    image.gameObject.SetActive(false);
                }
            }
        }

        protected override void Update()
        {
            base.Update();

            if (_currentPuzzleIndex < _puzzles.Length)
            {
                if (_puzzles[_currentPuzzleIndex] != null && !_currentPuzzleShown)
                {
                    float scrollPosition = _stripScroller.ScrollPosition;
                    float puzzlePosition = -_puzzles[_currentPuzzleIndex].CameraRegion.Center.y;

                    // puzzlePosition negates the camera region's centre y. For a centre at y = -2
                    // it is 2, so the float-in starts once the scroll position reaches 1.9.
                    if (scrollPosition >= puzzlePosition - 0.1f)
                    {
                        _currentPuzzleShown = true;
                        OnPuzzleScrolledTo(_puzzles[_currentPuzzleIndex]);
                    }
                }
            }
        }

        private void OnTouchEnd(TouchInfo touch)
        {
            if (Time.time < TOUCH_GRACE_PERIOD)
            {
                return;
            }
            // Unsubscribing after the first accepted touch makes the year card complete only once;
            // scrolling is enabled FADE_TIME (1 s) later.
            TouchInputManager.Instance.OnTouchEndEvent -= OnTouchEnd;
            _yearCard.CompleteNode();
            TimeDelayedCallback(FADE_TIME, () =>
            {
                _stripScroller.EnableScrolling();
            });
        }

        private void OnEndButtonPress()
        {
            CompleteLevel();
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            Debug.Log("Completing puzzle " + puzzle.Name);
            // Colliders are switched off so the finished puzzle can no longer be touched.
            foreach (Collider2D col in puzzle.GetComponentsInChildren<Collider2D>())
            {
                col.enabled = false;
            }
            _currentPuzzleIndex++;
            _currentPuzzleShown = false;
            // With 3 puzzles, finishing puzzle 0 starts puzzle 1, shrinks puzzle 0, reveals puzzle
            // 1 and raises reason group 0. Finishing puzzle 2 takes the else branch, which raises
            // no reason group and shows the end button.
            if (_currentPuzzleIndex < _puzzles.Length)
            {
                _puzzles[_currentPuzzleIndex].ContentNode.StartNode();
                ZoomPuzzle(_currentPuzzleIndex - 1);
                ShowPuzzle(_currentPuzzleIndex);
                StartCoroutine(coroutine_MoveReasonsUp(_reasonGroups[_currentPuzzleIndex - 1]));
                StartCoroutine(coroutine_MoveEverythingDown(_currentPuzzleIndex - 1));
            }
            else // END OF PUZZLES
            {
                ZoomPuzzle(_currentPuzzleIndex - 1);
                StartCoroutine(coroutine_MoveEverythingDown(_currentPuzzleIndex - 1));
                _endButton.SetState(NavButtonState.Visible);
                _endButton.GetComponent<ContentNode>().StartNode();
            }
        }

        private void ZoomPuzzle(int index)
        {
            // Both tweens run for 3.4 s, which coroutine_MoveEverythingDown waits out with its 3.6
            // s delay.
            Easing.TweenScale(_puzzles[index].transform, _puzzles[index].transform.localScale, Vector3.one * PUZZLE_SCALE, 3.4f, Easing.Type.QuadInOut);
            Easing.TweenScale(_borders[index].transform, _borders[index].transform.localScale, Vector3.one * BORDER_SCALE, 3.4f, Easing.Type.QuadInOut);
        }

        private void ShowPuzzle(int index)
        {
            _puzzles[index].gameObject.SetActive(true);
            _borders[index].gameObject.SetActive(true);
            // Slides the puzzle and its border up from 1 unit below their current position over 1
            // s. The pieces stay hidden until Update sees the puzzle scrolled to.
            Easing.TweenPosition(_puzzles[index].transform, _puzzles[index].transform.position + Vector3.down * FADE_TIME, _puzzles[index].transform.position, FADE_TIME, Easing.Type.QuadOut);
            Easing.TweenPosition(_borders[index].transform, _borders[index].transform.position + Vector3.down * FADE_TIME, _borders[index].transform.position, FADE_TIME, Easing.Type.QuadOut);

            foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in _puzzles[index].Pieces)
            {
                piece.gameObject.SetActive(false);
            }
        }

        private void OnPuzzleScrolledTo(Puzzles.Jigsaw.JigsawPuzzle puzzle)
        {
            StartCoroutine(coroutine_PiecesFloatIn(puzzle));
        }

        private System.Collections.IEnumerator coroutine_MoveReasonsUp(RectTransform[] group)
        {
            // Waits 2.5 s, then activates each image and slides it up from 1024 local units below
            // over 2.4 s.
            yield return new WaitForSeconds(2.5f);

            foreach (RectTransform image in group)
            {
                image.gameObject.SetActive(true);
                Easing.TweenLocalPosition(image, image.transform.localPosition + Vector3.down * 1024, image.transform.localPosition, 1.5f + 0.9f, Easing.Type.QuadOut);
            }
            yield return null;
        }

        private System.Collections.IEnumerator coroutine_PiecesFloatIn(Puzzles.Jigsaw.JigsawPuzzle puzzle)
        {
            // Bounds limiting is off while offsets place pieces outside the puzzle, and it is
            // restored after 2 s, the longest possible tween.
            puzzle.limitPiecesToBounds = false;
            puzzle.Show();
            Puzzles.Jigsaw.JigsawPuzzlePiece[] pieces = puzzle.Pieces;

            foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in pieces)
            {
                piece.gameObject.SetActive(true);

                // Each piece starts one unit out along the direction of its local position; a
                // piece at (3, 4, 0) starts with offset (0.6, 0.8, 0).
                Vector3 outPosition = piece.transform.localPosition.normalized;

                piece.PositionOffset = outPosition;
                piece.SetPositionsInstantly();
                // The float overload returns a duration between 1 and 2 s, and the completion
                // callback sets the offset exactly to zero.
                float randomness = Random.Range(1, 2.0f);
                Easing.TweenValue(0, 1, randomness, Easing.Type.CubicOut, delegate (float t) {
                    piece.PositionOffset = Vector3.Lerp(outPosition, Vector3.zero, t);
                }, delegate () {
                    piece.PositionOffset = Vector3.zero;
                });

            }
            yield return new WaitForSeconds(2.0f);
            puzzle.limitPiecesToBounds = true;
        }

        /// <summary>
        /// Waits 3.6 s, after the 3.4 s shrink, then moves every puzzle before index down. Puzzles
        /// move by 0.5 × 0.41015625 = 0.205078125 local units, while borders, reason images and the
        /// title card move by 0.5 × 0.8203125 × 1024 = 420. Only y is given for each target.
        /// </summary>
        private System.Collections.IEnumerator coroutine_MoveEverythingDown(int index)
        {
            yield return new WaitForSeconds(FADE_TIME * 3.6f);

            for (int i = 0; i < index; i++)
            {
                Puzzles.Jigsaw.JigsawPuzzle p = _puzzles[i];
                p.TweenLocalPosition(
                    p.transform.localPosition,
                    new Nullable3(y: p.transform.localPosition.y - (PUZZLE_SCALE * 0.41015625f)),
                    FADE_TIME * 1.4f,
                    Easing.Type.QuadOut
                );

                Transform b = _borders[i];
                b.TweenLocalPosition(
                    b.transform.localPosition,
                    new Nullable3(y: b.transform.localPosition.y - (PUZZLE_SCALE * 0.8203125f * 1024)),
                    FADE_TIME * 1.4f,
                    Easing.Type.QuadOut
                );

                RectTransform[] group = _reasonGroups[i];
                foreach (RectTransform image in group)
                {
                    image.TweenLocalPosition(
                        image.localPosition,
                        new Nullable3(y: image.transform.localPosition.y - (PUZZLE_SCALE * 0.8203125f * 1024)),
                        FADE_TIME * 1.4f,
                        Easing.Type.QuadOut
                    );
                }
            }

            // The title card moves only from the second completed puzzle on; index 0 leaves it
            // where it is.
            if (index > 0)
            {
                _titleCard.TweenLocalPosition(
                   _titleCard.localPosition,
                   new Nullable3(y: _titleCard.transform.localPosition.y - (PUZZLE_SCALE * 0.8203125f * 1024)),
                   FADE_TIME * 1.4f,
                   Easing.Type.QuadOut
               );
            }
            // Waits the 1.4 s tween time so the scroller measures the final positions.
            yield return new WaitForSeconds(FADE_TIME * 1.4f);
            _stripScroller.RecalculatePositions();
        }
    }
}
