/*
 * Runs a panel as a fixed sequence of player jigsaw puzzles, each followed by an AI-solved
 * counterpart, and then closes the panel. StartActivity calls NextPuzzle, which reveals the puzzle
 * at _currentPuzzleIndex and advances the index. When the player solves it, OnPuzzleComplete
 * starts coroutine_HideBubble, which shrinks the puzzle, pans the camera to the matching
 * _hisPuzzles entry, plays that puzzle's show and solve steps and then calls NextPuzzle again.
 * Once the index passes the last puzzle, OnPanelComplete raises the event, pans the camera back
 * and deactivates the object. Start must run before StartActivity, because Start wires up the
 * completion and piece-solve handlers.
 */
using System.Collections;
using System.Collections.Generic;
using Puzzles;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using UnityEngine;

namespace Levels.Fight
{
    public class FightLevelPanelPhaseOne : AbstractMonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Shader float on each piece's material, tweened from 1 to 0 to flash the pieces when a
        /// puzzle is solved.
        /// </summary>
        private const string FLASH_PROPERTY = "_FlashValue";
        private const float BACKGROUND_COLOR_SMOOTHING = 5.0f;
        #endregion

        #region Inspector
        [Header("References")]
        [SerializeField] private JigsawPuzzle[]                 _puzzles;
        /// <summary>
        /// Paired by index with _puzzles: entry i plays after the player's puzzle i. It needs at
        /// least as many entries as _puzzles for the index - 1 lookups in coroutine_HideBubble.
        /// </summary>
        [SerializeField] private AIJigsawPuzzle[]               _hisPuzzles;
        [SerializeField] private CameraRegionComponent          _cameraRegion;
        [SerializeField] private FightLevelBubblePool           _bubblePool;
        [SerializeField] private ContentScroller                _input;
        [SerializeField] private FightLevelCharacterAnimator    _characerAnimator;
        /// <summary>
        /// Moved horizontally to each active puzzle and merged with the camera region to form the
        /// area that dragged pieces are limited to.
        /// </summary>
        [SerializeField] private CameraRegionComponent          _pieceBounds;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter   _stingFlorence;
        [SerializeField] private FMODUnity.StudioEventEmitter   _stingKrish;
        #endregion

        #region Public members
        public System.Action             OnPanelCompleteEvent;
        #endregion

        #region Properties
        public ContentNode ContentNode { get { return this._contentNode; } }
        public CameraRegion CameraRegion { get { return this._cameraRegion.region; } }
        private float _cameraPosition
        {
            get
            {
                // Horizontal offset of the level camera from this panel's origin.
                return LevelCamera.Instance.transform.position.x - this.transform.position.x;
            }
        }
        #endregion
        #region Private members
        private Vector3      _outlineScale;
        /// <summary>
        /// Number of puzzles started so far. While a puzzle is active it points one past that
        /// puzzle.
        /// </summary>
        private int          _currentPuzzleIndex;
        private bool         _isStarted;
        private bool         _isComplete;
        private ContentNode  _contentNode;
        #endregion

        #region MonoBehaviour messages
        protected override void Start()
        {
            base.Start();

            // Each puzzle stays hidden until NextPuzzle reveals it. Piece bounds stay off until
            // coroutine_ShowPuzzle finishes sliding it in.
            foreach (JigsawPuzzle p in this._puzzles)
            {
                p.OnPuzzleCompleteEvent                 += this.OnPuzzleComplete;
                p.gameObject.SetActive(false);
                p.limitPiecesToBounds                   = false;
                foreach (JigsawPuzzlePiece piece in p.Pieces)
                {
                    // Turning off the collider stops a solved piece from being picked up again.
                    piece.OnPieceSolve                  += this.OnPuzzlePieceSolved;
                }
            }
            
            this._contentNode                           = GetComponent<ContentNode>();
        }

        protected override void Update()
        {
            base.Update();
            // Pressing S completes the panel at once, but only while it is running.
            if (this._isStarted && !this._isComplete && Input.GetKeyDown(KeyCode.S))
            {
                //update camera
                this.OnPanelComplete();
            }
        }
        #endregion

