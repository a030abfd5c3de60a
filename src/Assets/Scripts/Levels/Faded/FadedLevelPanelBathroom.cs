/*
 * Toothbrush panel. It adds the absolute horizontal drag from the minigame into a total, shows the
 * total's share of _requiredDeltas on a progress bar, and scrubs the character animation to the
 * touch x position. When the total reaches the requirement, it hides the bar, disables input and
 * completes the node half a second later.
 */
using UnityEngine;

using System.Collections;

using Levels.Minigames;

using Levels.Minigames.Toothbrush;

namespace Levels.Faded
{
    [RequireComponent(typeof(ContentNode))]
    public class FadedLevelPanelBathroom : AbstractFadedLevelInteractivePanel
    {
        #region Serialized

        [Header("Visuals")]
        [SerializeField]
        private Animator _florenceAnimator;

        [Header("Game")]
        [SerializeField]
        private MinigameProgressBar _bar;
        [SerializeField]
        private ToothbrushMinigame _game;
        [SerializeField]
        [Tooltip ("The amount of seconds the player must interact with the toothbrush in order to complete the panel")]
        private float _requiredDeltas = 20;

        #endregion

        #region Private Properties

        private float _totalDelta;

        private float _currentX;

        private bool _completing;

        /// <summary>
        /// Normalized time at which the animation is sampled. It is smoothed toward the touch x
        /// each frame.
        /// </summary>
        protected float _animationTime = 0f;

        #endregion

        #region AbstractFadedLevelPanel Implementation

        protected override void Awake()
        {
            base.Awake();

            _game.OnInteractionEvent += OnToothbrushInteraction;
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnPanelStart()
        {
            base.OnPanelStart();

            StartCoroutine(coroutine_Start());
            
        }

        protected override void Update()
        {
            base.Update();

            // Once the node is complete, the animation, the bar and the completion check all stop
            // updating.
            if (ContentNodeState == ContentNode.State.Complete)
                return;
                     
            if (_florenceAnimator.isActiveAndEnabled)
            {
                // Smooths toward the touch x, then samples the animation at that normalized time
                // with speed 0, so the animation is scrubbed by hand instead of playing.
                _animationTime = Mathf.Lerp(_animationTime, _game.TouchPosition.x, Time.deltaTime * 20);
                _florenceAnimator.Play("anim", 0, _animationTime);
                _florenceAnimator.speed = 0;

            }
            

            // The bar moves a fraction, LocalDeltaTime * 20, of the remaining gap toward the
            // progress ratio each frame.
            float p = _totalDelta / _requiredDeltas;
            if (p != _bar.Value)
                _bar.Value = Mathf.Lerp(_bar.Value, p, LocalDeltaTime * 20);

            // _completing ensures the completion coroutine starts only once, even though Update
            // keeps running until the node reports Complete.
            if (!_completing && _totalDelta >= _requiredDeltas)
            {
                _completing = true;
                StartCoroutine(coroutine_Complete());
            }
        }

        #endregion

        #region Game Event Handling

        private void OnToothbrushInteraction(Vector2 normalizedDelta)
        {
            // Only the size of the x movement counts, so strokes in both directions add up. For
            // example, deltas of 0.3 and -0.2 add 0.5.
            _totalDelta += Mathf.Abs(normalizedDelta.x);
        }

        #endregion

        #region Private Methods

        private IEnumerator coroutine_Start ()
        {
            // Waits one frame after panel start before showing the bar.
            yield return null;

            _bar.Show ();
        }

        private IEnumerator coroutine_Complete()
        {
            _bar.Hide();
            _game.DisableInput();

            yield return WaitForSeconds(0.5f);

            CompleteContentNode();
        }

        #endregion
    }
}
