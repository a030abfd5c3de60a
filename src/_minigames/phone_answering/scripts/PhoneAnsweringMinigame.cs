/*
 * Runs a ringing phone screen as a state machine of Off, Ringing, Answered and Ended. Update
 * cross-fades the panels, the fader and the shake strength from the current state. StartPhone
 * starts a looping coroutine that vibrates and rotates or shakes the phone whenever the state is
 * Ringing. Answering fires OnCallAnsweredEvent and reports how many calls were declined before it.
 * Declining fires OnCallEndedEvent and then either ends the minigame or turns the phone off and
 * rings again after 1–2 s. While one button is held down, the other button is made
 * non-interactive.
 */
using System;
using UnityEngine;
using System.Collections;
using FMODUnity;
using UnityEngine.UI;

namespace Levels.Minigames.PhoneAnswering
{

    public class PhoneAnsweringMinigame : AbstractMonoBehaviour
    {
        #region Types
        public enum ShakeMode
        {
            Shake,
            Rotate
        }

        public enum State
        {
            Off,
            Ringing,
            Answered,
            Ended
        }
        #endregion

        #region Constants
        /// <summary>
        /// Decides which branch of coroutine_Ring runs; with Rotate, the position shake is skipped.
        /// </summary>
        private static readonly ShakeMode SHAKE_MODE = ShakeMode.Rotate;
        #endregion

        #region Events
        public event Action OnCallAnsweredEvent;
        public event Action OnCallEndedEvent;
        #endregion

        #region Public Fields
        /// <summary>
        /// When true, declining moves to Ended; when false, the phone goes Off and rings again.
        /// </summary>
        public bool completeOnCallEnded;
        #endregion

        #region Fields
        [Space(10)]
        [SerializeField]
        private CanvasGroup _fader;

        [Header("Screens")]
        [SerializeField]
        private CanvasGroup _ringingPanel;
        [SerializeField]
        private CanvasGroup _answeredPanel;
        [SerializeField]
        private Text _answeredTimeText;

        [Header("Buttons")]
        [SerializeField]
        private UISimpleButton _answerButton;
        [SerializeField]
        private UISimpleButton _endButton;

        [Header("Audio")]
        [SerializeField]
        private StudioEventEmitter _sfxVibrate;
        [SerializeField]
        private StudioEventEmitter _sfxAnswer;
        [SerializeField]
        private StudioEventEmitter _sfxDecline;

        /// <summary>
        /// 0 shows the ringing panel and 1 shows the answered panel; it eases between them.
        /// </summary>
        private float _screenValue = 0;
        /// <summary>
        /// Scales the shake or rotation amplitude; it eases up while Ringing and down otherwise.
        /// </summary>
        private float _shakeInfluence = 0;
        private Quaternion _startRotation;
        private Vector3 _startPosition;
        private State _state;
        private float _callTime;
        /// <summary>
        /// Number of declined calls, sent to analytics when the call is finally answered.
        /// </summary>
        private int _ignoreCount = 0;
        #endregion

        #region Lifecycle
        protected override void Awake()
        {
            base.Awake();


            _state = State.Off;

            _answerButton.OnClickEvent += OnAnswered;
            _answerButton.OnDownEvent += OnAnswerButtonDown;
            _answerButton.OnUpEvent += OnAnswerButtonUp;

            _endButton.OnClickEvent += OnEnded;
            _endButton.OnDownEvent += OnEndButtonDown;
            _endButton.OnUpEvent += OnEndButtonUp;


            // Rest pose; the Shake branch returns the phone to _startPosition after each burst.
            _startPosition = transform.localPosition;
            _startRotation = transform.localRotation;
        }

        protected override void Update()
        {
            base.Update();


            _screenValue = MathUtils.FrameLerp(_screenValue, 0.3f, _state == State.Answered);
            _answeredPanel.alpha = _screenValue;
            _ringingPanel.alpha = 1 - _screenValue;

            _shakeInfluence = MathUtils.FrameLerp(_shakeInfluence, 0.1f, _state == State.Ringing);

            _fader.alpha = MathUtils.FrameLerp(_fader.alpha, 0.2f, _state == State.Off);
            // The fader blocks input only while it is mostly visible, above 0.1 alpha.
            _fader.blocksRaycasts = _fader.alpha > 0.1f;

            // The minutes always show 00, and the seconds wrap into [0, 59) through Repeat. For
            // example, 65 s gives 6 and displays "00:06". The float is rounded by the "00" format.
            _answeredTimeText.text = "00:" + Mathf.Repeat(Time.time - _callTime, 59).ToString("00");
        }
        #endregion

