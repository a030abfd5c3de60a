/*
 * Runs a polaroid puzzle where tapping a dot shows an image that develops from a fade value
 * between 0 and 1. Each frame, the change in device acceleration adds to that value, and dragging
 * the image adds to it by distance moved. When the value reaches 1 the puzzle counts as solved and
 * the image eases back to its rest spot. Gyro user acceleration, when not touching, nudges the
 * image around that spot with a soft clamp at the camera region's edges. After completion, a touch
 * release dismisses the solved image and hides the dot a second later.
 */
using UnityEngine;

namespace Puzzles.Polaroid {
	public class PolaroidPuzzle : AbstractPuzzle {
		#region Inspector
		[SerializeField] private Material _material;

		[SerializeField] private float _shakeStrength = 0.01f;
		[Header("Shake properties")]
		[SerializeField] private CameraRegionComponent _boundsRegion;

		[Header("Drag properties")]
		[SerializeField] private float _dragStrength = 0.001f;
		[SerializeField] private float _dragReturnTime = 0.5f;

		[Header("Image display animation")]
		[SerializeField] private PolaroidPuzzleImageExpandedDimensions _dimensions = default;

		[Header("Image solved animation")]
		[SerializeField] private float _solvedScale = 0.2f;
		[SerializeField] private float _solvedAnimationTime = 2f;
		[SerializeField] private Easing.Type _solvedAnimationEase = Easing.Type.QuadOut;

		[SerializeField] private float _textFadeTime = 1f;

		[SerializeField, HideInInspector] private PolaroidPuzzleImage _image;
		[SerializeField, HideInInspector] private PolaroidPuzzleDot _dot;
		#endregion

		private const string IMAGE_TEMPLATE_PATH = "Puzzles/Polaroid/PolaroidPuzzleImageTemplate";
		private const string DOT_TEMPLATE_PATH = "Puzzles/Polaroid/PolaroidPuzzleDotTemplate";

		private const float COLLIDER_SIZE = 0.2f;

		private const float SHAKE_THRESHOLD = 0.5f;
		private const float SHAKE_STRENGTH = 2f;

		/// <summary>
		/// Development progress in the range 0 to 1, fed by both shake and drag, and clamped at
		/// each add.
		/// </summary>
		private float _fadeValue;

		private Vector3 _previousAcceleration;

		public System.Action OnValueThresholdReached;
		/// <summary>
		/// Keeps OnValueThresholdReached to one call per puzzle.
		/// </summary>
		private bool _valueThresholdReached;

		/// <summary>
		/// Set while the image eases back after a drag; shake movement waits until it clears.
		/// </summary>
		private Coroutine _dragReturnCoroutine;
		/// <summary>
		/// Touch point minus the image's offset from its rest spot, recorded at drag start so the
		/// image does not jump under the finger.
		/// </summary>
		private Vector2 _dragOffset;
		private Vector2 _shakeVelocity;
		private TouchInfo _touchInfo;
		private bool _isTouching {
			get { return _touchInfo != null; }
		}

		protected override void Awake() {
			base.Awake();
			_dot.OnSelect += _image.Show;
			_dot.OnSelect += StartPuzzle;

			Touchable imageTouchable = _image.GetComponentInChildren<Touchable>();
			if (imageTouchable != null) {
				imageTouchable.OnDragBeginEvent += OnDragBegin;
				imageTouchable.OnDragEvent += OnDrag;
				imageTouchable.OnDragEndEvent += OnDragEnd;
			} else {
				Debug.LogWarning("No Touchable on polaroid puzzle " + Name);
			}

			if (SystemInfo.supportsGyroscope) {
				Input.gyro.enabled = true;
			}
		}

		protected override void Start() {
			base.Start();
			_previousAcceleration = Input.acceleration;
		}

		protected override void Update() {
			base.Update();
			GetShake();
			CheckValueThreshold();

			// When the value reaches 1, the puzzle is marked solved once and the image is sent
			// back to rest.
			if (!_isSolved && _fadeValue >= 1f) {
				_isSolved = true;
				ResetPosition();
			}
		}

		private void OnDrag(TouchInfo touch) {
			if (_touchInfo == null || touch.fingerId != _touchInfo.fingerId) {
				return;
			}
			if (!enabled || IsSolved) {
				return;
			}
			if (_dragReturnCoroutine != null) {
				StopCoroutine(_dragReturnCoroutine);
			}
			// With the default strength of 0.001, a drag step of magnitude 100 adds 0.1 to the
			// value.
			_fadeValue = Mathf.Clamp01(_fadeValue + (_dragStrength * touch.deltaPosition.magnitude));
			// Rest spot plus the touch's move since drag start plus the image's offset at that
			// moment: starting 0.2 right of rest and dragging 0.3 further leaves it 0.5 right of
			// rest.
			_image.transform.position = _dimensions.EndPosition + (Vector3)GetWorldPoint(touch.position) - (Vector3)_dragOffset;
		}

