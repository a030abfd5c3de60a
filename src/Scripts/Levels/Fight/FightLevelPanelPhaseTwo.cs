/*
 * Runs a timed tug-of-war between the player and an AI opponent, each solving randomly picked
 * puzzle clones. StartActivity starts coroutine_PanelActivity, which records the start time, shows
 * the characters, spawns the first player puzzle and starts the endless AI puzzle loop. Each solve
 * calls IncrementScore, which pushes _targetScore toward +1 (Florence) or -1 (Krish). Update
 * smooths that value into _currentScore and tilts _rotationContainer by it. The panel ends when
 * the score reaches ±1, when _timeout elapses or when S is pressed, and the winner is picked by
 * the sign of _currentScore. Both coroutine chains check _isComplete so they stop once the panel
 * is done.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Puzzles;
using Puzzles.AIJigsaw;
using Puzzles.Jigsaw;
using UnityEngine;

namespace Levels.Fight
{
    public class FightLevelPanelPhaseTwo : AbstractMonoBehaviour
    {
        #region Enums & Declarations
        public enum Player { Florence, Krish, }

        public delegate void PanelCompleteAction(Player winner);
        #endregion

        #region Constants
        private const string FLASH_PROPERTY = "_FlashValue";

        private const float COLOR_FADE_SMOOTHING = 1.5f;
        /// <summary>
        /// Rate used in Update's per-frame lerp that moves the tilt toward its target.
        /// </summary>
        private const float ROTATION_SMOOTHING = 1.0f;

        /// <summary>
        /// Number of bubbles spawned for each solved puzzle.
        /// </summary>
        private const int BUBBLE_EMIT_COUNT = 3;
        #endregion

        #region Inspector
        [Header("Object references")]
        [SerializeField] private Transform                      _rotationContainer;
        [SerializeField] private CameraRegionComponent          _cameraRegion;
        [SerializeField] private FightLevelBubblePool           _bubblePool;
        [SerializeField] private JigsawPuzzle[]                 _herPuzzleTemplates;
        [SerializeField] private AIJigsawPuzzle[]               _hisPuzzleTemplates;
        [SerializeField] private FightLevelCharacterAnimator    _characerAnimator;

        [Header("Audio")]
        [SerializeField] private FMODUnity.StudioEventEmitter   _stingFlorence;
        [SerializeField] private FMODUnity.StudioEventEmitter   _stingKrish;
        [SerializeField] private FightLevelPuzzleAudio          _audioSubscriber;

        [Header("Scoring properties")]
        [SerializeField]
        [Range(0.0f, 1.0f)]             private float           _scoreMultiplierStart = 0.2f;
        [SerializeField]
        [Range(0.0f, 1.0f)]             private float           _scoreMultiplierEnd = 0.6f;
        [SerializeField]
        [Range(0.0f, 1.0f)]             private float           _winThreshold;
        /// <summary>
        /// Its UpdatePosition turns the target score into the smoothed current score each frame.
        /// </summary>
        [SerializeField]                private ArrivalBehaviour _smoothing;

        [Header("Other properties")]
        [SerializeField]                private float           _hisSolveTimeMin = 1.0f;
        [SerializeField]                private float           _hisSolveTimeMax = 2.0f;
        [SerializeField]                private float           _timeout = 30.0f;
        /// <summary>
        /// Tilt in degrees at a score of ±1.
        /// </summary>
        [SerializeField]                private float           _maxRotation = 30.0f;

        #endregion

        #region Public members
        public PanelCompleteAction                              OnPanelCompleteEvent;
        #endregion

        #region Properties
        public ContentNode                      ContentNode     { get { return this._contentNode; } }
        public CameraRegion                     CameraRegion    { get { return this._cameraRegion.region; } }
        private float _scoreMultiplier
        {
            get
            {
                // Example: start 0.2, end 0.6, timeout 30 gives 0.4 at 15 s. InverseLerp clamps,
                // so the value stays 0.6 after the timeout.
                return Mathf.Lerp(   this._scoreMultiplierStart,
                                     this._scoreMultiplierEnd, 
                        t: Mathf.InverseLerp(this._startTime, 
                                             this._startTime + this._timeout, 
                                             Time.time));
            }
        }
        #endregion

        #region Private members
        private bool                                            _isComplete;
        private bool                                            _isStarted;

        private ContentNode                                     _contentNode;
        private bool                                            _interruptingHim;
        private bool                                            _interruptingHer;

        private JigsawPuzzle                                    _activeHerPuzzle;
        private AIJigsawPuzzle                                  _activeHisPuzzle;

        /// <summary>
        /// The score runs from -1 to 1. Positive favours Florence and negative favours Krish.
        /// </summary>
        private float _targetScore, _currentScore, _startTime;
        private float _currentRotation, _targetRotation;
        #endregion

        #region MonoBehavior messages
        protected override void Awake()
        {
            base.Awake();
            // Templates stay hidden. Only their instantiated clones are shown.
            foreach (JigsawPuzzle p in this._herPuzzleTemplates)
            {
                p.limitPiecesToBounds                           = false;
                p.gameObject.SetActive(false);
            }
            foreach (AIJigsawPuzzle p in this._hisPuzzleTemplates)
            {
                p.gameObject.SetActive(false);
            }

            this._contentNode                                   = GetComponent<ContentNode>();
        }
        
        protected override void Update()
        {
            base.Update();

            // Nothing runs before StartActivity or after completion.
            if (!this._isStarted || this._isComplete)
            {
                return;
            }

            // On timeout, OnPanelComplete sets _isComplete, so this branch runs once. It also
            // fades the player's current puzzle.
            if (Time.time > this._startTime + this._timeout)
            {
                this.OnPanelComplete();
                if (this._activeHerPuzzle != null)
                {
                    this.FadePuzzle(this._activeHerPuzzle);
                }

                this._bubblePool.HideHerSmallBubble();
            }
            if (this._isStarted && !this._isComplete && Input.GetKeyDown(KeyCode.S))
            { 
                this.OnPanelComplete();
                // Only the S-key path stops the running coroutines.
                this.StopAllCoroutines();
            }

            this._currentScore                                  = this._smoothing.UpdatePosition(this._targetScore);
            // A score of 1 gives -_maxRotation, 0 gives 0 and -1 gives +_maxRotation (for example
            // -30, 0 and +30 degrees).
            this._targetRotation                                = Mathf.Lerp(this._maxRotation, -this._maxRotation, Mathf.InverseLerp(-1.0f, 1.0f, this._currentScore));
            this._currentRotation                               = Mathf.Lerp(this._currentRotation, this._targetRotation, Time.deltaTime * ROTATION_SMOOTHING);
            this._rotationContainer.SetLocalEulerAngles(z: this._currentRotation);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The guard means repeated calls never start a second activity coroutine.
        /// </summary>
        public void StartActivity()
        {
            if (!this._isStarted)
            {
                this._isStarted                                 = true;
                StartCoroutine(this.coroutine_PanelActivity());
            }
        }
        #endregion

        #region Private methods
        private void NextPuzzle()
        {
            if (!this._isComplete)
            {
                if (this._activeHerPuzzle != null)
                {
                    // The previous player clone is destroyed before a fresh random clone replaces
                    // it.
                    Object.Destroy(this._activeHerPuzzle.gameObject);
                }
                this._activeHerPuzzle = Instantiate(this._herPuzzleTemplates.PickRandom(), this.transform);
                // Each clone is new, so its completion event gets exactly one subscription.
                this._activeHerPuzzle.OnPuzzleCompleteEvent     += this.OnPuzzleComplete;
                this._activeHerPuzzle.name                      = "[HER PUZZLE]";
                this._activeHerPuzzle.gameObject.SetActive(true);
                this._audioSubscriber.SubscribePuzzle(puzzle: this._activeHerPuzzle);
              
                StartCoroutine(this.coroutine_ShowPuzzle(this._activeHerPuzzle));

                this._bubblePool.ShowHerSmallBubble();
            }
        }

        /// <summary>
        /// A solve on the losing side jumps the score to the multiplier on the solver's side. A
        /// solve past the threshold jumps it to ±1. Otherwise the score moves a multiplier fraction
        /// of the way to ±1. Example for Florence: -0.5 becomes 0.4 with a multiplier of 0.4, and
        /// 0.3 becomes 0.3 + (1 - 0.3) × 0.4 = 0.58 if the threshold is above 0.3.
        /// </summary>
        private void IncrementScore(Player player)
        {
            if (player == Player.Florence)
            {
                if (this._targetScore < 0.0f)
                {
                    this._targetScore = this._scoreMultiplier;
                }
                else if (this._targetScore >= this._winThreshold)
                {
                    this._targetScore = 1.0f;
                }
                else
                {
                    this._targetScore = Mathf.Lerp(this._targetScore, 1.0f, this._scoreMultiplier);
                }
            }
            else
            {
                if (this._targetScore > 0.0f)
                {
                    this._targetScore = -this._scoreMultiplier;
                }
                else if (this._targetScore <= -this._winThreshold)
                {
                    this._targetScore = -1.0f;
                }
                else
                {
                    this._targetScore = Mathf.Lerp(this._targetScore, -1.0f, this._scoreMultiplier);
                }
            }
        }

        private void OnPanelComplete()
        {
            // Uses the smoothed score rather than the target, and a score of exactly 0 counts as a
            // win for Krish.
            Player winner                                       = this._currentScore > 0.0f ? Player.Florence : Player.Krish;
            
            if (this.OnPanelCompleteEvent != null)
            {
                this.OnPanelCompleteEvent(winner: winner);
            }

            this._isComplete                                    = true;

            if (this._contentNode != null)
            {
                this._contentNode.CompleteNode();
            }
        }
        #endregion

        #region Callback handlers
        private void OnPuzzleComplete(AbstractPuzzle puzzle)
        {
            StartCoroutine(this.coroutine_HideBubble(puzzle: puzzle as JigsawPuzzle));
        }

        private void OnHisPuzzleComplete(AIJigsawPuzzle puzzle)
        {
            
        }

        private void FadePuzzle(JigsawPuzzle puzzle)
        {
            Debug.Log("Fading puzzle", puzzle);
            // Fades the alpha of all sprite renderers under the puzzle, such as its outlines, over
            // 1 s.
            SpriteRenderer[] outlines                           = puzzle.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer renderer in outlines)
            {
                Easing.TweenValue(from: 1.0f, to: 0.0f,
                                 duration: 1.0f,
                                     type: Easing.Type.QuadOut,
                                   update: (float t) =>
                {
                    renderer.color                              = renderer.color.ToAlpha(t);
                });
            }

            foreach (JigsawPuzzlePiece piece in puzzle.Pieces)
            {
                Renderer renderer                               = piece.GetComponent<Renderer>();
                // Disables the collider and destroys only the piece component, not its GameObject,
                // so the renderer remains for the fade below.
                piece.GetComponent<Collider2D>().enabled        = false;
                Destroy(piece);
                Easing.TweenValue(from: 1.0f, to: 0.0f,
                                 duration: 1.0f,
                                     type: Easing.Type.QuadOut,
                                   update: (float t) =>
                {
                    renderer.material.color                     = renderer.material.color.ToAlpha(t);
                });
            }
        }
        #endregion

        #region Coroutines & IEnumerators
        private IEnumerator coroutine_ShowPuzzle(JigsawPuzzle puzzle)
        {

            Vector3 puzzlePosition                              = puzzle.transform.localPosition;
            yield return Easing.TweenLocalPosition(puzzle.transform,
                                                      from: puzzlePosition + Vector3.down * 0.5f,
                                                        to: puzzlePosition,
                                                  duration: 0.5f,
                                                      type: Easing.Type.ExpoOut);
            // Piece bounds are turned on only after the 0.5 s slide-in finishes.
            puzzle.limitPiecesToBounds                          = true;
        }

        private IEnumerator coroutine_PanelActivity()
        {
            // Hides the characters instantly, then crossfades in frame 0 after a second.
            this._characerAnimator.HideAll(crossfade: false);

            // Recorded before the 2 s intro, so the timeout and score multiplier count from this
            // moment.
            this._startTime                                     = Time.time;
            yield return new WaitForSeconds(1.0f);
            this._characerAnimator.SetFrames(index: 0, crossfade: true);
            yield return new WaitForSeconds(1.0f);
            this.NextPuzzle();

            // The AI loop starts only after the first player puzzle is shown.
            StartCoroutine(this.coroutine_IterateThroughHisBubbles());
        }

        private IEnumerator coroutine_IterateThroughHisBubbles()
        {
            // Each AI puzzle runs to the end before the next begins. The loop ends once the panel
            // completes.
            while (!this._isComplete)
            {
                yield return StartCoroutine(this.coroutine_ShowAndSolveHisBubble());
            }   
            
        }
        
        private IEnumerator coroutine_ShowAndSolveHisBubble()
        {
            this._activeHisPuzzle                               = Instantiate(this._hisPuzzleTemplates.PickRandom(), this.transform);
            this._activeHisPuzzle.gameObject.SetActive(true);
            this._activeHisPuzzle.name                          = "[HIS PUZZLE]";
            this._activeHisPuzzle.OnPuzzleCompleteEvent         += this.OnHisPuzzleComplete;
            // InverseLerp(1, -1, score) maps a score of 1 to the minimum time and -1 to the
            // maximum, so the AI solves faster while the player leads. With min 1, max 2 and a
            // score of 0, the time is 1.5 s.
            this._activeHisPuzzle.SetSolveTime(time: Mathf.Lerp(this._hisSolveTimeMin, this._hisSolveTimeMax, t: Mathf.InverseLerp(1.0f, -1.0f, this._targetScore)));
            this._audioSubscriber.SubscribeAIPuzzle(puzzle: this._activeHisPuzzle);

            yield return null;  //wait a frame for his puzzle to correctly be positioned

            this._bubblePool.ShowHisSmallBubble();

            yield return this.StartCoroutine(this._activeHisPuzzle.coroutine_Show());
            yield return this.StartCoroutine(this._activeHisPuzzle.coroutine_Solve());
            // Hide is started without waiting. The completion check below covers panels that ended
            // during show or solve.
            this.StartCoroutine(this._activeHisPuzzle.coroutine_Hide());

            if (this._isComplete)
            {
                yield break;
            }

            yield return new WaitForSeconds(seconds: 0.5f);
            
            this._bubblePool.SpawnHisBubble(BUBBLE_EMIT_COUNT);
            this._stingKrish.Play();
            // Checked again in case the panel ended during the 0.5 s wait.
            if (this._isComplete)
            {
                yield break;
            }

            this.IncrementScore(player: Player.Krish);
            // Reaching ±1 ends the panel, fades the player's puzzle and leaves this clone to its
            // hide coroutine.
            if (Mathf.Abs(this._targetScore) >= 1.0f)
            {
                this.OnPanelComplete();
                if (this._activeHerPuzzle != null)
                {
                    this.FadePuzzle(this._activeHerPuzzle);
                }

                this._bubblePool.HideHerSmallBubble();
                yield break;
            }

            yield return new WaitForSeconds(seconds: 0.5f);
            // Reached only when the panel continues. The clone is removed before the loop
            // instantiates the next one.
            Object.Destroy(this._activeHisPuzzle.gameObject);
        }

        /// <summary>
        /// Flashes and shrinks the solved player puzzle, scores the solve for Florence, then either
        /// ends the panel or shows the next puzzle after 0.5 s.
        /// </summary>
        private IEnumerator coroutine_HideBubble(JigsawPuzzle puzzle)
        {
            
            JigsawPuzzlePiece[] pieces = puzzle.Pieces;
            foreach (JigsawPuzzlePiece piece in pieces)
            {
                Material material = piece.GetComponent<Renderer>().material;
                material.color = new Color(material.color.r, material.color.g, material.color.b, 1.0f);
                Easing.TweenValue(from: 1.0f, to: 0.0f,
                               duration: 0.7f,
                                   type: Easing.Type.QuadOut,
                                 update: (value) =>
                {
                    material.SetFloat(FLASH_PROPERTY, value);
                });
            }
            // The sting and her bubbles fire 0.5 s in, during the shrink.
            TimeDelayedCallback(0.5f, this._stingFlorence.Play);

            TimeDelayedCallback(0.5f, () =>
            {
                this._bubblePool.SpawnHerBubble(BUBBLE_EMIT_COUNT);
            });

            Vector3 outlineScale = puzzle.transform.localScale;
            float start = Time.time, t;
            while (Time.time < start + 0.7f)
            {
                t = Mathf.InverseLerp(start, start + 0.7f, Time.time);
                // t goes from 0 to 1 over 0.7 s. Eased values outside 0..1 are applied unclipped.
                puzzle.transform.localScale = Vector3.LerpUnclamped(outlineScale, Vector3.zero, t: Easing.Ease(type: Easing.Type.BackIn, time: t));
                yield return null;
            }
            puzzle.transform.localScale                         = Vector3.zero;

            // No score is given if the panel ended while the puzzle was shrinking.
            if (this._isComplete)
            {
                yield break;
            }
            this.IncrementScore(player: Player.Florence);
            if (Mathf.Abs(this._targetScore) >= 1.0f)
            {
                this.OnPanelComplete();
                this._bubblePool.HideHisSmallBubble();
                yield break;
            }
            
            yield return new WaitForSeconds(seconds: 0.5f);

            this.NextPuzzle();
        }
        
        private IEnumerator coroutine_Shake(Transform transform)
        {
            float t                                             = 0.0f;
            Vector3 startPosition                               = transform.localPosition;
            while (t < 0.4f)
            {
                float val                                       = t / 0.4f;
                // Random offset of up to ±0.02 that shrinks linearly to zero over 0.4 s of
                // LocalDeltaTime, after which the start position is restored.
                transform.localPosition                         = startPosition + new Vector3(Random.Range(-0.02f, 0.02f), Random.Range(-0.02f, 0.02f)) * (1 - val);
                t                                               += this.LocalDeltaTime;
                yield return null;
            }
            transform.localPosition                             = startPosition;
            yield return null;
        }
        #endregion
    }
}
