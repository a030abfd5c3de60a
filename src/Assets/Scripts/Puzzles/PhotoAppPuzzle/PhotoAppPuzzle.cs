/*
 * Runs a photo puzzle as a small state machine that moves from Hidden to Taking to Viewing, and
 * then between Viewing and Pinned. Tapping the dot fades to white, hands the camera to the
 * renderer and fades back. When the renderer reports a photo, the game camera fades back to the
 * saved region and the polaroid is shown. After that, a touch anywhere pins the polaroid away and
 * a tap on it brings it back. The expanded and dismissed events let other code follow these
 * changes.
 */
using System.Collections;
using UnityEngine;

namespace Puzzles.PhotoApp {
	public class PhotoAppPuzzle : AbstractPuzzle {
		#region Data

		public delegate void PhotoAction(PhotoAppPuzzle puzzle);
		private enum PhotoState {
			Hidden,
			Taking,
			Viewing,
			Pinned,
			Editing
		}

		#endregion

		#region Inspector
		[Header("Properties")]
		[SerializeField] private OverridableString _caption;
		[SerializeField] private Sprite _image;

		[Header("References")]
		[SerializeField] private UISimpleButton _dot;
		[SerializeField] private Touchable _touchable;
		[SerializeField] private PhotoAppPuzzlePolaroid _polaroid;
		[SerializeField] private AbstractPhotoAppPuzzleRenderer _renderer;
		#endregion

		#region Properties
		public bool InputEnabled { get; set; }
		public CanvasGroup CanvasGroup { get; private set; }
		#endregion

		/// <summary>
		/// Starts at Hidden, the enum's first value, so only a dot tap can leave it.
		/// </summary>
		private PhotoState _state;
		public UISimpleButton Dot { get { return _dot; } }

		/// <summary>
		/// Holds the touch that pinned the photo until one frame after that finger lifts, so taps
		/// on the polaroid are ignored meanwhile.
		/// </summary>
		private TouchInfo _dismissTouch;
		/// <summary>
		/// Camera region saved before the renderer takes over, and restored by coroutine_FadeBack.
		/// </summary>
		private CameraRegion _startRegion;

		public PhotoAction OnPhotoExpandedEvent;
		public PhotoAction OnPhotoDismissedEvent;

		#region Unity Lifecycle
		protected override void Awake() {
			base.Awake();

			_touchable.OnTapEvent += OnPolaroidTap;
			_dot.OnClickEvent += OnDotTap;
			CanvasGroup = _polaroid.GetComponent<CanvasGroup>();

			if (_renderer != null) {
				// The renderer is optional here, but coroutine_FadeToPuzzle calls it without a
				// null check.
				_renderer.OnPhotoTakenEvent += OnPhotoTaken;
			}
		}

		protected override void Start() {
			base.Start();

			TouchInputManager.Instance.OnTouchBeginEvent += OnDismissTouch;
			TouchInputManager.Instance.OnTouchEndEvent += OnDismissRelease;

			InputEnabled = true;
		}

		private void OnDotTap() {
			if (!InputEnabled) {
				return;
			}

			if (_state == PhotoState.Hidden) {
				_state = PhotoState.Taking;
				// The state moves to Taking before the fade starts, so further dot taps do nothing
				// while it runs.
				StartCoroutine(coroutine_FadeToPuzzle());
			}
		}

		private void OnDismissTouch(TouchInfo touch) {
			if (!InputEnabled) {
				return;
			}

			// This fires on any touch begin, not only on the polaroid, so a touch anywhere while
			// viewing pins the photo.
			if (_state == PhotoState.Viewing) {
				_polaroid.Dismiss(OnPolaroidShowAnimationEnd);
				if (OnPhotoDismissedEvent != null) {
					OnPhotoDismissedEvent(this);
				}
				_state = PhotoState.Pinned;
				_dismissTouch = touch;
			}
		}

		private void OnDismissRelease(TouchInfo touch) {
			if (_dismissTouch != null && _dismissTouch.fingerId == touch.fingerId) {
				// The clear waits one frame so that a tap raised by this same release still sees
				// _dismissTouch set and is ignored.
				FrameDelayedCallback(() => {
					_dismissTouch = null;
				});
			}
		}

		private void OnPolaroidTap(TouchInfo touch) {
			if (!InputEnabled) {
				return;
			}

			// A tap whose touch began the dismissal must not bring the photo straight back.
			if (_dismissTouch != null) {
				return;
			}

			if (_state == PhotoState.Pinned) {
				_polaroid.ShowAgain();
				if (OnPhotoExpandedEvent != null) {
					OnPhotoExpandedEvent(this);
				}
				_state = PhotoState.Viewing;
			}
		}

		private void OnPhotoTaken() {
			// Viewing is set one frame late, so touch events still handled this frame do not see
			// it and dismiss the new photo at once.
			FrameDelayedCallback(() => {
				_state = PhotoState.Viewing;
			});
			_polaroid.gameObject.SetActive(true);
			StartCoroutine(coroutine_FadeBack());
			if (OnPhotoExpandedEvent != null) {
				OnPhotoExpandedEvent(this);
			}
		}

		/// <summary>
		/// Passed to Dismiss, so the dot is hidden once the polaroid has moved to its pinned spot.
		/// </summary>
		private void OnPolaroidShowAnimationEnd() {
			_dot.gameObject.SetActive(false);
		}

		protected override void OnPuzzleComplete() {
			base.OnPuzzleComplete();
			StartCoroutine(Coroutine_FadeCaption());
			_polaroid.Flash();
		}

		private IEnumerator Coroutine_FadeCaption() {
			yield return new WaitForSeconds(1f);
			// After a one second wait, the caption alpha rises from 0 to 1 linearly over 2
			// seconds.
			yield return Easing.TweenValue(0f, 1f, 2f, Easing.Type.Linear, _polaroid.SetCaptionAlpha, null, TimeManager.Layer.Default);
		}

		private IEnumerator coroutine_FadeToPuzzle() {
			_startRegion = LevelCamera.Instance.CurrentRegion;

			// Fades to full white over 0.3 seconds, swaps to the renderer's camera while the
			// screen is covered, then fades out over 0.3 seconds.
			LevelUI.Instance.SetFaderColor(Color.white);

			yield return TweenValue(0f, 1f, 0.3f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);

			_renderer.SetCamera();

			yield return TweenValue(1f, 0f, 0.3f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
		}

		private IEnumerator coroutine_FadeBack() {
			LevelUI.Instance.SetFaderColor(Color.white);

			yield return TweenValue(0f, 1f, 0.3f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);

			// Restores the region saved in coroutine_FadeToPuzzle while the screen is fully white.
			LevelCamera.Instance.Set(_startRegion);

			yield return TweenValue(1f, 0f, 0.3f, Easing.Type.Linear, LevelUI.Instance.SetFaderAlpha);
		}
		#endregion
	}
}
