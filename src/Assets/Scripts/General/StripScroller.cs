/*
 * Turns one-finger vertical drags into a scroll position and moves the level camera's y to the
 * negated position each LateUpdate. While dragging, the position follows the finger's total
 * movement. After release, the last frame's movement carries on as velocity and decays. An elastic
 * clamp resists travel past the min and max bounds. The bounds come from the start nodes' camera
 * regions, and the max only grows as listed nodes start or SetMaxScrollNode is called. While a
 * ContentSequence is transitioning the scroller pauses; on the next frame it adopts the camera's
 * position and eases back if out of range.
 */
using System.Collections;
using UnityEngine;

public class StripScroller : AbstractMonoBehaviour
{
	#region Variables (private)

	[SerializeField] private float _scrollInertia = 5.0f;
	[SerializeField] private float _elasticStrength = 1.0f;
	/// <summary>
	/// OnNodeStart reads this array through a running index rather than the node that raised the
	/// event, so nodes are expected to start in array order.
	/// </summary>
	[SerializeField] private ContentNode[] _nodes;
	[SerializeField] private ContentNode _startNode;
	[SerializeField] private ContentNode _startMaxNode;
	[SerializeField] private ContentNode _endNode;
	[SerializeField] private Touchable[] _touchableIgnoreList;
	[SerializeField] private bool _startEnabled = false;
	
	private float _scrollPosition;
	private float _minScrollPosition;
	private float _maxScrollPosition;
	/// <summary>
	/// Distance per frame, not per second: LateUpdate adds it without scaling by deltaTime.
	/// </summary>
	private float _scrollVelocity;
	
	private TouchInfo _currentTouch;
	
	private bool _isScrollingEnabled;
	private int _currentNodeIndex = 0;

	private ContentSequence _contentSequence;
	
	private bool _animating = false;
	private bool _wasTransitioningLastFrame = false;
	private float _dragStartPosition;
	private float _lastTouchingTime;

	#endregion

	#region Properties (public)

	public float NormalizedScrollValue
	{
		get { return MathUtils.GetPercentage(_minScrollPosition, _maxScrollPosition, _scrollPosition); }
	}
	
	public float ScrollPosition
	{
		get { return _scrollPosition; }
		set { _scrollPosition = value; }
	}

	private bool _isDragging
	{
		get { return _currentTouch != null; }
	}

	private bool _isTransitioning
	{
		get { return _contentSequence != null && _contentSequence.CurrentState == ContentSequence.State.Transition; }
	}

	#endregion

	#region Methods (methods than can use coroutines)

	protected override void Awake()
	{
		base.Awake();

		for (int i = 0; i < _nodes.Length; i++)
		{
			_nodes[i].OnStartEvent += OnNodeStart;
		}

		_contentSequence = FindObjectOfType<ContentSequence>();
	}

	protected override void Start()
	{
		base.Start();

		TouchInputManager.Instance.OnTouchBeginEvent += OnTouchBegin;
		TouchInputManager.Instance.OnTouchingEvent += OnTouching;
		TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;

		if (_startNode != null)
		{	
			if (_startNode.CameraRegionComponent == null)
			{
				Debug.LogWarning("Node " + _startNode.name + " does not have a camera region");
				// Returning here also skips the remaining setup, including the max bound and
				// _startEnabled.
				return;
			}
			else
			{
				// Scroll values are negated region centres, so lower world y means a larger scroll
				// value.
				_minScrollPosition = -_startNode.CameraRegion.Center.y;
				_scrollPosition = _minScrollPosition;
			}
		}

		if (_startMaxNode != null)
		{	
			if (_startMaxNode.CameraRegionComponent == null)
			{
				Debug.LogWarning("Node " + _startMaxNode.name + " does not have a camera region");
				return;
			}
			else
			{
				_maxScrollPosition = -_startMaxNode.CameraRegion.Center.y;
			}
		}

		if (_startEnabled)
		{
			_isScrollingEnabled = true;
		}
	}

	protected override void Update()
	{
		base.Update();

		// Kick start the next logic
		if (_endNode != null && _endNode.CurrentState == ContentNode.State.Started)
		{
			// The end node completes once the scroll reaches its region centre, that is once the
			// camera is at or below that y.
			if (_scrollPosition >= -_endNode.CameraRegion.Center.y)
			{
				_endNode.CompleteNode();
			}
		}
		
		if (_currentTouch != null)
		{
			// A touch that ended without reaching OnTouchEnd would otherwise leave the scroller
			// stuck in drag mode.
			if (!TouchInputManager.Instance.IsTouching)
			{
				Debug.Log("Something went wrong. Unregistering touch.", this);
				_currentTouch = null;
			}
		}
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		
		if (_isScrollingEnabled && !_isTransitioning && !_animating)
		{
			if (!_isDragging)
			{
				// Each frame the velocity loses deltaTime × inertia of itself; at 60 fps and
				// inertia 5 that is about 8% per frame.
				_scrollPosition += _scrollVelocity;
				_scrollVelocity = Mathf.Lerp(_scrollVelocity, 0.0f, Time.deltaTime * _scrollInertia);
			}

			// Applied to the previous frame's clamped value. Outside the bounds this pulls the
			// position back over frames: an excess of 9 becomes 1, then about 0.30, then 0.11.
			_scrollPosition = ElasticClamp(_scrollPosition, _minScrollPosition, _maxScrollPosition, _elasticStrength);

			if (_wasTransitioningLastFrame)
			{
				// The sequence moved the camera itself, so the scroller takes over from there
				// instead of snapping it back.
				_scrollPosition = -LevelCamera.Instance.transform.position.y;
				_scrollVelocity = 0.0f;

				if (_scrollPosition != Mathf.Clamp(_scrollPosition, _minScrollPosition, _maxScrollPosition))
				{
					StartCoroutine(coroutine_Return());
				}

				_wasTransitioningLastFrame = false;
			}
			else
			{
				LevelCamera.Instance.transform.position = LevelCamera.Instance.transform.position.Set(y: -_scrollPosition);
			}

		}

		// Recorded every frame, even when scrolling is disabled, so the first frame after a
		// transition is always detected.
		_wasTransitioningLastFrame = _isTransitioning;
	}