        #region Public methods
        public void StartActivity()
        {
            // The guard starts the puzzle sequence only once, but the ContentNode is started on
            // every call.
            if (!this._isStarted)
            {
                this._isStarted = true;
                this.NextPuzzle();
            }
            if (this._contentNode != null)
            {
                this._contentNode.StartNode();
            }
        }
        #endregion

        #region Private methods
        private void NextPuzzle()
        {
            if (this._currentPuzzleIndex < this._puzzles.Length)
            {
                JigsawPuzzle puzzle                         = this._puzzles[this._currentPuzzleIndex];
                puzzle.gameObject.SetActive(true);
                StartCoroutine(this.coroutine_ShowPuzzle(puzzle));

                //set input bounds to limit the camera seeing ahead of itself
                CameraRegion end                            = new CameraRegion(this._input.StartRegion);
                end.Position                                = end.Position.Set(x: puzzle.transform.position.x);
                end.Recalculate();
                this._input.EndRegion                       = end;

                this._bubblePool.ShowHerSmallBubble();
                //only enable input after first iteration to keep game intro linear
                if (this._currentPuzzleIndex > 0)
                {
                    this._input.SetInput(true);
                }

                // Incremented after setup, so the coroutines that run later see the index as one
                // past the active puzzle.
                this._currentPuzzleIndex++;
            }
            else
            {
                // With 3 puzzles: after the third is solved the index is 3, which fails the check,
                // so the panel completes here.
                this.OnPanelComplete();
            }
        }

        private void OnPanelComplete()
        {
            if (this.OnPanelCompleteEvent != null)
            {
                this.OnPanelCompleteEvent();
            }

            // Stopping the scroller first keeps it from moving the camera while the tween pulls
            // the camera back to the panel.
            this._input.StopImmediate();
            Easing.TweenPosition(LevelCamera.Instance.transform,
                                from: LevelCamera.Instance.transform.position,
                                  to: this.transform.position,
                            duration: 1.0f,
                                type: Easing.Type.SineInOut);
            this._isComplete                                = true;

            if (this._contentNode != null)
            {
                this._contentNode.CompleteNode();
            }

            // The camera tween lasts 1 s. The characters and bubbles start fading at 1 s and the
            // panel is deactivated at 2 s, after that 1 s fade has finished.
            this.TimeDelayedCallback(seconds: 1.0f, callback: () =>
            {
                this._characerAnimator.HideAll(crossfade: true);
                this._bubblePool.FadeOutAllBubbles(time: 1.0f);
            });

            this.TimeDelayedCallback(seconds: 2.0f, callback: () =>
            {
                this.gameObject.SetActive(false);
            });
        }
        #endregion

