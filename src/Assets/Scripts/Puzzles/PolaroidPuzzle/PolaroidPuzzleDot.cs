/*
 * Runs the dot that opens a polaroid puzzle, and it responds to the first tap only. That tap plays
 * a press animation that scales and offsets the dot, then restores it. OnTapped is raised at once
 * and OnSelect after a delay. DisableTouchable and EnableTouchable remove and add the tap handler,
 * but the one-tap flag stays set.
 */
using UnityEngine;

namespace Puzzles.Polaroid {
	[RequireComponent(typeof(Touchable))]
	public class PolaroidPuzzleDot : AbstractMonoBehaviour {
		public System.Action OnSelect;
		public System.Action OnTapped;

		[SerializeField] private float _depressTime = 0.2f;
		[SerializeField] private float _raiseTime = 0.8f;

		[SerializeField] private float _executeDelay = 0.5f;

		/// <summary>
		/// Default offset is zero, so the press only scales unless set in the inspector.
		/// </summary>
		[SerializeField] private Vector3 _animatePositionOffset = DEFAULT_ANIMATE_POSITION_OFFSET;
		[SerializeField] private Vector3 _animateScale = DEFAULT_ANIMATE_SCALE;

		[SerializeField] private Easing.Type _raiseEase = Easing.Type.QuadOut;
		[SerializeField] private Easing.Type _depressEase;

		private static readonly Vector3 DEFAULT_ANIMATE_POSITION_OFFSET = new Vector3(0f, 0f, 0f);
		/// <summary>
		/// The scale is applied per axis to the initial scale: the default leaves height and
		/// shrinks width and depth to 90 percent.
		/// </summary>
		private static readonly Vector3 DEFAULT_ANIMATE_SCALE = new Vector3(0.9f, 1f, 0.9f);

		private Touchable _touchable;

		private bool _hasTouched;
		private Vector3 _initialScale;

		protected override void Awake() {
			base.Awake();
			_touchable = GetComponent<Touchable>();
			_touchable.OnTapEvent += OnTap;
			_initialScale = transform.localScale;
		}

		private void OnTap(TouchInfo touch) {
			if (!_hasTouched) {
				Debug.Log("Tapping polaroid!");
				Animate();
				if (OnSelect != null) {
					// OnSelect runs _executeDelay seconds after the tap, 0.5 by default, so the
					// press animation plays first.
					TimeDelayedCallback(_executeDelay, OnSelect);
				}
				if (OnTapped != null) {
					OnTapped();
				}
				// Set after the callbacks, so later taps do nothing even if the handler is added
				// again.
				_hasTouched = true;
			}
		}

		private void Animate() {
			StartCoroutine(Coroutine_Animate());
		}

		private System.Collections.IEnumerator Coroutine_Animate() {
			// The scale tween runs alongside the position tween, and only the position tween is
			// awaited.
			transform.TweenScale(_initialScale, new Vector3(_initialScale.x * _animateScale.x, _initialScale.y * _animateScale.y, _initialScale.z * _animateScale.z), _depressTime, _depressEase);
			yield return transform.TweenLocalPosition(transform.localPosition, transform.localPosition + _animatePositionOffset, _depressTime, _depressEase);
			transform.TweenScale(new Vector3(_initialScale.x * _animateScale.x, _initialScale.y * _animateScale.y, _initialScale.z * _animateScale.z), _initialScale, _raiseTime, _raiseEase);
			// Moves back by the same offset from wherever the first move ended, so the dot returns
			// to where it started.
			yield return transform.TweenLocalPosition(transform.localPosition, transform.localPosition - _animatePositionOffset, _raiseTime, _raiseEase);
		}

		public void DisableTouchable() {
			_touchable.OnTapEvent -= OnTap;
		}

		public void EnableTouchable() {
			_touchable.OnTapEvent += OnTap;
		}
	}
}
