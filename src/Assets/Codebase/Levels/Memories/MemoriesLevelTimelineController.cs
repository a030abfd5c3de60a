/*
 * Drives a row of picture frames from an analog clock minigame. Clock turns add up to a float
 * progress value, and each whole unit of progress is one frame boundary. While showing, every
 * Update cross-fades the frames and blends an age label between the ages of neighbouring frames.
 * Show must run first, because progress has no visible effect until the label and clock have faded
 * in. When progress reaches the frame count minus the crossfade distance, the clock fades out and
 * a next button appears; clicking it raises OnTimelineComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Levels.Minigames.AnalogClock;
using UnityEngine;
using UnityEngine.UI;

namespace Levels.Memories
{

    public class MemoriesLevelTimelineController : AbstractMonoBehaviour
    {

        public CameraRegion CameraRegion
        {
            get { return _cameraRegionComponent.region; }
        }

        /// <summary>
        /// Receives the smoothed value from Step, not a frame index, so it can be fractional during
        /// a crossfade.
        /// </summary>
        public delegate void ClockAction (float panel);

        [Header("References")]
        [SerializeField]
        private AnalogClockMinigame _clock;
        [SerializeField]
        private AbstractMemoriesLevelTimelineBehaviour[] _frames;
        [SerializeField]
        private Text _label;
        [SerializeField]
        private CameraRegionComponent _cameraRegionComponent;
        [SerializeField]
        private CanvasGroup _clockContainer;
        [SerializeField]
        private NavButton _nextButton;

        [Header("Properties")]
        [SerializeField]
        private float _maxRotationsPerSecond = 1.0f;
        [SerializeField]
        private float _speed = 1.0f;
        /// <summary>
        /// Half-width of the progress window around each boundary where neighbouring frames blend;
        /// capping it at 0.5 means adjacent windows at most touch.
        /// </summary>
        [SerializeField, Range(0f, 0.5f)]
        private float _crossfadeDistance = 0.4f;

        public const string KEY_REPLACE = "{AGE}";
        public const string LOC_KEY = "level/memories/age";

        public Action OnTimelineComplete;
        public ClockAction OnTimelinePanelChanged;

        private bool _isShowing;
        private int _currentPanel;
        /// <summary>
        /// Clamped to [0, _range]; a middle frame i is fully shown from i + d to i + 1 - d, where d
        /// is _crossfadeDistance.
        /// </summary>
        private float _progress;
        private float _range;

        private string _ageLabelPrefix;

        /// <summary>
        /// Use this for initialization
        /// </summary>
        protected override void Start()
        {
            base.Start();

            _clock.OnChangedEvent += OnClockChanged;
            _range = _frames.Length;

            // Only frame 0 starts visible; the others are zeroed so nothing shows through before
            // progress reaches them.
            for (int i = 1; i < _frames.Length; ++i)
            {
                _frames[i].Set(0f, 0f);
            }

            SetLabelAlpha(0f);
            _clockContainer.alpha = 0f;

            _nextButton.SetStateImmediate(NavButtonState.Hidden);
            _nextButton.OnClickEvent += OnNextButtonClick;

            _ageLabelPrefix = I2.Loc.LocalizationManager.GetTranslation(LOC_KEY);

            SetLabelAge(_frames[0].Age);
        }

        /// <summary>
        /// Update is called once per frame
        /// </summary>
        protected override void Update()
        {
            base.Update();

            if (!_isShowing)
            {
                return;
            }

            for (int i = 0; i < _frames.Length; i++)
            {
                if (i == 0)
                {
                    // Frame 0 stays opaque up to 1 - d and is gone by 1 + d; with d = 0.4 and
                    // progress 1.0, alpha is 0.5 and crossfade is 1.0 / 1.4, about 0.71.
                    float alpha = Mathf.InverseLerp(
                        1f + _crossfadeDistance,
                        1f - _crossfadeDistance,
                        _progress
                        );

                    float crossfade = Mathf.InverseLerp(
                        0f,
                        1f + _crossfadeDistance,
                        _progress
                        );

                    // Past its window, frame 0 is no longer updated and keeps its last values.
                    if (_progress < 1f + _crossfadeDistance)
                    {
                        _frames[i].Set(crossfade, alpha);
                    }
                }
                else if (i == _frames.Length - 1)
                {
                    // The last frame only fades in, from n - 1 - d to n - 1 + d, and is updated
                    // only once progress enters that range.
                    float alpha = Mathf.InverseLerp(_frames.Length - 1 - _crossfadeDistance,
                        _frames.Length - 1 + _crossfadeDistance, _progress);

                    float crossfade = Mathf.InverseLerp(_frames.Length - 1 - _crossfadeDistance,
                        1 + _frames.Length, _progress);

                    if (_progress > _frames.Length - 1 - _crossfadeDistance)
                    {
                        _frames[i].Set(crossfade, alpha);
                    }
                }
                else
                {
                    float alpha;

                    // A middle frame fades in across i ± d and out across i + 1 ± d, and the
                    // formula switches at i + 1 - d; with i = 1, d = 0.4 and progress 1.2, alpha
                    // is 0.75.
                    if (_progress < i + 1 - _crossfadeDistance)
                    {
                        alpha = Mathf.InverseLerp(i - _crossfadeDistance, i + _crossfadeDistance, _progress);
                    }
                    else
                    {
                        alpha =
                            Mathf.InverseLerp(i + 1 + _crossfadeDistance, i + 1 - _crossfadeDistance, _progress);
                    }

                    float crossfade = Mathf.InverseLerp(i - _crossfadeDistance, i + 1 + _crossfadeDistance,
                        _progress);

                    _frames[i].Set(crossfade, alpha);
                }

                // With d = 0.4 and progress 1.2, index is 0 and lerp is 0.75, so the label shows
                // the age three quarters of the way from frame 0 to frame 1, rounded; the index
                // guard keeps index + 1 inside the array.
                int index = Mathf.FloorToInt((_progress - _crossfadeDistance));
                float lerp = Mathf.InverseLerp(index + 1 - _crossfadeDistance, index + 1 + _crossfadeDistance, _progress);

                if (_progress > 1f - _crossfadeDistance && index < _frames.Length - 1)
                {
                    SetLabelAge(Mathf.RoundToInt(Mathf.Lerp(_frames[index].Age, _frames[index + 1].Age, lerp)));
                }
            }

            // Because d is at most 0.5, the last frame has fully faded in by this point. Hide
            // clears _isShowing before its first yield, so this fires once per Show.
            if (_progress >= (_range - _crossfadeDistance))
            {
                Hide();
            }
        }

        private void OnClockChanged(float delta)
        {
            // Caps the change per event at _maxRotationsPerSecond times the frame time; with a cap
            // of 1 and a 0.02 s frame, progress moves at most 0.02.
            float dps = _maxRotationsPerSecond * Time.deltaTime;
            _progress += Mathf.Clamp(delta * _speed, -dps, dps);
            _progress = Mathf.Clamp(_progress, 0f, _range);

            if (OnTimelinePanelChanged != null)
            {
                OnTimelinePanelChanged(Step((_progress)));
            }
        }

        private void OnNextButtonClick()
        {
            _nextButton.SetState(NavButtonState.Hidden);

            if (OnTimelineComplete != null)
            {
                OnTimelineComplete();
            }
        }

        /// <summary>
        /// Sums one ramp per boundary, so the result equals i on frame i's plateau and ramps across
        /// each ± d window; with three frames, d = 0.4 and t = 2.0, it returns 1 + 0.5 = 1.5.
        /// </summary>
        private float Step(float t)
        {
            float output = 0f;

            for (int i = 1; i < _range; ++i)
            {
                output += Mathf.InverseLerp(i - _crossfadeDistance, i + _crossfadeDistance, t);

            }

            return output;
        }

        private void Hide()
        {
            StartCoroutine(coroutine_Hide());
        }

        public void Show()
        {
            StartCoroutine(coroutine_Show());
        }

        private void SetLabelAlpha(float alpha)
        {
            _label.color = _label.color.ToAlpha(alpha);
        }

        private void SetClockAlpha(float alpha)
        {
            _clockContainer.alpha = alpha;
        }

        private void SetLabelAge(int age)
        {
            _label.text = _ageLabelPrefix.Replace(KEY_REPLACE, age.ToString());
        }

        private IEnumerator coroutine_Hide()
        {
            _isShowing = false;

            _clock.SetInteractable(false);

            yield return Easing.TweenValue(1f, 0f, 1f, Easing.Type.Linear, SetClockAlpha);

            _clockContainer.blocksRaycasts = false;

            _nextButton.SetState(NavButtonState.Visible);
        }

        private IEnumerator coroutine_Show()
        {
            // The label fades in first, then the clock rises 64 units into place with
            // SetClockAlpha as the tween callback; Update acts only after both finish.
            yield return Easing.TweenValue(0f, 1f, 1f, Easing.Type.Linear, SetLabelAlpha);
            yield return Easing.TweenLocalPosition(
                _clockContainer.transform,
                _clockContainer.transform.localPosition + Vector3.down * 64f,
                _clockContainer.transform.localPosition,
                1f,
                Easing.Type.Linear,
                SetClockAlpha
                );

            _isShowing = true;
        }

    }
}
