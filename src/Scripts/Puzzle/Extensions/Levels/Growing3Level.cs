/*
 * Runs a level of jigsaw puzzles solved one after another below an intro title card, with one
 * caption per puzzle and an outro revealed at the end. Awake subscribes to puzzle events, records
 * the outro's height, finds the strip scroller and caches every collider. Start hides the puzzles
 * and frame, loads the saved collage texture, drops the outro by one unit and shows the start
 * button after a second. StartFirstPuzzle shows the first puzzle, fades the intro out and fades
 * the frame in. Each completion shows the next puzzle. After the last, the outro slides back, the
 * puzzles stack up, scrolling is enabled, colliders are disabled and the end button appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Levels.Growing3
{
    public class Growing3Level : AbstractLevel
    {
        [SerializeField] private ContentSequence _contentSequence;
        [SerializeField] private Material _butterflyMaterial;
        [SerializeField] private Renderer _frame;

        [SerializeField] private Puzzles.Jigsaw.JigsawPuzzle[] _puzzles;

        [Header("Intro")]
        [SerializeField] private Transform _intro;
        [SerializeField] private CanvasGroup _titleCard;
        [SerializeField] private NavButton _startButton;

        [Header("Outro")]
        [SerializeField] private GameObject _outro;
        [SerializeField] private NavButton _endButton;

        /// <summary>
        /// Indexed by puzzle index in coroutine_ShowCaption, so it needs at least as many entries
        /// as _puzzles.
        /// </summary>
        [SerializeField, HideInInspector] private GrowingLevelLabel[] _captions;

        private int _currentPuzzleIndex = 0;
        /// <summary>
        /// Captured in Awake, before Start moves the outro one unit down, so MoveOutro returns it
        /// to its authored height.
        /// </summary>
        private float _outroYPosition;
        private StripScroller _stripScroller;
        private Collider2D[] _colliders;

        protected override void Awake()
        {
            base.Awake();
            foreach (var puzzle in _puzzles)
            {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
                puzzle.OnPuzzleShowEvent += OnPuzzleShow;
            }

            _outroYPosition = _outro.transform.position.y;

            _stripScroller = FindObjectOfType<StripScroller>();

            // The true argument includes inactive children, so colliders of hidden puzzles are
            // cached as well.
            _colliders = GetComponentsInChildren<Collider2D>(true);
        }

        protected override void Start()
        {
            base.Start();
            _startButton.SetStateImmediate(NavButtonState.Hidden);
            _startButton.OnClickEvent += OnStartPressed;

            TimeDelayedCallback(1, () =>
            {
                _startButton.SetState(NavButtonState.Visible);
            });
            _endButton.OnClickEvent += OnEndPressed;

            foreach (var puzzle in _puzzles)
            {
                puzzle.Hide();
            }
            _captions[0].Show(0);
            _frame.gameObject.SetActive(false);
            LoadSavedTexture();
            _outro.transform.position = _outro.transform.position + Vector3.down;
        }

        private void OnStartPressed()
        {
            _contentSequence.Next();
            _startButton.SetState(NavButtonState.Hidden);
        }

        private void OnEndPressed()
        {
            CompleteLevel();
        }

        protected override void Update()
        {
            base.Update();

            // Pressing S solves every piece of the current puzzle. The index check stops this once
            // all puzzles are done.
            if (Input.GetKeyDown(KeyCode.S) && _currentPuzzleIndex < _puzzles.Length)
            {
                foreach (var piece in _puzzles[_currentPuzzleIndex].Pieces)
                {
                    piece.SolveImmediately();
                }
            }
        }

        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            _currentPuzzleIndex++;
            // Reaching _puzzles.Length means every puzzle is solved, and the index stays there.
            if (_currentPuzzleIndex >= _puzzles.Length)
            {
                MoveOutro();
                StartCoroutine(coroutine_MovePuzzles());
                _stripScroller.EnableScrolling();
                DiableColliders();
                _endButton.SetStateImmediate(NavButtonState.Visible);
            }
            else
            {
                _puzzles[_currentPuzzleIndex].ShowPuzzle();
            }
        }

        /// <summary>
        /// By now _currentPuzzleIndex already points at the shown puzzle, so the caption index
        /// matches it. The as cast gives null for a puzzle that is not a JigsawPuzzle.
        /// </summary>
        private void OnPuzzleShow(AbstractPuzzle puzzle)
        {
            StartCoroutine(coroutine_PiecesFloatIn(puzzle as Puzzles.Jigsaw.JigsawPuzzle));
            StartCoroutine(coroutine_ShowCaption(_currentPuzzleIndex));
        }

        private void FadeOutIntro()
        {
            GraphicRaycaster g = _intro.GetComponentInChildren<GraphicRaycaster>();
            // Disabling the raycaster stops the intro UI from taking clicks while the title fades
            // from 1 to 0 over 1 s.
            g.enabled = false;
            Easing.TweenValue(1, 0, 1, Easing.Type.Linear, delegate (float t)
            {
                _titleCard.alpha = t;
            });
        }

        public void StartFirstPuzzle()
        {
            _puzzles[0].ShowPuzzle();
            FadeOutIntro();
            StartCoroutine(coroutine_FrameFadeIn());
        }

        private void LoadSavedTexture()
        {
            if (_butterflyMaterial == null)
            {
                return;
            }

            // The collage image is put on the material only when its state is Available; otherwise
            // the material keeps its texture and a warning is logged.
            if (CollageData.Data.CollageImageState == PlayerCollageImageData.State.Available)
            {
                _butterflyMaterial.mainTexture = CollageData.Data.CollageImage;
            }
            else
            {
                Debug.LogWarning("No render texture saved!");
            }
        }

        private void MoveOutro()
        {
            // Tweens y from its current value, one unit below, back to the height recorded in
            // Awake over 1 s.
            _outro.transform.TweenPosition(
                new Nullable3(y: _outro.transform.position.y),
                new Nullable3(y: _outroYPosition),
                1,
                Easing.Type.QuadOut,
                removeStartTweenSameHandler: true
            );
        }

        private void DiableColliders()
        {
            foreach (var collider in _colliders)
            {
                collider.enabled = false;
            }
        }

        /// <summary>
        /// After 1 s each puzzle moves so the last sits at y 0 and each earlier one is 0.65 higher.
        /// With 3 puzzles that gives 1.3, 0.65 and 0, and the intro goes to 1.95, above them. After
        /// another second every caption except the last fades in before the scroller is
        /// recalculated.
        /// </summary>
        private IEnumerator coroutine_MovePuzzles()
        {
            yield return new WaitForSeconds(1);
            for (int i = 0; i < _puzzles.Length; i++)
            {
                Puzzles.Jigsaw.JigsawPuzzle p = _puzzles[i];
                p.transform.TweenPosition(
                    new Nullable3(y: p.transform.position.y),
                    new Nullable3(x: null, y: 0.65f * (_puzzles.Length - i - 1)),
                    1,
                    Easing.Type.QuadOut,
                    removeStartTweenSameHandler: true
                );
            }
            
            _intro.SetPosition(null, 0.65f * _puzzles.Length, null, false);
            _titleCard.alpha = 1.0f;
            yield return new WaitForSeconds(1);

            for (int i = 0; i < _captions.Length - 1; i++)
            {
                GrowingLevelLabel l = _captions[i];
                l.gameObject.SetActive(true);
                l.Show(1);
            }
            _stripScroller.RecalculatePositions();
        }

        private IEnumerator coroutine_PiecesFloatIn(Puzzles.Jigsaw.JigsawPuzzle puzzle)
        {
            // Only puzzles after the first wait 2 s, the same delay coroutine_ShowCaption uses
            // before showing their caption.
            if (_currentPuzzleIndex > 0)
            {
                yield return new WaitForSeconds(2.0f);
            }

            puzzle.limitPiecesToBounds = false;
            puzzle.Show();
            Puzzles.Jigsaw.JigsawPuzzlePiece[] pieces = puzzle.Pieces;

            foreach (Puzzles.Jigsaw.JigsawPuzzlePiece piece in pieces)
            {
                Vector3 outPosition = piece.transform.localPosition.normalized;

                piece.PositionOffset = outPosition;
                piece.SetPositionsInstantly();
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

        private IEnumerator coroutine_ShowCaption(int index)
        {
            // The caption's object is hidden, the previous caption fades after 1 s, and this
            // caption appears 2 s later, 3 s after the show.
            _captions[index].gameObject.SetActive(false);
            yield return new WaitForSeconds(1);
            if (index > 0)
            {
                _captions[index - 1].Hide();
            }
            yield return new WaitForSeconds(2);
            _captions[index].gameObject.SetActive(true);
            _captions[index].Show();
        }

		private IEnumerator coroutine_FrameFadeIn()
		{
            yield return new WaitForSeconds(1.0f);
            _frame.gameObject.SetActive(true);
            // Renderer.material gives this renderer its own material copy, whose _Opacity goes
            // from 0 to 1 over 1 s after a 1 s wait.
            yield return Easing.TweenValue(0f, 1f, 1.0f, Easing.Type.Linear, delegate (float t) {
                _frame.material.SetFloat("_Opacity", t);
            });
        }
    }
}
