/*
 * Runs a clock-winding panel: turning the analog clock minigame advances a timeline that
 * crossfades a series of canvas-group frames, and once the timeline passes the last frame the
 * clock fades out and the next button appears. OnClockChange adds the clock's deltas to
 * _timelineValue, Update reads that value each frame through HandleClockInput to set frame alphas,
 * and OnComplete hands off to the hide coroutine. Music starts and fades in at the transition
 * midpoint and fades out after the next button is clicked. A looping coroutine toggles the arm
 * animators independently of the timeline.
 */
namespace Levels.WakeUp {
    using UnityEngine;
    using Levels.Minigames.AnalogClock;
    using System.Collections;
    public class WakeUpLevelPanelClock : AbstractWakeUpLevelPanel {
        /// <summary>
        /// FMOD event parameter that SetBackgroundMusicVolume drives; the tweens move it between 0
        /// and 1.
        /// </summary>
        private const string BGM_VOLUME_PROPERTY = "volume";

        /// <summary>
        /// Integer animator parameter that coroutine_ArmAnimation flips between 0 and 1 on every
        /// arm.
        /// </summary>
        private const string ANIMATOR_PROPERTY = "Animation";

        /// <summary>
        /// Bounds passed to Random.Range for the seconds between arm animation switches.
        /// </summary>
        private const int PERIOD_MIN = 1;
        private const int PERIOD_MAX = 2;

        [Header("References")]
        [SerializeField]
        private AnalogClockMinigame _clock;
        [SerializeField]
        private CanvasGroup[] _frames;
        [SerializeField]
        private NavButton _nextButton;
        [Header("Animations")]
        [SerializeField]
        private Animator[] _armAnimators;
        [Header("Audio")]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _bgm;

        /// <summary>
        /// Set by OnComplete; after that HandleClockInput returns at once, leaving frame alphas as
        /// they are and never calling Hide a second time.
        /// </summary>
        private bool _isComplete;
        /// <summary>
        /// Progress in frame units: 0 is the start of the first frame and _frames.Length means
        /// completion. OnClockChange floors it at 0, so it is never negative.
        /// </summary>
        private float _timelineValue;

        [Header("Properties")]
        [SerializeField]
        private float _maxRotationsPerSecond = 1f;
        [SerializeField]
        private float _speed = 1f;
        [SerializeField, Range(0f, 1f)]
        private float _crossfadeDistance = 0.4f;

        /// <summary>
        /// Sprite renderers under the clock, cached in Start and faded together by SetClockAlpha.
        /// </summary>
        private SpriteRenderer[] _faders;

        protected override void Start () {
            base.Start();
            _clock.OnChangedEvent += OnClockChange;
            _nextButton.OnClickEvent += OnNextButtonClick;
            // The button starts hidden and is shown only by coroutine_Hide once the timeline
            // completes.
            _nextButton.SetStateImmediate(NavButtonState.Hidden);

            _faders = _clock.GetComponentsInChildren<SpriteRenderer>();
        }

        protected override void Update () {
            base.Update();
            HandleClockInput();
        }

        protected override void OnEnable () {
            base.OnEnable();
            // Each enable starts a fresh arm animation loop.
            StartCoroutine(coroutine_ArmAnimation());
        }

