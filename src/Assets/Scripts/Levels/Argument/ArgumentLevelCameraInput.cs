/*
 * Scrolls the level camera horizontally by touch drag, with inertia and elastic edges. A drag
 * begun on empty space sets the scroll position from the touch's total movement since it began.
 * After release, the last event's movement carries on and decays. LateUpdate softly clamps the
 * result to MinPosition and MaxPosition and writes it to the camera's x, only while
 * ScrollingEnabled is true.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Levels.Argument {
public class ArgumentLevelCameraInput : AbstractMonoBehaviour {

	private const float SCROLL_INERTIA		= 10f;
	private const float ELASTIC_STRENGTH	= 1.0f;

	#region Variables
	private TouchInfo _currentTouch;
	private float _dragStartPosition;
	private float _scrollPosition;
	private float _scrollVelocity;
	private float _lastTouchingTime;

	private bool _scrollEnabled;
	#endregion Variables

	#region Properties
	public bool ScrollingEnabled {
		get { return _scrollEnabled; }
		set {
			// Disabling drops the current drag and stops any momentum.
			if (value == false) {
				_currentTouch = null;
				_dragStartPosition = 0;
				_scrollVelocity = 0;
			}

			_scrollEnabled = value;
			// In both cases the scroll position is resynchronised to the camera, so scrolling
			// resumes from where the camera is.
			_scrollPosition = LevelCamera.Instance.transform.position.x;
		}
	}

	public float ScrollPosition { get { return _scrollPosition; } }

	public float MinPosition { get; set; }
	public float MaxPosition { get; set; }

	private bool _isTouching { get { return _currentTouch != null; } }
	#endregion Properties

	#region Initialization
	protected override void Start() {
		base.Start();

		TouchInputManager.Instance.OnTouchBeginEvent		+= OnTouchBegin;
		TouchInputManager.Instance.OnTouchingEvent			+= OnTouching;
		TouchInputManager.Instance.OnTouchEndEvent			+= OnTouchEnd;
	}
	#endregion Initialization

	#region Animation
	protected override void Update() {
		base.Update();

		// Clears a drag whose end event never arrived, once the input manager reports no touch.
		if (_currentTouch != null && !TouchInputManager.Instance.IsTouching) {
			Debug.Log("Something went wrong. Unregistering touch.", this);
			_currentTouch = null;
		}
	}

	protected override void LateUpdate() {
		base.LateUpdate();

		if (ScrollingEnabled) {
			if (!_isTouching) {
				_scrollPosition += _scrollVelocity;
				// Velocity is applied per frame, then decays toward zero by a factor of
				// Time.deltaTime times 10.
				_scrollVelocity = Mathf.Lerp(_scrollVelocity, 0.0f, Time.deltaTime * SCROLL_INERTIA);
			}

			// Applied every frame, so an overshoot keeps shrinking: with max 10, a position of 11
			// becomes about 10.30, then about 10.11, easing back to the edge.
			_scrollPosition = ElasticClamp(_scrollPosition, MinPosition, MaxPosition, ELASTIC_STRENGTH);

			LevelCamera.Instance.transform.position = LevelCamera.Instance.transform.position.Set(x: _scrollPosition);
		}
	}
	#endregion Animation

	#region Input
	private void OnTouchBegin(TouchInfo touch) {
		if (!ScrollingEnabled) {
			return;
		}

		if (_isTouching) {
			return;
		}

		// Only touches without a target start a drag
		if (touch.target != null) {
			return;
		}

		_currentTouch = touch;
		_dragStartPosition = _scrollPosition;

		_lastTouchingTime = Time.time;
	}

	private void OnTouching(TouchInfo touch) {
		if (!ScrollingEnabled) {
			return;
		}

		if (!_isTouching) {
			return;
		}

		if (touch.fingerId != _currentTouch.fingerId) {
			return;
		}

		// Computed from the drag start and the touch's total movement rather than accumulated, so
		// dragging right moves the camera left by the same world distance.
		_scrollPosition = _dragStartPosition - ScreenToWorldVector(touch.lifetimeDeltaPosition).x;
		// One event's movement in world units, reused as per-frame momentum after release.
		_scrollVelocity = -ScreenToWorldVector(touch.deltaPosition).x;

		_lastTouchingTime = Time.time;
	}

	private void OnTouchEnd(TouchInfo touch) {
		if (!_isTouching) {
			return;
		}

		if (touch.fingerId != _currentTouch.fingerId) {
			return;
		}

		_currentTouch = null;

		// If user is touching and releasing for 0.3 seconds, then stop scrolling
		if(Time.time - _lastTouchingTime > 0.3f) {
			_scrollVelocity = 0;
		}
	}
	#endregion Input

	#region Utility Functions
	private Vector2 ScreenToWorldVector(Vector2 screenDelta) {
		// World distance of one screen pixel at the camera's zoom distance, measured vertically
		// and applied to both axes.
		var originPoint = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(0, 0, LevelCamera.Instance.DistanceZoom));
		var worldDeltaPoint = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(0, 1, LevelCamera.Instance.DistanceZoom));

		float worldDistanceRatio = Vector2.Distance(originPoint, worldDeltaPoint);

		return screenDelta * worldDistanceRatio;
	}

	private static float ElasticClamp(float value, float min, float max, float strength) {
		if (value < min) {
			// Overshoot is compressed logarithmically: with strength 1, going 9 units past max
			// leaves it only 1 unit past (log10 of 10).
			value = min - Mathf.Log10(1.0f + Mathf.Abs(value -min)) * strength;
		} else if (value > max) {
			value = Mathf.Log10(1.0f + value -max) * strength + max;
		}

		return value;
	}
	#endregion Utility Functions

}

}
