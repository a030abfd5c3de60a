/*
 * Shows a score in [-1, 1] as a bar inside a fading, sliding canvas group. Callers set Score,
 * Update eases Value toward Score remapped to [0, 1], and the Value setter moves _innerBar along
 * its own width. Show, Hide and Pump share one animation slot, so starting any of them stops the
 * one that is running.
 */
using UnityEngine;
using Puzzles;
using RektTransform;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Levels.Shared.Argument {

	[RequireComponent(typeof(CanvasGroup))]
	public class ArgumentLevelScoreIndicator : AbstractMonoBehaviour {

		private const float SMOOTHING = 5;

		[SerializeField, Range(0, 1)] private float _previewValue;

		[SerializeField] private RectTransform _innerBar;

		private Vector3 _startScale;
		private Vector3 _startPosition;
		private IEnumerator _animationCoroutine;

		private float _value;
		private CanvasGroup _canvasGroup;

		public float Value {
			get { return _value; }
			set {
				_value = value;
				UpdateInnerBar();
			}
		}

		public float Score { get; set; }

		protected override void Awake() {
			base.Awake();

			_canvasGroup = GetComponent<CanvasGroup>();

			_startScale = transform.localScale;
			_startPosition = transform.localPosition;

			// Stays invisible until Show fades it in.
			SetAlpha(0);
		}

		protected override void Update() {
			base.Update();

			// A Score of -1, 0 or 1 maps to 0, 0.5 or 1. Each frame Value covers a deltaTime × 5
			// share of the remaining gap.
			Value = Mathf.Lerp(Value, Mathf.InverseLerp(-1, 1, Score), Time.deltaTime * SMOOTHING);
		}

		private void UpdateInnerBar() {
			SetBarX(_value);
		}

		private void SetBarX(float value) {
			float width = _innerBar.GetWidth();
			value = Mathf.Clamp01(value);

			// A Value of 0 leaves the bar at x = 0, and 1 shifts it right by its full width.
			// Out-of-range values are clamped here, not in _value.
			_innerBar.anchoredPosition = new Vector2(Mathf.Lerp(0, width, value), 0);
		}

		private void StopAnimation() {
			if (_animationCoroutine != null)
				StopCoroutine(_animationCoroutine);

			_animationCoroutine = null;
		}

		private void SetAlpha(float alpha) {
			_canvasGroup.alpha = alpha;
		}

		private void SetInverseAlpha(float alpha) {
			_canvasGroup.alpha = 1 - alpha;
		}

		public void Show() {
			StopAnimation();

			// Slides up from 64 units below over one second while the tween's reported value
			// drives alpha. Hide runs the reverse in 0.3 s with that value inverted.
			_animationCoroutine = Easing.tweenPosition_cr(transform, true, _startPosition + Vector3.down * 64, _startPosition, 1, Easing.Type.SineOut, SetAlpha);

			StartCoroutine(_animationCoroutine);
		}

		public void Hide() {
			StopAnimation();
			_animationCoroutine = Easing.tweenPosition_cr(transform, true, _startPosition, _startPosition + Vector3.down * 64, 0.3f, Easing.Type.SineOut, SetInverseAlpha);

			StartCoroutine(_animationCoroutine);
		}

		public void Pump() {
			StopAnimation();
			// Snaps to 85% scale and springs back with an elastic ease; starting it also stops a
			// Show or Hide in progress.
			_animationCoroutine = Easing.tweenScale_cr(transform, _startScale * 0.85f, _startScale, 1.1f, Easing.Type.ElasticOut);

			StartCoroutine(_animationCoroutine);
		}
	}
}