	private void OnNodeStart()
	{
		Debug.Log("Strip Scroller started Node " + _nodes[_currentNodeIndex].name, _nodes[_currentNodeIndex]);
		
		float newMaxScrollPosition = -_nodes[_currentNodeIndex].CameraRegion.Center.y;
		
		// Bounds only widen, so a node that starts out of order never shrinks the range.
		if (newMaxScrollPosition > _maxScrollPosition)
		{
			_maxScrollPosition = newMaxScrollPosition;
		}
		
		_currentNodeIndex++;
	}
	
	public void EnableScrolling()
	{
		_scrollVelocity = 0.0f;
		_isScrollingEnabled = true;
	}

	public void DisableScrolling()
	{
		_isScrollingEnabled = false;
	}

	public void RecalculatePositions()
	{
		// Only the min bound is recomputed; the max keeps whatever it has grown to.
		_minScrollPosition = -_startNode.CameraRegion.Center.y;
	}

	public void SetMaxScrollNode(ContentNode node)
	{
		Debug.Log("Strip Scroller now scrolls to Node " + node.name, node);
		float newMaxScrollPosition = -node.CameraRegion.Center.y;
		if (newMaxScrollPosition > _maxScrollPosition)
		{
			_maxScrollPosition = newMaxScrollPosition;
		}
	}
	
	private void OnTouchBegin(TouchInfo touch)
	{
		// A drag starts only on empty space or an ignored touchable, and only if no other finger
		// is already dragging.
		if (IsEmptyTarget(touch.targetTouchable) && _currentTouch == null)
		{
			_currentTouch = touch;
			_dragStartPosition = _scrollPosition;
			_lastTouchingTime = Time.time;
		}
	}

	private void OnTouching(TouchInfo touch)
	{
		if (_currentTouch != null && touch.fingerId == _currentTouch.fingerId)
		{
			// Anchoring to the drag start plus the total finger movement keeps dropped frames from
			// adding up to drift. The velocity is only the last frame's movement.
			_scrollPosition = _dragStartPosition + ScreenToWorldVector(touch.lifetimeDeltaPosition).y;
			_scrollVelocity = ScreenToWorldVector(touch.deltaPosition).y;
			_lastTouchingTime = Time.time;
		}
	}
	
	private void OnTouchEnd(TouchInfo touch)
	{
		if (_currentTouch != null && touch.fingerId == _currentTouch.fingerId)
		{
			_currentTouch = null;

			// If no touching event arrived in the 0.3 s before release, the finger is treated as
			// held still and there is no fling.
			if (Time.time - _lastTouchingTime > 0.3f)
			{
				_scrollVelocity = 0.0f;
			}
		}
	}

	private bool IsEmptyTarget(Touchable touchable)
	{
		if (touchable == null)
		{
			return true;
		}
		
		foreach (Touchable t in _touchableIgnoreList)
		{
			if (touchable == t)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Projects two screen points one pixel apart in y at the camera's zoom distance to get world
	/// units per pixel, then scales both delta components by it.
	/// </summary>
	private Vector2 ScreenToWorldVector(Vector2 screenDelta)
	{
		Vector2 world0 = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, LevelCamera.Instance.DistanceZoom));
		Vector2 world1 = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(0.0f, 1.0f, LevelCamera.Instance.DistanceZoom));
		float distance = Vector2.Distance(world0, world1);
		
		return screenDelta * distance;
	}

	/// <summary>
	/// Values inside the range pass through. Outside, the excess e becomes log10(1 + e) × strength;
	/// for example min 0, value −9, strength 1 gives −1.
	/// </summary>
	private static float ElasticClamp(float value, float min, float max, float strength)
	{
		if (value < min)
		{
			value = min - ( Mathf.Log10(1 + Mathf.Abs(value - min)) ) * (strength);
		}
		else if (value > max)
		{
			value = Mathf.Log10(1 + value - max) * (strength) + max;
		}
		
		return value;
	}
	
	IEnumerator coroutine_Return()
	{		
		// Setting _animating makes LateUpdate leave the scroll and the camera alone for the 0.5 s
		// sine ease-out.
		_animating = true;
		
		float startTime = Time.time;
		float endTime = startTime + 0.5f;
		Vector3 startPosition = LevelCamera.Instance.transform.position;

		while (Time.time < endTime)
		{
			float t = Mathf.InverseLerp(startTime, endTime, Time.time);
			
			t = Easing.EaseOutSine(0.0f, 1.0f, t);
			
			// The target y is read from _scrollPosition on every frame, so a change to it during
			// the ease is followed.
			LevelCamera.Instance.transform.position = Vector3.Lerp(startPosition, LevelCamera.Instance.transform.position.Set(y: -_scrollPosition), t);

			yield return null;
		}
		
		_animating = false;
	}

	#endregion
}