        #region Callback handlers
        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            StartCoroutine(this.coroutine_HideBubble(puzzle: puzzle as JigsawPuzzle));
        }

        private void OnPuzzlePieceSolved(JigsawPuzzlePiece piece)
        {
            piece.Collider.enabled                          = false;
        }

        /// <summary>
        /// Builds the piece bounds from the panel's bound region, centred on the puzzle's x, and
        /// grows them to include the camera's current region.
        /// </summary>
        private void SetPieceBounds(JigsawPuzzle puzzle)
        {
            this._pieceBounds.region.Position       = new Vector3(puzzle.transform.position.x, this._pieceBounds.region.Center.y, this._pieceBounds.region.Center.z);
            this._pieceBounds.region.Recalculate();

            Bounds bounds                           = this._pieceBounds.region.Bounds;
            bounds.Encapsulate(LevelCamera.Instance.CurrentRegion.Bounds);
            puzzle.SetPieceBounds(bounds);
        }
        #endregion

        #region Coroutines & IEnumerators
        /// <summary>
        /// The full sequence after a player solve: flash the pieces, shrink the puzzle over 0.7 s,
        /// yank the camera to the paired AI puzzle, let it show and solve itself, spawn his bubble,
        /// update the characters, then move on to the next puzzle.
        /// </summary>
        private IEnumerator coroutine_HideBubble(JigsawPuzzle puzzle)
        {
            JigsawPuzzlePiece[] pieces = puzzle.Pieces;
            foreach (JigsawPuzzlePiece piece in pieces)
            {
                Material material = piece.GetComponent<Renderer>().material;
                // Resets alpha to 1 so that every piece is fully visible while it flashes.
                material.color = new Color(material.color.r, material.color.g, material.color.b, 1.0f);
                Easing.TweenValue(from: 1.0f, to: 0.0f,
                             duration: 0.7f,
                                 type: Easing.Type.QuadOut,
                               update: (value) =>
                {
                    material.SetFloat(FLASH_PROPERTY, value);
                });
            }
            // The sting and her bubble fire 0.5 s in, while the shrink below is still running.
            TimeDelayedCallback(0.5f, this._stingFlorence.Play);

            TimeDelayedCallback(0.5f, () =>
            {
                this._bubblePool.SpawnHerBubble(this._currentPuzzleIndex);
            });

            Vector3 outlineScale = puzzle.transform.localScale;
            float start = Time.time, t;
            while (Time.time < start + 0.7f)
            {
                // t runs from 0 to 1 over 0.7 s. LerpUnclamped keeps eased values outside 0..1
                // instead of clipping them.
                t = Mathf.InverseLerp(start, start + 0.7f, Time.time);
                puzzle.transform.localScale = Vector3.LerpUnclamped(outlineScale, Vector3.zero, t: Easing.Ease(type: Easing.Type.BackIn, time: t));
                yield return null;
            }
            // Snaps the scale to zero, because the loop can exit before t reaches exactly 1.
            puzzle.transform.localScale = Vector3.zero;

            yield return new WaitForSeconds(seconds: 0.5f);

            yield return this.coroutine_YankCamera();
            this._bubblePool.ShowHisSmallBubble();
            // Index - 1 is the AI puzzle paired with the player puzzle just solved. Show and solve
            // are awaited in order.
            yield return this.StartCoroutine(this._hisPuzzles[this._currentPuzzleIndex - 1].coroutine_Show());
            yield return this.StartCoroutine(this._hisPuzzles[this._currentPuzzleIndex - 1].coroutine_Solve());
            // The hide step is started but not awaited, so the bubble and sting below overlap with
            // it.
            this.StartCoroutine(this._hisPuzzles[this._currentPuzzleIndex - 1].coroutine_Hide());

            yield return new WaitForSeconds(seconds: 0.5f);
            this._bubblePool.SpawnHisBubble(this._currentPuzzleIndex);
            this._stingKrish.Play();

            // Character frames change only between puzzles. With 3 puzzles, solving the first
            // gives index 1, which sets frame 0. The last solve skips this.
            if (this._currentPuzzleIndex < this._puzzles.Length)
            {
                yield return new WaitForSeconds(seconds: 0.5f);
                this._characerAnimator.SetFrames(index: this._currentPuzzleIndex - 1, crossfade: true);
            }
            yield return new WaitForSeconds(seconds: 0.5f);

            this.NextPuzzle();
        }

        private IEnumerator coroutine_ShowPuzzle(JigsawPuzzle puzzle)
        {
            Vector3 puzzlePosition = puzzle.transform.localPosition;
            yield return Easing.TweenLocalPosition(puzzle.transform,
                                                      from: puzzlePosition + Vector3.down * 0.5f,
                                                        to: puzzlePosition,
                                                  duration: 0.5f,
                                                      type: Easing.Type.ExpoOut);
            puzzle.limitPiecesToBounds                      = true;
            this.SetPieceBounds(puzzle: puzzle);
        }

        private IEnumerator coroutine_YankCamera()
        {
            // Mathf.Min keeps the lookup within _hisPuzzles even when it is shorter than _puzzles.
            Vector3 scrollPosition                          = this._hisPuzzles[Mathf.Min(this._currentPuzzleIndex - 1, this._hisPuzzles.Length - 1)].transform.position;
            scrollPosition                                  = scrollPosition.Set(y: this.transform.position.y, z: this.transform.position.z);
            CameraRegion end                                = new CameraRegion(this._input.EndRegion);
            end.Position                                    = scrollPosition;
            end.Recalculate();
            // Moves the scroller's start region up to the AI puzzle, so the player cannot scroll
            // back behind it.
            this._input.StartRegion                         = end;
            this._input.StopImmediate();
            yield return Easing.TweenPosition(LevelCamera.Instance.transform,
                                                   from: LevelCamera.Instance.transform.position,
                                                     to: scrollPosition,
                                               duration: 1.0f,
                                                   type: Easing.Type.SineOut);
        }
        #endregion
    }
}
