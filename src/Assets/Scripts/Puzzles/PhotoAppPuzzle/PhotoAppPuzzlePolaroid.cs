/*
 * Moves a polaroid UI element between a start pose and an end pose with eased tweens, and can fade
 * its image and caption. Dismiss and ShowAgain first snapshot the current local position, rotation
 * and scale into a hidden helper transform, then blend from that snapshot to the end or start pose
 * over 0.5 seconds. Only one tracked tween runs at a time, and starting a new one stops the last.
 * Flash runs separately from the tracked tweens.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Puzzles.PhotoApp {
	public class PhotoAppPuzzlePolaroid : AbstractMonoBehaviour {
		[SerializeField] private Image _image;
		[SerializeField] private Text _caption;
		[SerializeField] private Image _background;

		/// <summary>
		/// Target poses set up outside the inspector; only their local values are read.
		/// </summary>
		[SerializeField, HideInInspector] private RectTransform _startTransform;
		[SerializeField, HideInInspector] private RectTransform _endTransform;

		/// <summary>
		/// Hidden helper that stores the pose at the moment a tween starts, so the tween blends
		/// from wherever the polaroid was, even mid-animation.
		/// </summary>
		private RectTransform _lastTransform;
		private IEnumerator _animationCoroutine;

		protected override void Awake() {
			base.Awake();
			_lastTransform = new GameObject("CURRENT POSITION", typeof(RectTransform)).GetComponent<RectTransform>();
			_lastTransform.SetParent(transform, false);
			_lastTransform.hideFlags = HideFlags.HideInHierarchy;
			// The polaroid starts inactive with a clear caption, placed at its start pose, until
			// some other code activates it.
			gameObject.SetActive(false);
			SetCaptionAlpha(0f);
			transform.localPosition = _startTransform.localPosition;
		}

		public void SetCaptionAlpha(float alpha) {
			// Keeps the RGB and changes only alpha; SetPolaroidAlpha does the same for the image.
			_caption.color = new Color(_caption.color.r, _caption.color.g, _caption.color.b, alpha);
		}

		public void SetPolaroidAlpha(float alpha) {
			_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, alpha);
		}

		public void Dismiss(System.Action onComplete = null) {
			StopAnimation();
			GetLastTransform();
			// The tween runs t from 0 to 1 with SineOut easing, and LerpLastToEnd applies it to
			// the pose; onComplete runs at the end.
			_animationCoroutine = Easing.tweenValue_cr(0, 1, 0.5f, Easing.Type.SineOut, LerpLastToEnd, onComplete);
			StartCoroutine(_animationCoroutine);
		}

		public void ShowAgain() {
			StopAnimation();
			GetLastTransform();
			_animationCoroutine = Easing.tweenValue_cr(0, 1, 0.5f, Easing.Type.SineOut, LerpLastToStart);
			StartCoroutine(_animationCoroutine);
		}

		public void SetDrag(Vector2 position) {
			// Stops any tween so it does not overwrite the position set here.
			StopAnimation();
			transform.localPosition = position;
		}

		public void ReturnToIdle() {
			StopAnimation();
			// Moves only position back to StartPosition, leaving rotation and scale as they are.
			_animationCoroutine = Easing.tweenPosition_cr(transform, true, transform.localPosition, StartPosition, 0.5f, Easing.Type.SineOut);
			StartCoroutine(_animationCoroutine);
		}

		public void Flash() {
			StartCoroutine(Coroutine_Flash());
		}

		private void GetLastTransform() {
			_lastTransform.localPosition = transform.localPosition;
			_lastTransform.localRotation = transform.localRotation;
			_lastTransform.localScale = transform.localScale;
		}

		private void StopAnimation() {
			if (_animationCoroutine != null) {
				// Only the last stored tween is stopped; coroutines from Flash are not tracked
				// here.
				StopCoroutine(_animationCoroutine);
			}
		}

		private void SetPolaroidTransform(Transform target) {
			transform.localPosition = target.localPosition;
			transform.localRotation = target.localRotation;
			transform.localScale = target.localScale;
		}

		/// <summary>
		/// The unclamped lerps pass t values outside 0 to 1 straight through.
		/// </summary>
		private void LerpPolaroidTransform(Transform start, Transform end, float t) {
			transform.localPosition = Vector3.LerpUnclamped(start.localPosition, end.localPosition, t);
			transform.localRotation = Quaternion.LerpUnclamped(start.localRotation, end.localRotation, t);
			transform.localScale = Vector3.LerpUnclamped(start.localScale, end.localScale, t);
		}

		private void LerpLastToStart(float t) {
			LerpPolaroidTransform(_lastTransform, _startTransform, t);
		}

		private void LerpLastToEnd(float t) {
			LerpPolaroidTransform(_lastTransform, _endTransform, t);
		}

		public void ShakeReturn() {
			StopAnimation();
			// Same return as ReturnToIdle but faster, 0.3 seconds with SineIn.
			_animationCoroutine = Easing.tweenPosition_cr(transform, true, transform.localPosition, StartPosition, 0.3f, Easing.Type.SineIn);
			StartCoroutine(_animationCoroutine);
		}

		private IEnumerator Coroutine_Flash() {
			// Raises the image alpha from its current value to 1 in 0.1 seconds, sets the
			// background white, drops the alpha to 0 in 0.5 seconds, then raises it back to 1 over
			// 1.5 seconds.
			yield return Easing.TweenValue(_image.color.a, 1f, 0.1f, Easing.Type.QuadOut, SetPolaroidAlpha);

			_background.color = Color.white;
			yield return Easing.TweenValue(1f, 0f, 0.5f, Easing.Type.QuadOut, SetPolaroidAlpha);

			yield return Easing.TweenValue(0f, 1f, 1.5f, Easing.Type.QuadOut, SetPolaroidAlpha);
		}

		public Vector3 StartPosition {
			get { return _startTransform.localPosition; }
		}
	}
}