        /// <summary>
        /// Each frame owns an equal slice of the 0..1 range. It fades in and out over windows
        /// centred on its slice edges, each window _crossfadeDistance of a slice wide. Example with
        /// 4 frames and 0.4: slices are 0.25 wide and windows 0.1 wide. At 0.375, frame 1 is fully
        /// opaque. Frame 0 is past its fade-out window, so its alpha is 0. Frame 2 has not reached
        /// its fade-in window, so its alpha is also 0.
        /// </summary>
        private void HandleClockInput () {
            if (_isComplete) {
                return;
            }
            // Normalised to 0..1. Reaching 1 means _timelineValue has hit _frames.Length, which
            // completes the panel before any alpha is written.
            float timelineValue01 = Mathf.Clamp01(_timelineValue / _frames.Length);
            if (timelineValue01 >= 1f) {
                OnComplete();
                return;
            }
            float length = 1.0f / _frames.Length;
            float power = length * _crossfadeDistance;
            float powerHalf = power * 0.5f;

            // Approximate current frame. Only it and its two neighbours are evaluated; every other
            // frame keeps the 0 set by the loop below.
            int index = (int)Mathf.Lerp(0, _frames.Length - 1, timelineValue01);

            // Set all alphas to 0
            for (int i = 0; i < _frames.Length; i++) {
                SetSpriteAlpha(_frames[i], 0f);
            }

            for (int i = 0; i < _frames.Length; i++) {
                if (i < index - 1 || i > index + 1) {
                    continue;
                }
                float alpha = 0f;
                MinMax mm1 = new MinMax(length * i, length * (i + 1));
                MinMax mm2 = new MinMax(mm1.min - powerHalf, mm1.min + powerHalf);
                MinMax mm3 = new MinMax(mm1.max - powerHalf, mm1.max + powerHalf);
                MinMax mm4 = new MinMax(mm2.min, mm3.max);
                float startMult = 0f;
                float endMult = 0f;
                // The first frame has no fade-in and the last no fade-out, so frame 0 is opaque at
                // 0 and the last frame stays opaque through the end of its slice.
                if (i == 0) {
                    startMult = 1f;
                }
                if (i == _frames.Length - 1) {
                    endMult = 1f;
                }
                // mm2 and mm3 are the fade windows around this frame's start and end. Outside
                // them, the timeline is before this slice, after it, or fully inside it.
                if (timelineValue01 < mm2.min) {
                    alpha = startMult;
                } else if (timelineValue01 > mm3.max) {
                    alpha = endMult;
                } else if (mm2.Contains(timelineValue01)) {
                    alpha = Mathf.Lerp(startMult, 1f, mm2.GetPercentage(timelineValue01));
                } else if (mm3.Contains(timelineValue01)) {
                    alpha = Mathf.Lerp(1f, endMult, mm3.GetPercentage(timelineValue01));
                } else {
                    alpha = 1f;
                }
                SetSpriteAlpha(_frames[i], alpha);
            }
        }

        /// <summary>
        /// Starts the music at the transition midpoint and ramps its volume parameter from 0 to 1
        /// over 3 seconds.
        /// </summary>
        internal override void OnTransitionMidpoint () {
            base.OnTransitionMidpoint();
            _bgm.Play();
            Easing.TweenValue(0f, 1f, 3f, Easing.Type.Linear, SetBackgroundMusicVolume);
        }

        /// <summary>
        /// Completes the content node immediately. It then fades the music from 1 to 0 over 2
        /// seconds and stops the emitter only when that fade finishes.
        /// </summary>
        private void OnNextButtonClick () {
            CompleteContentNode();
            Easing.TweenValue(1f, 0f, 2f, Easing.Type.Linear, SetBackgroundMusicVolume, () => {
                _bgm.Stop();
            });
        }

        private void OnComplete () {
            _isComplete = true;
            Hide();
        }

        /// <summary>
        /// Adds the clock's delta scaled by _speed. Each event's step is capped at
        /// _maxRotationsPerSecond times the frame time, and the total is floored at 0, so turning
        /// backwards rewinds but never passes the first frame. Example: with the default of 1 and a
        /// 0.02 s frame, one event moves the timeline by at most 0.02.
        /// </summary>
        private void OnClockChange (float delta) {
            float max = _maxRotationsPerSecond * Time.deltaTime;
            _timelineValue += Mathf.Clamp(delta * _speed, -max, max);
            _timelineValue = Mathf.Max(_timelineValue, 0f);
        }

        private void Hide () {
            StartCoroutine(coroutine_Hide());
        }

        private void SetClockAlpha (float alpha) {
            foreach (SpriteRenderer sr in _faders) {
                sr.color = sr.color.ToAlpha(alpha);
            }
        }

        private void SetSpriteAlpha (CanvasGroup canvasGroup, float alpha) {
            canvasGroup.alpha = alpha;
        }

        private void SetBackgroundMusicVolume (float volume) {
            _bgm.SetParameter(BGM_VOLUME_PROPERTY, volume);
        }

        /// <summary>
        /// Fades the clock sprites from 1 to 0 over one second, then disables the clock's input and
        /// collider, then reveals the next button.
        /// </summary>
        private IEnumerator coroutine_Hide () {
            yield return Easing.TweenValue(1f, 0f, 1f, Easing.Type.Linear, SetClockAlpha);
            _clock.SetInteractable(false);
            _clock.GetComponent<Collider2D>().enabled = false;
            _nextButton.SetState(NavButtonState.Visible);
        }

        /// <summary>
        /// Endless loop that switches every arm's animation parameter between 0 and 1, waiting a
        /// random number of seconds between switches.
        /// </summary>
        private IEnumerator coroutine_ArmAnimation () {
            int animationIndex = 0;
            while (true) {
                foreach (Animator arm in _armAnimators) {
                    arm.SetInteger(ANIMATOR_PROPERTY, animationIndex);
                }
                animationIndex = (animationIndex + 1) % 2;
                yield return new WaitForSeconds((float)Random.Range(PERIOD_MIN, PERIOD_MAX));
            }
        }
    }
}