        #region Commands
        public void StartPhone()
        {
            // The coroutine runs at once up to its first yield, which happens while the state is
            // not yet Ringing. It sees Ringing from the next frame on.
            StartCoroutine(coroutine_Ring());
            _state = State.Ringing;
            EnableButtons();
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Acts only while Ringing, so repeated clicks or clicks after ending do nothing.
        /// </summary>
        private void OnAnswered()
        {
            if(_state != State.Ringing)
            {
                return;
            }


            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
            _sfxVibrate.Stop();
            _sfxAnswer.Play();

            if (OnCallAnsweredEvent != null)
            {
                OnCallAnsweredEvent();
            }

            _state = State.Answered;
            _callTime = Time.time;


            // Reports the current scene ID together with the decline count.
            AnalyticsManager.OnMinigamePhoneCompleted(LevelManager.CurrentLevel.LevelInfo.SceneID, _ignoreCount);
        }

        /// <summary>
        /// The four down/up handlers make each button non-interactive while the other is held, so
        /// answer and decline cannot be triggered together.
        /// </summary>
        private void OnAnswerButtonDown()
        {
            _endButton.IsInteractive = false;
        }

        private void OnEndButtonDown()
        {
            _answerButton.IsInteractive = false;
        }

        private void OnAnswerButtonUp()
        {
            _endButton.IsInteractive = true;
        }

        private void OnEndButtonUp()
        {
            _answerButton.IsInteractive = true;
        }

        /// <summary>
        /// Like OnAnswered, this acts only while Ringing.
        /// </summary>
        private void OnEnded()
        {
            if (_state != State.Ringing)
            {
                return;
            }

            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
            _sfxVibrate.Stop();
            _sfxDecline.Play();

            if(OnCallEndedEvent != null)
            {
                OnCallEndedEvent();
            }

            if (completeOnCallEnded)
            {
                _state = State.Ended;
            }
            else
            {
                _state = State.Off;
                // The coroutine sets Off again, then after a random delay sets Ringing, which lets
                // coroutine_Ring start a new burst.
                OffThenRing();
            }
            // The count goes up in both branches, whether the minigame ends or rings again.
            _ignoreCount++;

            
        }

        private void OffThenRing()
        {
            StartCoroutine(coroutine_EndThenRing());
        }

        private void EnableButtons()
        {
            _endButton.IsInteractive = true;
            _answerButton.IsInteractive = true;
        }
        #endregion

        #region IEnumerators
        private IEnumerator coroutine_EndThenRing()
        {
            _state = State.Off;
            yield return WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
            _state = State.Ringing;
        }


        /// <summary>
        /// Loops forever. Each cycle waits until the state is Ringing, plays the vibrate sound,
        /// runs one shake or rotate burst, then pauses 1 s. A burst is not cut short by a state
        /// change; its motion fades only through _shakeInfluence.
        /// </summary>
        private IEnumerator coroutine_Ring()
        {
            var hapticTimer = 0f;

            while (true)
            {
                while(_state != State.Ringing)
                {
                    yield return null;
                }


                _sfxVibrate.Play();

                switch(SHAKE_MODE)
                {
                    case ShakeMode.Shake:
                    {
                        var t = 0f;
                        while (t < 0.8f)
                        {
                            // A haptic tick fires at most every 0.01 s of game time.
                            if(Time.time - hapticTimer > 0.01f)
                            {
                                HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);
                                hapticTimer = Time.time;
                            }

                            var val = t / 0.8f;
                            // The random offset is up to ±20 units per axis, fading linearly to
                            // zero over the 0.8 s burst and scaled by the shake influence.
                            transform.localPosition = _startPosition + new Vector3(UnityEngine.Random.Range(-20f, 20f), UnityEngine.Random.Range(-20f, 20f), 0) * (1 - val) * _shakeInfluence;

                            t += LocalDeltaTime;
                            yield return null;
                        }
                        transform.localPosition = _startPosition;
                    }
                    break;

                    case ShakeMode.Rotate:
                    {
                        var rotation = -5f;
                        var t = 0f;
                        while (t < 2)
                        {
                            if(Time.time - hapticTimer > 0.01f)
                            {
                                HapticFeedback.Trigger(HapticFeedbackPattern.SelectionChange);
                                hapticTimer = Time.time;
                            }

                            var val = t / 2;
                            // The sign flips every frame, so the phone wobbles. Its peak is 5° ×
                            // (1 − t/2) × influence × a random 0..1 value; for example, at t=1
                            // with full influence it is at most 2.5°.
                            transform.localRotation = Quaternion.Euler(0, 0, rotation * (1 - val) * _shakeInfluence * UnityEngine.Random.value);
                            rotation *= -1;

                            t += LocalDeltaTime;
                            yield return null;
                        }
                        // Each rotate burst ends at zero local rotation.
                        transform.localRotation = Quaternion.identity;
                    }
                    break;
                }

                yield return WaitForSeconds(1f);
            }
        }
        #endregion
    }

}
