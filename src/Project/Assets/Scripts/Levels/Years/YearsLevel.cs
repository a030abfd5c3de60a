/*
 * Runs the years level: one progress value moves along a timeline of overlapping panels and is
 * driven by three inputs. The clock adds its turn deltas with a per-frame cap, the scroller sets
 * progress directly, and the slider sets a velocity that Update integrates. Start measures each
 * panel's span and overlap to get the timeline length. Each Update clamps progress, broadcasts it
 * through OnTimelineChanged, then gives every panel whose span contains it a local 0..1 value for
 * Set and a horizontal position from its eased curve. Reaching the end fades out the clock and
 * reveals the button that completes the level.
 */
using System.Collections;
using System.Linq;
using Levels.Minigames.AnalogClock;
using UnityEngine;
using UnityEngine.Rendering;

namespace Levels.Years 
{
    public class YearsLevel : AbstractLevel
    {
        #region INSPECTOR

            [SerializeField]
            private CameraRegionComponent _startRegion = default;

            [Header("Properties")]
            [SerializeField]
            private float _maxRotationsPerSecond = 1.0f;

            [SerializeField]
            private AnalogClockMinigame _clockMinigame = default;

            [SerializeField]
            private ContentScroller _scroller = default;

            [SerializeField]
            private SliderMinigame _slider = default;

            [SerializeField]
            private float _maxSpeed = default;

            [SerializeField]
            private NavButton _nextLevelButton = default;

            [SerializeField]
            private CanvasGroup _clockCanvasGroup = default;

            [SerializeField]
            private AbstractYearsLevelFadeBehaviour[] _panels = default;

        #endregion


        private float _progress = 0;



        /// <summary>
        /// Total timeline length: the panel spans added up, minus their overlaps; progress is
        /// clamped to 0.._range.
        /// </summary>
        private float _range;
        private float[] _lengths;
        /// <summary>
        /// Per-panel overlap lengths with a trailing 0, so index i + 1 is valid for the last panel
        /// and its overlap with a following panel counts as 0.
        /// </summary>
        private float[] _curveLengths;

        /// <summary>
        /// Latest slider value; Update turns it into continuous progress.
        /// </summary>
        private float _currentVelocity = 0;

        public delegate void TimelineAction(float value);
        public TimelineAction OnTimelineChanged = default;

        protected override void Start()
        {
            base.Start();

            LevelCamera.Instance.Set(_startRegion.region);

            _clockMinigame.OnChangedEvent += OnClockChanged;
            _slider.OnChangedEvent += OnSliderChanged;

            _lengths = _panels.Select(p => p.Length * p.Duration).ToArray();
            _curveLengths = _panels.Select(p => p.CurveLength * p.Duration).Concat(new float[] { 0 }).ToArray();
            _range = 0;

            for (int i = 0; i < _panels.Length; i++)
            {
                AbstractYearsLevelFadeBehaviour panel = _panels[i];

                // Earlier panels get higher sorting orders (0, -1, -2...), so they draw on top of
                // later ones.
                panel.gameObject.AddComponent<SortingGroup>().sortingOrder = -i;

                _range += _panels[i].Length * _panels[i].Duration;
                // Each panel overlaps the next by the smaller of the two curve lengths. Spans of
                // 10 and 10 with curve lengths 2 and 2 give _curveLengths [2, 2, 0] and _range 10
                // - 2 + 10 - 0 = 18.
                _range -= Mathf.Min(_curveLengths[i + 1], _curveLengths[i]);
            }

            _nextLevelButton.SetStateImmediate(NavButtonState.Hidden);
            _nextLevelButton.OnClickEvent += OnNextLevelButtonPressed;

            _scroller.OnScrolled += OnScrollInput;
        }

        private bool _complete = false;

        protected override void Update()
        {
            base.Update();

            // Once the end is reached, progress, panel positions and OnTimelineChanged all freeze.
            if (_complete == true) { return; }

            _progress += _currentVelocity * _maxSpeed * Time.deltaTime;
            _progress = Mathf.Clamp(_progress, 0, _range);

            if (OnTimelineChanged != null)
            {
                OnTimelineChanged.Invoke(_progress);
            }

            // Reaching _range starts the clock fade-out; _complete keeps later frames from
            // starting it again.
            if (_progress >= _range)
            {
                _complete = true;
                StartCoroutine(coroutine_HideClock());
            }

            float distance = 0;

            for (int i = 0; i < _panels.Length; i++)
            {
                AbstractYearsLevelFadeBehaviour panel = _panels[i];

                float start = distance;
                float end = distance + _lengths[i];

                // Bounds are inclusive and spans overlap, so two neighbouring panels can be
                // positioned in the same frame. In the example, panel 0 covers 0..10 and panel 1
                // covers 8..18.
                if (_progress >= start && _progress <= end)
                {
                    float startDistance = panel.Length;
                    float endDistance = -panel.Length;
                    
                    float t = Mathf.InverseLerp(start, end, _progress);
                    panel.Set(t);

                    // The first panel starts centred at 0 and the last ends centred at 0, while
                    // middle panels travel from +Length to -Length.
                    if (i == 0)
                    {
                        panel.transform.SetPosition(Mathf.Lerp(0, endDistance, panel.GetEasedValueForFirstPanel(t)));
                    }
                    else if (i == _panels.Length - 1)
                    {
                        panel.transform.SetPosition(Mathf.Lerp(startDistance, 0, panel.GetEasedValueForLastPanel(t)));
                    }
                    else 
                    {
                        panel.transform.SetPosition(Mathf.Lerp(startDistance, endDistance, panel.GetEasedValue(t)));
                    }
                }
                else
                {
                    panel.transform.SetPosition(1);
                }

                // The next span starts this panel's overlap length before the current end.
                distance = end - Mathf.Min(_curveLengths[i + 1], _curveLengths[i]);
            }
        }

        private void OnClockChanged(float delta)
        {
            // Each clock step is capped at _maxRotationsPerSecond times the frame time; for
            // example, 1 at 60 fps allows about 0.0167 per event.
            float a = (_maxRotationsPerSecond * Time.deltaTime);
            _progress += Mathf.Clamp(delta, -a, a);
            _progress = Mathf.Clamp(_progress, 0, _range);
        }

        private void OnScrollInput(float position)
        {
            // Scroller input sets progress absolutely rather than adding to it.
            _progress = Mathf.Clamp(position, 0, _range);
        }

        private void OnSliderChanged(float value)
        {
            _currentVelocity = value;
        }

        private void OnNextLevelButtonPressed()
        {
            CompleteLevel();
        }

        private IEnumerator coroutine_HideClock() 
        {
            // Clock input stops before its canvas fades from alpha 1 to 0. Only after the fade is
            // the clock deactivated and the next-level button shown; pressing that button
            // completes the level.
            _clockMinigame.SetInteractable(false);

            yield return Easing.TweenValue(1, 0, 1, Easing.Type.Linear, value => { _clockCanvasGroup.alpha = value; }, null);

            _clockCanvasGroup.gameObject.SetActive(false);

            _nextLevelButton.SetState(NavButtonState.Visible);
        }
    }
}
