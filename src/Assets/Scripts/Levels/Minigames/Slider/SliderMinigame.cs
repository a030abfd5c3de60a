/*
 * Horizontal slider with a value from -1 to 1 that springs back to 0 when released. A drag maps
 * the finger's screen x onto the slider's length, and the offset taken at drag start stops the
 * handle from jumping under the finger. Update eases the value toward 0 while no finger holds it.
 * It raises OnChangedEvent whenever the value changes, and places the handle at _length times
 * Value.
 */
using UnityEngine;
using Levels;

public class SliderMinigame : AbstractMonoBehaviour
{
	private const float RETURN_SMOOTHING = 2.5f;
	
	[SerializeField] private float _length = 512f;
	[SerializeField] private Touchable _handleInput = null;
	[SerializeField] private Transform _handleVisual = null;
	
	private TouchInfo _currentTouch;
	private float _touchOffset;
	private float _targetValue;

	public SliderAction OnChangedEvent;

	public float Value { get; private set; }
	private bool _isTouching { get {return _currentTouch != null;} }
	
	protected override void Start()
	{
		base.Start();
		
		_handleInput.OnDragBeginEvent += OnDragBegin;
		_handleInput.OnDragEvent += OnDrag;
		_handleInput.OnDragEndEvent += OnDragEnd;
	}
	
	protected override void Update()
	{
		base.Update();
		// Decay toward 0: at 0.016 s a frame, each frame removes about 4% of the remaining value.
		if (!_isTouching) _targetValue = Mathf.Lerp(_targetValue, 0f, Time.deltaTime * RETURN_SMOOTHING);
		// Raised with the new value before Value is updated.
		if (Value != _targetValue && OnChangedEvent != null) OnChangedEvent(_targetValue);
		Value = _targetValue;
		
		_handleVisual.SetLocalPosition(_length * Value);
	}
	
	private void OnDragBegin(TouchInfo touch)
	{
		if (_isTouching) return;
		
		_currentTouch = touch;
		// Stores where on the bar the finger grabbed, relative to the current value.
		_touchOffset = ScreenPointToNormalizedValue(touch.position) - _targetValue;
	}
	
	private void OnDrag(TouchInfo touch)
	{
		if (!_isTouching) return;
		// Ignores every finger except the one that started the drag.
		if (_currentTouch.fingerId != touch.fingerId) return;
		_targetValue = Mathf.Clamp(ScreenPointToNormalizedValue(touch.position) - _touchOffset, -1f, 1f);
	}
	
	private void OnDragEnd(TouchInfo touch)
	{
		if (!_isTouching) return;
		if (_currentTouch.fingerId != touch.fingerId) return;
		_currentTouch = null;
	}
	
	private float ScreenPointToNormalizedValue(Vector2 screenPoint)
	{
		Vector2 screenStart =  LevelCamera.Instance.Camera.WorldToScreenPoint(transform.position);
		Vector2 screenEnd =  LevelCamera.Instance.Camera.WorldToScreenPoint(transform.TransformPoint(Vector3.right * _length));
		// Gives 0 at the slider's origin and 1 at _length along its local right, in screen space.
		// It is not clamped; OnDrag clamps the result.
		return InverseLerpUnclamped(screenStart.x, screenEnd.x, screenPoint.x);
	}
	
	private float InverseLerp(float a, float b, float value)
	{
		return Mathf.Clamp((value - a) / (b - a), -1f, 1f);
	}
	
	private float InverseLerpUnclamped(float a, float b, float value)
	{
		return (value - a) / (b - a);
	}
	
	public delegate void SliderAction(float value);
}
