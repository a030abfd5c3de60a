/*
 * Turns clock input into a progress value that drives a cross-fading run of frame sprites, a
 * shrinking frame container and the start music's "progress" parameter. OnClockChange adds to
 * _timelineValue, and Update reads it each frame through HandleClockInput, so the two share that
 * field and the _isComplete flag. When progress reaches 1, the clock is locked, the white fader is
 * tweened in and the next button appears after a one-second delay. Pressing next completes the
 * ContentNode and crossfades from the start music to the end music over six seconds, then stops
 * the start emitter.
 */
using UnityEngine;
using Levels.Minigames.AnalogClock;

namespace Levels.Erosion
{
    [RequireComponent(typeof(ContentNode))]
    public class ErosionLevelThemPanel : AbstractMonoBehaviour
    {
        /// <summary>
        /// Timeline units the clock must accumulate, after _speed scaling, for progress to reach 1.
        /// </summary>
        private const float TOTAL_TIMELINE_VALUE = 7;
        private const float CONTAINER_SCALE_START = 1;
        private const float CONTAINER_SCALE_END = 0.7f;

        [SerializeField]
        private AnalogClockMinigame _clock;

        [SerializeField]
        private SpriteRenderer _fader;

        [SerializeField]
        private NavButton _nextButton;

        [SerializeField]
        private Transform _frameContainer;

        [SerializeField]
        private SpriteRenderer[] _frames;

        [Space(10)]
        [SerializeField]
        private FMODUnity.StudioEventEmitter _bgmStart;
        [SerializeField]
        private FMODUnity.StudioEventEmitter _bgmEnd;

        #region Private Properties

        private bool _isComplete;
        private float _timelineValue;

        private ContentNode _contentNode;

        #endregion

        [Space(10)]
        [SerializeField]
        private float _speed = 1;

        #region AbstractMonoBehaviour Implementation

        protected override void Start()
        {
            base.Start();

            _contentNode = GetComponent<ContentNode>();

            _clock.OnChangedEvent += OnClockChange;

            _nextButton.OnClickEvent += OnNextButtonPressed;
            _nextButton.SetStateImmediate(NavButtonState.Hidden);

            SetFaderAlpha(0);
        }

        protected override void Update()
        {
            base.Update();

            HandleClockInput();
        }

        #endregion

        private void HandleClockInput()
        {
            // Fraction of each frame's segment spent cross-fading, half before and half after each
            // segment boundary.
            float maxPercent = 0.6f;

            if (_isComplete)
                return;

            // Progress is 0 to 1. For example, a timeline value of 3.5 gives 0.5.
            float percentageComplete = Mathf.Clamp01(_timelineValue / TOTAL_TIMELINE_VALUE);
            if (percentageComplete >= 1)
            {
                // Setting the flag first makes this branch run once, and it also stops
                // OnClockChange from adding to the timeline.
                _isComplete = true;
                _clock.SetInteractable(false);

                TweenValue(1, t =>
                {
                    SetFaderAlpha(t);
                });

                TimeDelayedCallback(1, () => {
                    _nextButton.SetState(NavButtonState.Visible);
                });

                return;
            }

            // Eases the container's scale from 1 down to 0.7 as progress goes from 0 to 1.
            _frameContainer.localScale = Easing.Vector3Ease(Easing.Type.SineInOut, Vector3.one * CONTAINER_SCALE_START, Vector3.one * CONTAINER_SCALE_END, percentageComplete);

            _bgmStart.SetParameter("progress", percentageComplete);

            // With 4 frames, segment is 0.25, fadeLength is 0.15 and halfFade is 0.075, so frames
            // cross-fade from 0.425 to 0.575 around the 0.5 boundary.
            float segment = 1f / _frames.Length;
            float fadeLength = segment * maxPercent;
            float halfFade = fadeLength * 0.5f;
            // The index is truncated, so with 4 frames and progress 0.5 the result is Lerp(0, 3,
            // 0.5) = 1.5, which becomes frame 1.
            int frame = (int)Mathf.Lerp(0, _frames.Length - 1, percentageComplete);

            // Every frame is cleared first, and only frames within one index of the current frame
            // are given alpha below, so the rest stay hidden.
            for (int i = 0; i < _frames.Length; i++)
                SetSpriteAlpha(_frames[i], 0);

            for (int i = 0; i < _frames.Length; i++)
            {
                if (i < frame - 1 || i > frame + 1)
                    continue;

                float newAlpha = 0;

                MinMax range = new MinMax(segment * i, segment * (i + 1));
                MinMax fadeInRange = new MinMax(range.min - halfFade, range.min + halfFade);
                MinMax fadeOutRange = new MinMax(range.max - halfFade, range.max + halfFade);
                float start = 0, end = 0;
                // The first frame starts opaque and the last frame ends opaque, so the sequence
                // never opens or closes on an empty picture.
                if (i == 0)
                    start = 1;
                if (i == _frames.Length - 1)
                    end = 1;

                // Before the fade-in window the frame holds its start alpha, and after the
                // fade-out window it holds its end alpha. Inside either window it lerps, and
                // between the windows it is fully opaque.
                if (percentageComplete < fadeInRange.min)
                    newAlpha = start;
                else if (percentageComplete > fadeOutRange.max)
                    newAlpha = end;
                else if (fadeInRange.Contains(percentageComplete))
                    newAlpha = Mathf.Lerp(start, 1, fadeInRange.GetPercentage(percentageComplete));
                else if (fadeOutRange.Contains(percentageComplete))
                    newAlpha = Mathf.Lerp(1, end, fadeOutRange.GetPercentage(percentageComplete));
                else
                    newAlpha = 1;

                SetSpriteAlpha(_frames[i], newAlpha);
            }
        }

        private void SetFaderAlpha(float alpha)
        {
            _fader.color = new Color(1, 1, 1, alpha);
        }

        private void SetSpriteAlpha(SpriteRenderer spriteRenderer, float alpha)
        {
            spriteRenderer.color = new Color(1, 1, 1, alpha);
        }

        private void OnClockChange(float delta)
        {
            if (_isComplete)
                return;

            // A negative delta winds progress back. The clamp keeps the value between 0 and 7, so
            // winding back stops at zero.
            _timelineValue += (delta * _speed);
            _timelineValue = Mathf.Clamp(_timelineValue, 0, TOTAL_TIMELINE_VALUE);
        }

        private void OnNextButtonPressed()
        {
            // The node is completed before the music crossfade starts.
            _contentNode.CompleteNode();

            _bgmEnd.Play();
            TweenValue(6, SetMusicCrossfade, OnMusicCrossfadeEnd);
        }

        private void SetMusicCrossfade(float value)
        {
            // The start volume falls from 1 to 0 as value goes from 0 to 0.5, and the end volume
            // rises from 0 to 1 as value goes from 0.5 to 1. At value 0.25, for example, the start
            // volume is 0.5 and the end volume is 0.
            _bgmStart.SetParameter("volume", Mathf.InverseLerp(0.5f, 0f, value));
            _bgmEnd.SetParameter("volume", Mathf.InverseLerp(0.5f, 1f, value));
        }

        private void OnMusicCrossfadeEnd()
        {
            // Runs when the crossfade tween ends, after the start volume has already reached 0.
            _bgmStart.Stop();
        }
    }
}
