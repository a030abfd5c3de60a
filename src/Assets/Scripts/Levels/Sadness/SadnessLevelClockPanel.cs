/*
 * Turns an analog clock minigame into a scrubber over a row of sprite frames. Clock changes add up
 * into a timeline value, and each Update maps that value to frame alphas that crossfade between
 * neighbouring frames. When the timeline reaches the frame count, the clock is locked and its
 * child sprites fade out over one second. A second later the next button appears, and pressing it
 * completes the ContentNode this component requires.
 */
using Levels.Minigames.AnalogClock;
using UnityEngine;


namespace Levels.Sadness {
	[RequireComponent(typeof(ContentNode))]
	public class SadnessLevelClockPanel : AbstractMonoBehaviour {

		#region Properties
		[Header("Properties")]
		[SerializeField]
		private float _maxRotationsPerSecond = 1;
		[SerializeField]
		private float _speed = 1;
		[SerializeField, Range(0f, 0.5f)]
		private float _crossfadeDistance = 0.4f;
		#endregion

		#region Fields
		[Header("References")]
		[SerializeField]
		private AnalogClockMinigame _clock;
		[SerializeField]
		private SpriteRenderer[] _frames;
		[SerializeField]
		private NavButton _nextButton;

		private bool _isComplete = false;

		private float _timelineValue = 0f;
		#endregion

		#region Cached Components
		private ContentNode _contentNode;
		/// <summary>
		/// Every sprite under the clock; these fade out together when the timeline completes.
		/// </summary>
		private SpriteRenderer[] _faders;
		#endregion

		#region Methods
		protected override void Start() {
			base.Start();
			
			_contentNode = GetComponent<ContentNode>();

			_clock.OnChangedEvent += OnClockChange;

			_nextButton.OnClickEvent += OnNextButtonPressed;
			_nextButton.SetStateImmediate(NavButtonState.Hidden);

			_faders = _clock.GetComponentsInChildren<SpriteRenderer>();
		}

		protected override void Update() {
			base.Update();

			HandleClockInput();
		}

		private void HandleClockInput() {
			if(_isComplete) {
				return;
			}
			
			// The timeline has one unit per frame. With 4 frames, a timeline value of 2 gives t =
			// 0.5 and a value of 4 completes the panel.
			float t = Mathf.Clamp01(_timelineValue / _frames.Length);

			if(t >= 1) {
				_clock.SetInteractable(false);
				_isComplete = true;
				TweenValue(1, (float v) => { SetFaderAlpha(1f - v); });
				TimeDelayedCallback(1, () => { _nextButton.SetState(NavButtonState.Visible); });
				return;
			}

			// Example with 4 frames and a crossfade distance of 0.4: each frame owns 0.25 of t and
			// the blend band is 0.1 wide, centred on each boundary (0.05 either side). So frame 1
			// fades in over 0.2 to 0.3 and fades out over 0.45 to 0.55.
			float individualPercent = 1f / _frames.Length;
			float crossfadeRange = individualPercent * _crossfadeDistance;
			float differences = crossfadeRange * 0.5f;
			// Only frames within one of this index get a new alpha; the first loop below leaves
			// every other frame at 0. With 4 frames at t = 0.25, Lerp gives 0.75, so index is 0.
			int index = (int)Mathf.Lerp(0, _frames.Length - 1, t);
			for(int i = 0; i < _frames.Length; i++) {
				SetSpriteAlpha(_frames[i], 0);
			}
			for(int i = 0; i < _frames.Length; i++) {
				if(i < index - 1 || i > index + 1) {
					continue;
				}
				float alphaValue = 0;
				MinMax timelineRange = new MinMax(individualPercent * i, individualPercent * (i + 1));
				MinMax crossfadeRangeFrom = new MinMax(timelineRange.min - differences, timelineRange.min + differences);
				MinMax crossfadeRangeTo = new MinMax(timelineRange.max - differences, timelineRange.max + differences);
				MinMax fullCrossfadeRange = new MinMax(crossfadeRangeFrom.min, crossfadeRangeTo.max);
				float minAlpha = 0, maxAlpha = 0;
				// The first frame stays opaque before its band and the last frame stays opaque
				// after its band, so the sequence starts and ends on a visible frame.
				if(i == 0) {
					minAlpha = 1;
				}
				if(i == _frames.Length - 1) {
					maxAlpha = 1;
				}
				if(t < crossfadeRangeFrom.min) {
					alphaValue = minAlpha;
				} else if(t > crossfadeRangeTo.max) {
					alphaValue = maxAlpha;
				} else if(crossfadeRangeFrom.Contains(t)) {
					alphaValue = Mathf.Lerp(minAlpha, 1, crossfadeRangeFrom.GetPercentage(t));
				} else if(crossfadeRangeTo.Contains(t)) {
					alphaValue = Mathf.Lerp(1, maxAlpha, crossfadeRangeTo.GetPercentage(t));
				} else {
					alphaValue = 1f;
				}
				SetSpriteAlpha(_frames[i], alphaValue);
			}
		}

		private void SetFaderAlpha(float alpha) {
			foreach(SpriteRenderer sr in _faders) {
				sr.color = sr.color.ToAlpha(alpha);
			}
		}

		private void SetSpriteAlpha(SpriteRenderer spriteRenderer, float alpha) {
			spriteRenderer.color = new Color(1, 1, 1, alpha);
		}

		/// <summary>
		/// Each call moves the timeline by delta times speed, clamped in either direction to
		/// maxRotationsPerSecond times this frame's duration, and never lets it drop below zero.
		/// </summary>
		private void OnClockChange(float delta) {
			float max = _maxRotationsPerSecond * Time.deltaTime;
			_timelineValue += Mathf.Clamp(delta * _speed, -max, max);
			_timelineValue = Mathf.Max(_timelineValue, 0);
		}

		private void OnNextButtonPressed() {
			_contentNode.CompleteNode();
		}
		#endregion
	}
}
