/*
 * Turns one- and two-finger touches into pan and pinch zoom of the level camera inside an outer
 * region. The TouchInputManager handlers, subscribed in Start, only set the pan velocity and zoom.
 * Update damps and applies them, clamps them elastically and builds _currentRegion, which
 * LateUpdate hands to LevelCamera. Zoom 1 shows the whole outer region; _maxZoom shows the inner
 * region's width.
 */
using MEC;
using UnityEngine;

public class CameraZoomPanController : AbstractMonoBehaviour
{
	private const float SCROLL_INERTIA = 5f;

	[SerializeField]
	private Camera _camera;
	[Header("Regions")]
	[SerializeField]
	private CameraRegionComponent _outer;
	[SerializeField]
	private CameraRegionComponent _inner;
	[SerializeField]
	private CameraRegionComponent _cameraRegionComplete;

	private float _zoomValue;
	private float _touchZoom;
	private float _touchZoomDistance;
	private float _maxZoom;
	private float _lastTouchingTime;
	private Vector2 _panPosition;
	private Vector2 _firstTouchPosition;
	private Vector2 _secondTouchPosition;
	private Vector2 _panOffset;
	private Vector2 _panVelocity;
	private Bounds _bounds;
	private TouchInfo _firstTouch;
	private TouchInfo _secondTouch;
	private CameraRegion _currentRegion;
	public float NormalizedZoomValue
	{
		get
		{
			// Maps zoom 1 to 0 and _maxZoom to 1; with _maxZoom 3, zoom 2 gives 0.5.
			return (_zoomValue - 1) / (_maxZoom - 1);
		}
	}
	protected override void Start()
	{
		base.Start();
		TouchInputManager.Instance.OnTouchBeginEvent += OnTouchBegin;
		TouchInputManager.Instance.OnTouchingEvent += OnTouching;
		TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;

		var outerRegion = new CameraRegion(_outer.region);
		outerRegion.Position = Vector3.zero;
		_bounds = outerRegion.Bounds;
		// With outer width 6 and inner width 2 this is 3, and the view starts there at the inner
		// width (6 / 3 = 2).
		_maxZoom = (_outer.region.Size.x / _inner.region.Size.x);
		_zoomValue = _maxZoom;
		_currentRegion = new CameraRegion(_inner.region);
	}
	protected override void Update()
	{
		base.Update();

		// IF TOUCH LIFTS OFF-SCREEN, UNREGISTER TOUCH.
		if (_firstTouch != null && !TouchInputManager.Instance.IsTouching)
		{
			Debug.Log("Something went wrong. Unregistering touch.", this);
			_firstTouch = null;
			_secondTouch = null;
		}
		// DAMPEN VELOCITY
		if (_firstTouch == null)
		{
			_panVelocity = Vector2.Lerp(_panVelocity, Vector2.zero, Time.deltaTime * SCROLL_INERTIA);
		}
		// Pan moves less per frame when zoomed out: the factor is 1 at _maxZoom and 1/_maxZoom at
		// zoom 1.
		_panPosition += _panVelocity * Mathf.Clamp(_zoomValue, 1, _maxZoom) / _maxZoom;
		_zoomValue = ElasticClamp(_zoomValue, 1, _maxZoom, 1f);

		// Built once to learn the zoomed size the pan limits need, then rebuilt below after the
		// pan is clamped.
		_currentRegion = new CameraRegion(_inner.region);
		_currentRegion.Position = _outer.region.Position - (Vector3)_panPosition;
		_currentRegion.Size = _outer.region.Size / _zoomValue;
		_currentRegion.Recalculate();
		if (_zoomValue > 1)
		{
			// Keeps the zoomed view inside the outer bounds, which were taken at Position zero in
			// Start.
			var minPan = (Vector2)_bounds.min + _currentRegion.Size / 2f;
			var maxPan = (Vector2)_bounds.max - _currentRegion.Size / 2f;
			_panPosition = ElasticClamp(_panPosition, minPan, maxPan, 1f);
		}
		else
		{
			_panPosition = ElasticClamp(_panPosition, Vector2.zero, Vector2.zero, 1f);
		}
		_currentRegion.Size = _outer.region.Size / _zoomValue;
		_currentRegion.Position = _outer.region.Position - (Vector3)_panPosition;
		_currentRegion.Recalculate();
	}
	protected override void LateUpdate()
	{
		base.LateUpdate();
		if (_currentRegion != null)
		{
			LevelCamera.Instance.Set(_currentRegion);
		}
	}
	private void OnOneFingerDrag(TouchInfo touch)
	{
		// Velocity is the whole gap from the current pan to the finger's target, so at full zoom
		// Update reaches the target in one frame.
		_panVelocity = _firstTouchPosition + _panOffset - _panPosition;
		_lastTouchingTime = Time.time;
	}
	private void OnTwoFingerDrag(TouchInfo touch)
	{
		var distance = Vector3.Distance(_firstTouchPosition, _secondTouchPosition);
		// Zoom scales with finger spread from the start of the pinch: starting at zoom 2 with
		// fingers 1 unit apart, spreading to 1.5 gives 3.
		var zoom = distance / _touchZoomDistance * _touchZoom;
		_panVelocity = Vector2.Lerp(_firstTouchPosition, _secondTouchPosition, 0.5f) + _panOffset - _panPosition;
		_zoomValue = zoom;
		_lastTouchingTime = Time.time;
	}
	private void OnTouchBegin(TouchInfo touch)
	{
		if (_firstTouch == null)
		{
			_firstTouch = touch;
			_firstTouchPosition = ScreenToWorldPosition(touch.position);
			_panOffset = _panPosition - _firstTouchPosition;
			_panVelocity = Vector2.zero;

			_lastTouchingTime = Time.time;
		}
		else if (_secondTouch == null)
		{
			_secondTouch = touch;
			_secondTouchPosition = ScreenToWorldPosition(touch.position);
			_panOffset = _panPosition - Vector2.Lerp(_firstTouchPosition, _secondTouchPosition, .5f);
			_touchZoom = _zoomValue;
			_touchZoomDistance = Vector3.Distance(_firstTouchPosition, _secondTouchPosition);
			_panVelocity = Vector2.zero;

			_lastTouchingTime = Time.time;
		}
	}
	private void OnTouching(TouchInfo touch)
	{
		if (_firstTouch == null)
		{
			return;
		}
		if (_secondTouch != null)
		{
			if (touch.fingerId == _secondTouch.fingerId)
			{
				_secondTouchPosition = ScreenToWorldPosition(touch.position);
				OnTwoFingerDrag(touch);
			}
			else if (touch.fingerId == _firstTouch.fingerId)
			{
				_firstTouchPosition = ScreenToWorldPosition(touch.position);
				OnTwoFingerDrag(touch);
			}
		}
		else if (touch.fingerId == _firstTouch.fingerId)
		{
			_firstTouchPosition = ScreenToWorldPosition(touch.position);
			OnOneFingerDrag(touch);
		}
	}
	private void OnTouchEnd(TouchInfo touch)
	{
		if (_firstTouch == null)
		{
			return;
		}
		if (_secondTouch != null)
		{
			if (touch.fingerId == _secondTouch.fingerId)
			{
				_secondTouch = null;
				_panOffset = _panPosition - _firstTouchPosition;
			}
			else if (touch.fingerId == _firstTouch.fingerId)
			{
				// If the first finger lifts during a pinch, the second becomes the single dragging
				// finger, with a fresh offset so the view does not jump.
				_firstTouch = _secondTouch;
				_firstTouchPosition = _secondTouchPosition;
				_panOffset = _panPosition - _firstTouchPosition;
				_secondTouch = null;
			}
		}
		else if (touch.fingerId == _firstTouch.fingerId)
		{
			_firstTouch = null;
			// A finger resting more than 0.3 seconds before lifting stops the view; a quicker
			// release keeps the velocity as a fling, which Update damps.
			if (Time.time - _lastTouchingTime > 0.3f)
			{
				_panVelocity = Vector2.zero;
			}
		}
	}

