/*
 * Runs a panel of jigsaw puzzles one at a time, where each puzzle the player solves is answered by
 * a matching AI puzzle. StartActivity reveals the first puzzle. Solving a puzzle shrinks it away,
 * moves the camera to the AI counterpart, lets that counterpart show, solve and hide itself, then
 * calls NextPuzzle, which reveals the next puzzle or completes the panel. _currentPuzzleIndex
 * advances when a puzzle is shown, so during the follow-up it points one past the solved puzzle.
 * Completion raises OnPanelCompleteEvent, pans the camera back to the panel, completes the content
 * node and fades characters and bubbles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using UnityEngine;

namespace Levels.Argument {
    public class ArgumentLevelPanelPhaseOne : AbstractMonoBehaviour {
        /// <summary>
        /// The material float on each piece that coroutine_HideBubble animates from 1 down to 0.
        /// </summary>
        private const string FLASH_PROPERTY = "_FlashValue";
        private const float BACKGROUND_COLOR_SMOOTHING = 5f;
        /*
         * Events
         */

        public Action OnPanelCompleteEvent;

        /*
         * Editor properties
         */

        [Header("References")]
        [SerializeField]
        private JigsawPuzzle[] _puzzles;

        /// <summary>
        /// Paired by index with _puzzles. The Show, Solve and Hide calls index this array without
        /// clamping, so it needs at least as many entries as _puzzles.
        /// </summary>
        [SerializeField]
        private AIJigsawPuzzle[] _hisPuzzles;

        [SerializeField]
        private CameraRegionComponent _cameraRegion;

        [SerializeField]
        private ArgumentLevelBubblePool _bubblePool;

        [SerializeField]
        private ArgumentLevelCameraInput _input;

        [SerializeField]
        private ArgumentLevelCharacterAnimator _characerAnimator;

        [SerializeField]
        private CameraRegionComponent _pieceBounds;

        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _stingFlorence;

        [SerializeField]
        private FMODUnity.StudioEventEmitter _stingKrish;

        [Header("Properties")]
        [SerializeField]
        private Color _florenceColor = Color.red;

        [SerializeField]
        private Color _krishColor = Color.blue;

        /*
         * Public accessors
         */

        public ContentNode ContentNode {
            get {
                return _contentNode;
            }
        }

        public CameraRegion CameraRegion {
            get {
                return _cameraRegion.region;
            }
        }

        /*
         * Calculated vectors and properties
         */

        private float _cameraPosition {
            get {
                // Camera x relative to this panel. For example, a camera at x 12 and a panel at x
                // 10 give 2.
                return LevelCamera.Instance.transform.position.x - transform.position.x;
            }
        }

        private Vector3 _outlineScale;

        private int _currentPuzzleIndex;
        private bool _isStarted;
        private bool _isComplete;

        private ContentNode _contentNode;

        protected override void Start() {
            base.Start();

            // Every puzzle starts hidden and unclamped. coroutine_ShowPuzzle turns clamping on
            // only once the puzzle has slid into place.
            foreach (JigsawPuzzle puzzle in _puzzles) {
                puzzle.OnPuzzleCompleteEvent += OnPuzzleComplete;
                puzzle.gameObject.SetActive(false);
                puzzle.limitPiecesToBounds = false;

                foreach (JigsawPuzzlePiece piece in puzzle.Pieces) {
                    piece.OnPieceSolve += OnPuzzlePieceSolved;
                }
            }

            _contentNode = GetComponent<ContentNode>();
        }

        protected override void Update() {
            base.Update();

            // S finishes the panel early, but only between StartActivity and completion. The
            // object is then deactivated one second later, after the camera pan has finished.
            if (_isStarted && !_isComplete && Input.GetKeyDown(KeyCode.S)) {
                OnPanelComplete();

                TimeDelayedCallback(1f, () => {
                    gameObject.SetActive(false);
                });
            }
        }

        public void StartActivity() {
            // The guard makes the first puzzle appear only once. The content node is still started
            // on every call.
            if (!_isStarted) {
                _isStarted = true;

                NextPuzzle();
            }

            if (_contentNode != null) {
                _contentNode.StartNode();
            }
        }

        private void NextPuzzle() {
            // Once every puzzle has been shown and solved, the next call completes the panel
            // instead.
            if (_currentPuzzleIndex < _puzzles.Length) {      
                JigsawPuzzle next = _puzzles[_currentPuzzleIndex];
                next.gameObject.SetActive(true);

                StartCoroutine(coroutine_ShowPuzzle(next));

                // The player cannot scroll left of the current puzzle.
                _input.MinPosition = next.transform.position.x;
                _bubblePool.ShowHerSmallBubble();

                // Scrolling stays off for the first puzzle and turns on from the second onward.
                if (_currentPuzzleIndex > 0) {
                    _input.ScrollingEnabled = true;
                }

                // The index is incremented after use, so it is now one past the puzzle just shown.
                // For example, showing puzzle 0 leaves it at 1.
                _currentPuzzleIndex++;
            } else {
                OnPanelComplete();
            }
        }

        private void OnPanelComplete() {
            if (OnPanelCompleteEvent != null) {
                OnPanelCompleteEvent();
            }

            _input.ScrollingEnabled = false;

            // Pans the camera back to the panel's own position over 1 second.
            Easing.TweenPosition(
                LevelCamera.Instance.transform,
                LevelCamera.Instance.transform.position,
                transform.position,
                1f,
                Easing.Type.SineInOut
            );

            _isComplete = true;

            if (_contentNode != null) {
                _contentNode.CompleteNode();
            }

            _characerAnimator.HideAll(true);

            _bubblePool.FadeOutAllBubbles(1.0f);
        }

        /*
         * Event handlers
         */

        private void OnPuzzleComplete(AbstractPuzzle puzzle) {
            StartCoroutine(coroutine_HideBubble(puzzle as JigsawPuzzle));
        }

        private void OnPuzzlePieceSolved(JigsawPuzzlePiece piece) {
            // A solved piece stops taking input.
            piece.Collider.enabled = false;
        }

        /*
         * Camera bounds
         */

        private void SetPieceBounds(JigsawPuzzle puzzle) {
            // Moves the bounds region across to the puzzle's x and keeps the region's own centre
            // height and depth.
            _pieceBounds.region.Position = new Vector3(
                puzzle.transform.position.x,
                _pieceBounds.region.Center.y,
                _pieceBounds.region.Center.z
            );

            _pieceBounds.region.Recalculate();

            Bounds encapsulating = _pieceBounds.region.Bounds;

            // Widening to the current camera region lets pieces be dragged anywhere in either
            // area.
            encapsulating.Encapsulate(LevelCamera.Instance.CurrentRegion.Bounds);

            puzzle.SetPieceBounds(encapsulating);
        }

        /*
         * Coroutines
         */

        private IEnumerator coroutine_HideBubble(JigsawPuzzle puzzle) {
            JigsawPuzzlePiece[] pieces = puzzle.Pieces;

            for (int i = 0; i < pieces.Length; ++i) {
                JigsawPuzzlePiece piece = pieces[i];
                
                // Renderer.material gives each piece its own material instance, so the alpha and
                // flash changes affect only this piece.
                Material material = piece.GetComponent<Renderer>().material;
                material.color = new Color(
                    material.color.r,
                    material.color.g,
                    material.color.b,
                    1f
                );

                // This tween is not yielded, so every piece flashes at once while the shrink below
                // runs.
                Easing.TweenValue(
                    1f,
                    0f,
                    0.7f,
                    Easing.Type.QuadOut,
                    (t) => {
                        material.SetFloat(FLASH_PROPERTY, t);
                    }
                );
            }

            // The her-side sting and bubble arrive 0.5 seconds in, part-way through the 0.7-second
            // shrink.
            TimeDelayedCallback(0.5f, _stingFlorence.Play);
            TimeDelayedCallback(0.5f, _bubblePool.SpawnHerBubble);

            Vector3 initialScale = puzzle.transform.localScale;
            float timeStart = Time.time;
            float timeEnd = timeStart + 0.7f;

            while (Time.time < timeEnd) {
                float t = Mathf.InverseLerp(timeStart, timeEnd, Time.time);
                // LerpUnclamped lets eased values outside 0 to 1 pass through to the scale
                // unchanged.
                puzzle.transform.localScale = Vector3.LerpUnclamped(
                    initialScale,
                    Vector3.zero,
                    Easing.Ease(Easing.Type.BackIn, 0f, 1f, t)
                );

                yield return null;
            }

            // The loop can end with t just short of 1, so the scale is snapped to exactly zero.
            puzzle.transform.localScale = Vector3.zero;

            yield return new WaitForSeconds(0.5f);

            yield return coroutine_YankCamera();
            _bubblePool.ShowHisSmallBubble();
            // Index minus one is the puzzle just solved. For example, after solving puzzle 0 the
            // index is 1, so AI puzzle 0 runs. Show and Solve are awaited, while Hide runs
            // alongside the following wait.
            yield return StartCoroutine(_hisPuzzles[_currentPuzzleIndex - 1].coroutine_Show());
            yield return StartCoroutine(_hisPuzzles[_currentPuzzleIndex - 1].coroutine_Solve());
            StartCoroutine(_hisPuzzles[_currentPuzzleIndex - 1].coroutine_Hide());
            yield return new WaitForSeconds(0.5f);
            
            _stingKrish.Play();
            _bubblePool.SpawnHisBubble();

            // True for every puzzle except the last. With three puzzles, solving puzzle 0 (index
            // 1) sets frames 0 and solving puzzle 2 (index 3) skips this step.
            if (_currentPuzzleIndex < _puzzles.Length) {
                yield return new WaitForSeconds(0.5f);

                _characerAnimator.SetFrames(_currentPuzzleIndex - 1);
            }

            yield return new WaitForSeconds(0.5f);

            // Either reveals the next puzzle or, after the last one, completes the panel.
            NextPuzzle();
        }

        private IEnumerator coroutine_ShowPuzzle(JigsawPuzzle puzzle) {
            Vector3 puzzlePosition = puzzle.transform.localPosition;

            // The puzzle rises from half a unit below its resting place over 0.5 seconds.
            yield return Easing.TweenLocalPosition(
                puzzle.transform,
                puzzlePosition + Vector3.down * 0.5f,
                puzzlePosition,
                0.5f,
                Easing.Type.ExpoOut
            );

            puzzle.limitPiecesToBounds = true;

            // Bounds are computed only after the slide, when the puzzle is at its final position.
            SetPieceBounds(puzzle);
        }

        private IEnumerator coroutine_YankCamera() {
            // The index is clamped to the last AI puzzle. The camera keeps the panel's height and
            // depth and only moves sideways.
            Vector3 scrollPosition = _hisPuzzles[Mathf.Min(_currentPuzzleIndex - 1, _hisPuzzles.Length - 1)].transform.position;
            scrollPosition = scrollPosition.Set(y: transform.position.y, z: transform.position.z);

            _input.ScrollingEnabled = false;
            // Scrolling is locked during the move, and the right limit becomes the AI puzzle's x.
            _input.MaxPosition = scrollPosition.x;

            yield return Easing.TweenPosition(
                LevelCamera.Instance.transform,
                LevelCamera.Instance.transform.position,
                scrollPosition,
                1f,
                Easing.Type.SineInOut
            );
        }

        private IEnumerator coroutine_FadeBackground(Color color) {
            // The starting colour is captured once, so the lerp runs from a fixed colour to the
            // target over 1 second.
            Color fromColor = LevelCamera.Instance.Camera.backgroundColor;

            yield return Easing.TweenValue(
                0f,
                1f,
                1f,
                Easing.Type.ExpoOut,
                (t) => {
                    LevelCamera.Instance.Camera.backgroundColor = Color.LerpUnclamped(
                        fromColor,
                        color,
                        t
                    );
                }
            );
        }
    }
}