		private void OnDragBegin(TouchInfo touch) {
			// Only the first finger is tracked; others are ignored until it lifts.
			if (_isTouching) {
				return;
			}
			_dragOffset = (Vector3)GetWorldPoint(touch.position) - (_image.transform.position - _dimensions.EndPosition);
			_touchInfo = touch;
		}

		private void OnDragEnd(TouchInfo touch) {
			if (_touchInfo == null || touch.fingerId != _touchInfo.fingerId) {
				return;
			}
			_touchInfo = null;
			ResetPosition();
		}

		private static Vector2 GetWorldPoint(Vector2 screenPoint) {
			return LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
		}

		private void ResetPosition() {
			// Ease back to the rest spot; clearing the coroutine on completion lets shake movement
			// resume.
			_dragReturnCoroutine = _image.TweenPosition(_image.transform.position, _dimensions.EndPosition, _dragReturnTime, Easing.Type.QuadOut, onComplete: () => {
				_dragReturnCoroutine = null;
			});
		}

		private void GetShake() {
			if (IsSolved) {
				return;
			}

			// The change in acceleration since the last frame, not its size, drives development,
			// so holding the device still adds nothing.
			float shakeScale = (_previousAcceleration - Input.acceleration).magnitude;
			_previousAcceleration = Input.acceleration;
			_fadeValue = Mathf.Clamp01(_fadeValue + (_shakeStrength * shakeScale));
			_image.SetFade(_fadeValue);

			// Past this point the code only moves the image, which is left alone while a finger or
			// a return tween controls it.
			if (_isTouching || _dragReturnCoroutine != null) {
				return;
			}

			if (Input.gyro.userAcceleration.magnitude > SHAKE_THRESHOLD) {
				// Only the x and y of user acceleration are used, and the offset eases toward them
				// at a rate of 2 per second; under the 0.5 threshold it eases back to zero at 5
				// per second.
				_shakeVelocity = Vector2.Lerp(_shakeVelocity, Input.gyro.userAcceleration, Time.deltaTime * SHAKE_STRENGTH);
			} else {
				_shakeVelocity = Vector2.Lerp(_shakeVelocity, Vector2.zero, Time.deltaTime * 5f);
			}

			// _cameraRegion is inherited; when it is unset the offset is not clamped.
			if (_cameraRegion != null) {
				_shakeVelocity = ElasticClamp(_shakeVelocity, _cameraRegion.region.Bounds);
			}

			_image.transform.position = _dimensions.EndPosition + (Vector3)_shakeVelocity;
		}

		/// <summary>
		/// Past a bound, the overshoot is compressed to log10(1 + overshoot): with max x of 1, x =
		/// 10 becomes 1 + log10(10) = 2. Values inside the bounds pass unchanged.
		/// </summary>
		private static Vector2 ElasticClamp(Vector2 point, Bounds bounds) {
			float x, y;
			x = point.x;
			y = point.y;
			if (x < bounds.min.x) {
				x = bounds.min.x - Mathf.Log10(1f + Mathf.Abs(x - bounds.min.x));
			} else if (x > bounds.max.x) {
				x = Mathf.Log10(1f + x - bounds.max.x) + bounds.max.x;
			}
			if (y < bounds.min.y) {
				y = bounds.min.y - Mathf.Log10(1f + Mathf.Abs(y - bounds.min.y));
			} else if (y > bounds.max.y) {
				y = Mathf.Log10(1f + y - bounds.max.y) + bounds.max.y;
			}
			return new Vector2(x, y);
		}

		protected override void OnPuzzleComplete() {
			base.OnPuzzleComplete();
			Debug.Log("Puzzle complete " + Name);
			// If a finger is still down, its release only arms dismissal, so the touch that solved
			// the puzzle does not dismiss it too.
			if (TouchInputManager.Instance.IsTouching) {
				TouchInputManager.Instance.OnTouchEndEvent += EnableDismiss;
			} else {
				TouchInputManager.Instance.OnTouchEndEvent += OnDismiss;
			}
			// The text fade runs alongside the dismiss wait.
			Easing.TweenValue(0f, 1f, _textFadeTime, Easing.Type.Linear, _image.SetTextFade);
		}

		protected override void OnPuzzleStart() {
			base.OnPuzzleStart();
			enabled = true;
		}

		private void OnDismiss(TouchInfo touch) {
			// Unsubscribes first so dismissal happens once.
			TouchInputManager.Instance.OnTouchEndEvent -= OnDismiss;
			_image.AnimateSolved();
			TimeDelayedCallback(1f, () => {
				_dot.gameObject.SetActive(false);
			});
		}

		private void EnableDismiss(TouchInfo touch) {
			TouchInputManager.Instance.OnTouchEndEvent += OnDismiss;
			TouchInputManager.Instance.OnTouchEndEvent -= EnableDismiss;
		}

		private void CheckValueThreshold() {
			if (_valueThresholdReached) {
				return;
			}
			// Fires once when the value passes 0.5.
			if (_fadeValue > 0.5f) {
				_valueThresholdReached = true;
				if (OnValueThresholdReached != null) {
					OnValueThresholdReached();
				}
			}
		}
	}
}