	private Vector2 ScreenToWorldPosition(Vector2 screenPosition)
	{
		// World units per pixel at the inner region's width: inner width 2 on a 1000-pixel-wide
		// screen gives 0.002.
		var step = _inner.region.Size.x / Screen.width;
		return screenPosition * step;
	}
	private static float ElasticClamp(float value, float min, float max, float strength = 1f)
	{
		// Past a limit, the value is pulled in to within the log of its excess, and calling this
		// each frame eases it back. With min 1, 0 becomes 1 - log10(2) ≈ 0.70; with max 3, 4
		// becomes about 3.30, then about 3.11.
		if (value < min)
		{
			value = Mathf.Lerp(value, min - Mathf.Log10(1 + Mathf.Abs(value - min)), strength);
		}
		else if (value > max)
		{
			value = Mathf.Lerp(value, Mathf.Log10(1f + value - max) * strength + max, strength);
		}
		return value;
	}
	private static Vector2 ElasticClamp(Vector2 value, Vector2 min, Vector2 max, float strength = 1f)
	{
		return new Vector2(ElasticClamp(value.x, min.x, max.x, strength), ElasticClamp(value.y, min.y, max.y, strength));
	}
	private void OnDrawGizmos()
	{
		if (_currentRegion != null)
		{
			Gizmos.DrawWireCube((Vector3)_currentRegion.Center, _currentRegion.Size);
		}
	}
}
