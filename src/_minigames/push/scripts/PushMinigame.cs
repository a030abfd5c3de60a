/*
 * A tap-to-fill meter. Each button press raises a target by 0.08. Until the meter is solved, the
 * target decays at 0.2 per second. The shown Value eases toward the target and is reported through
 * OnValueChangedEvent every frame once StartMinigame has been called. When the target reaches 1,
 * OnCompleteEvent fires, the button is locked and decay stops. When the value settles within 0.001
 * of 1, a final 1 is reported and updates stop.
 */
using UnityEngine;
using Rewired;
using System;

namespace Levels.Minigames.Push
{
    public class PushMinigame : AbstractMonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Lerp rate per second; at 60 fps each frame closes about 1/6 of the remaining gap.
        /// </summary>
        private const float SMOOTHING = 10;
        /// <summary>
        /// With no decay, 13 presses are needed: 12 × 0.08 = 0.96, and the 13th press reaches 1.04,
        /// which is clamped to 1.
        /// </summary>
        private const float PRESS_AMOUNT = 0.08f;
        /// <summary>
        /// To make progress, the player must press faster than 0.2 / 0.08 = 2.5 times per second.
        /// </summary>
        private const float DECLINE_SPEED = 0.2f;
        private const float EPSILON = 0.001f;
        #endregion

        #region Fields
        [SerializeField]
        private UISimpleButton _button;

        private float _targetPosition;
        private float _currentPosition;
        private bool _isSolved;
        private bool _isStarted;
        private bool _isFinished;
        #endregion

        #region Events
        public Action<float> OnValueChangedEvent;
        public Action OnCompleteEvent;
        #endregion

        #region Properties
        public float Value { get { return _currentPosition; } }
        #endregion

        #region Lifecycle
        protected override void Start()
        {
            base.Start();


            // OnButtonPress does not check _isStarted, so presses before StartMinigame still raise
            // the target, while decay waits for the start.
            _button.OnDownEvent += OnButtonPress;
        }

        protected override void Update()
        {
            base.Update();


            if(_isFinished)
            {
                return;
            }
            if(!_isStarted)
            {
                return;
            }
            // Once solved and settled, this sends exactly 1 and then stops all further updates.
            if(_isSolved && Mathf.Abs(_currentPosition - 1) < EPSILON)
            {
                _isFinished = true;
                if (OnValueChangedEvent != null)
                {
                    OnValueChangedEvent(1f);
                }
                return;
            }

            _currentPosition = Mathf.Lerp(_currentPosition, _targetPosition, Time.deltaTime * SMOOTHING);
            if (!_isSolved)
            {
                _targetPosition -= DECLINE_SPEED * Time.deltaTime;
                // The clamp keeps the decaying target from going below 0.
                _targetPosition = Mathf.Clamp01(_targetPosition);
            }

            if(OnValueChangedEvent != null)
            {
                OnValueChangedEvent(_currentPosition);
            }
        }
        #endregion

        #region Commands
        public void StartMinigame()
        {
            _isStarted = true;
        }
        #endregion

        #region Handlers
        private void OnButtonPress()
        {
            _targetPosition += PRESS_AMOUNT;

            // Completion fires at press time, before the displayed value has eased up to 1.
            if(_targetPosition >= 1)
            {
                _targetPosition = 1;
                _isSolved = true;
                _button.IsInteractive = false;
                if(OnCompleteEvent != null)
                {
                    OnCompleteEvent();
                }
            }
        }
        #endregion
    }
}
