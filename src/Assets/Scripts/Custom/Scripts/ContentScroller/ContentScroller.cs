/*
 * Drives the level camera along the straight line between two camera regions from touch drags,
 * using a scroll value where 0 is the start region's center and 1 is the end region's. While a
 * finger drags, the touch handlers set the value directly. LateUpdate then adds leftover velocity
 * with decay, applies a logarithmic elastic pull past either bound, moves the camera and raises
 * the edge and rest events. SetInput and StopImmediate are the intended on/off switches. A touch
 * hint is created in Start, played a few seconds after input is enabled, and stopped once the user
 * scrolls forward.
 */
using System;
using UnityEngine;

public class ContentScroller : AbstractMonoBehaviour
{
    /// <summary>
    /// Rate at which release velocity lerps toward zero; at 60 fps each frame keeps about 92% of it
    /// (1 - 0.0167 * 5).
    /// </summary>
    private const float SCROLL_INERTIA      = 5f;
    private const float ELASTIC_STRENGTH    = 1f;
    /// <summary>
    /// A velocity magnitude at or below this counts as stopped for the rest events.
    /// </summary>
    private const float VELOCITY_EPSILON    = 0.0001f;
    /// <summary>
    /// Seconds PlayTouchHint waits before playing the hint.
    /// </summary>
    private const float TOUCH_HINT_DELAY    = 3f;
    /// <summary>
    /// Forward scroll distance past the value recorded in UpdateScrollValueToCameraPosition that
    /// stops the hint.
    /// </summary>
    private const float TOUCH_HINT_THRESHOLD = 0.01f;

    /// <summary>
    /// Enables input in Start even if SetInput(true) was never called.
    /// </summary>
    [SerializeField] private bool                   _enabledOnStart = false;

    [Header("Bounds"), SerializeField]
    private CameraRegionComponent                   _startRegion;
    [SerializeField]
    private CameraRegionComponent                   _endRegion;

    private bool                                    _hasStarted;
    /// <summary>
    /// _inputEnabled gates touch handling, while _scrollingEnabled gates the per-frame motion in
    /// LateUpdate; _scrollingEnabled stays true after input is disabled, so momentum and elastic
    /// settling still finish.
    /// </summary>
    private bool                                    _inputEnabled;
    private bool                                    _scrollingEnabled;
    /// <summary>
    /// These flags make each edge or rest event fire once per arrival instead of every frame.
    /// </summary>
    private bool                                    _isAtStart;
    private bool                                    _isAtEnd;
    private bool                                    _isStoppedMoving;
    /// <summary>
    /// World distance between the two region centers, so ElasticClamp can work in world units on a
    /// normalized value.
    /// </summary>
    private float                                   _range;
            
    /// <summary>
    /// Normalized position: 0 at the start center, 1 at the end center, and outside that range
    /// while overshooting.
    /// </summary>
    private float                                   _scrollValue;
    private float                                   _scrollStartValue;
    /// <summary>
    /// Scroll value last derived from the camera position; UpdateTouchHint measures forward
    /// progress from it.
    /// </summary>
    private float                                   _scrollValueOnEnabled;
    /// <summary>
    /// Change of the scroll value per frame, not per second.
    /// </summary>
    private float                                   _velocity;
    private float                                   _lastTouchingTime;
    /// <summary>
    /// Camera position on the line when the touch began; drag offsets are measured from it.
    /// </summary>
    private Vector3                                 _scrollStartPosition;
    private TouchInfo                               _currentTouch;
    private CameraRegion                            _currentStartRegion;
    private CameraRegion                            _currentEndRegion;
    private TouchHint                               _touchHint;
    public Action                                   OnScrolledToStart;
    public Action                                   OnScrolledToEnd;
    public Action                                   OnRestedOnStart;
    public Action                                   OnRestedOnEnd;
    public Action                                   OnStartRegionChanged;
    public Action                                   OnEndRegionChanged;
    public Action                                   OnScrollStarted;
    public Action                                   OnScrollEnded;
    public ScrollAction                             OnScrolled;

    public delegate void ScrollAction(float currentScrollValue);

    // Properties

    public new bool enabled
    {
        // Hides MonoBehaviour.enabled for writes through this type: the assignment only logs an
        // error and changes nothing.
        set
        {
            Debug.LogError("[ContentScroller] Do not enable/disable this component using the enabled property. Use SetInput(" + value + ") of StopImmediate() instead");
        }
    }
    public bool IsInputEnabled
    {
        get { return _inputEnabled; }
    }
    public bool IsBeingTouched
    {
        get { return _currentTouch != null; }
    }
    public float ScrollValue
    {
        get
        {
            return _scrollValue;
        }
        set
        {
            _scrollValue = value;
            // Setting the value moves the camera at once, without clamping and without raising
            // OnScrolled.
            UpdateCameraPosition();
        }
    }
    public CameraRegion StartRegion
    {
        get { return _currentStartRegion; }
        set
        {
            _currentStartRegion = value;
            // Recomputes the range and re-derives the scroll value from where the camera already
            // is, so swapping regions leaves the camera where it is.
            UpdateScrollerProperties();
            if (OnStartRegionChanged != null)
                OnStartRegionChanged();
        }
    }
    public CameraRegion EndRegion
    {
        get { return _currentEndRegion; }
        set
        {
            _currentEndRegion = value;
            UpdateScrollerProperties();
            if (OnEndRegionChanged != null)
                OnEndRegionChanged();
        }
    }

    // -------

    protected override void Awake()
    {
        base.Awake();

        // Regions are copied from the serialized components so they can be replaced at runtime;
        // UpdateScrollerProperties falls back to these components when a region is set to null.
        _currentStartRegion = _startRegion.region;
        _currentEndRegion = _endRegion.region;
    }

    protected override void Start()
    {
        base.Start();

        LevelManager.InitInput();
        TouchInputManager.Instance.OnTouchBeginEvent += OnTouchBegin;
        TouchInputManager.Instance.OnTouchingEvent += OnTouching;
        TouchInputManager.Instance.OnTouchEndEvent += OnTouchEnd;

        UpdateScrollerProperties();
        _hasStarted = true;

        GenerateTouchHint();

        // Keeps input on if SetInput(true) ran before Start, because that call already set
        // _scrollingEnabled.
        SetInput(_scrollingEnabled || _enabledOnStart);
    } 

    protected override void Update()
    {
        base.Update();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (_scrollingEnabled)
        {
            // Momentum applies only after release; while touched, OnTouching sets the value
            // directly.
            if (!IsBeingTouched)
            {
                _scrollValue += _velocity;
                _velocity = Mathf.Lerp(_velocity, 0, Time.deltaTime * SCROLL_INERTIA);

                if (OnScrolled != null)
                    OnScrolled(_scrollValue);
            }

            // The clamp runs every frame, even during a drag, so overshoot shrinks logarithmically
            // and eases back. With a 10-unit range, 1.9 becomes 1.1 (log10(1+9) = 1), then about
            // 1.030, then about 1.011.
            _scrollValue = ElasticClamp(_scrollValue, _range, 1f);

            UpdateCameraPosition();

            // OnScrolledToEnd fires once when the value reaches 1 and re-arms once the value drops
            // below 1.
            if (!_isAtEnd && _scrollValue >= 1)
            {
                _isAtEnd = true;
                if (OnScrolledToEnd != null)
                    OnScrolledToEnd();
                Debug.Log("[CONTENT SCROLLER] " + "Scrolled to end".Colored(MoreColors.Aquamarine), this);
            }
            else if ((_isAtEnd) && (_scrollValue < 1))
            {
                _isAtEnd = false;
            }

            if (!_isAtStart && _scrollValue <= 0)
            {

                _isAtStart = true;
                if (OnScrolledToStart != null)
                    OnScrolledToStart();
                Debug.Log("[CONTENT SCROLLER] " + "Scrolled to start".Colored(MoreColors.Aquamarine), this);
            } 
            else if (_isAtStart && _scrollValue > 0)
            {
                _isAtStart = false;
            }

            // Rest events fire only on the frame velocity first falls to the epsilon while at a
            // bound; a later speed-up re-arms them.
            if (!_isStoppedMoving && Math.Abs(_velocity) <= VELOCITY_EPSILON)
            {
                _isStoppedMoving = true;
                if (_isAtEnd)
                {
                    Debug.Log("[CONTENT SCROLLER] " + "Rested at end".Colored(MoreColors.MediumSeaGreen), this);
                    if (OnRestedOnEnd != null)
                        OnRestedOnEnd();
                }

                if (_isAtStart)
                {
                    Debug.Log("[CONTENT SCROLLER] " + "Rested at start".Colored(MoreColors.MediumSeaGreen), this);
                    if (OnRestedOnStart != null)
                        OnRestedOnStart();
                }
            }
            else if (_isStoppedMoving && Math.Abs(_velocity) > VELOCITY_EPSILON)
            {
                _isStoppedMoving = false;
            }

            UpdateTouchHint();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // OnEnable runs before Start, so this relies on Awake having copied the regions and on the
        // level camera already existing.
        UpdateScrollerProperties();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        // Disabling the component drops input but leaves _scrollingEnabled set; LateUpdate stops
        // anyway because Unity does not call it on disabled components.
        SetInput(false);
    }

    // -------

    private void OnTouchBegin(TouchInfo touch)
    {
        if (!_inputEnabled)
            return;

        // Only one touch scrolls at a time; other fingers are ignored until it ends.
        if (IsBeingTouched)
            return;

        // Touches that landed on a target object do not scroll.
        if (touch.target != null)
            return;

        _currentTouch = touch;
        _scrollStartValue = _scrollValue;

        // Stores the position computed from the current value rather than the camera transform, so
        // it lies on the start-end line.
        _scrollStartPosition = Vector3.LerpUnclamped(StartRegion.Center, EndRegion.Center, _scrollStartValue);
        _lastTouchingTime = Time.time;

        if (OnScrollStarted != null)
            OnScrollStarted();
    }

    private void OnTouching(TouchInfo touch)
    {
        if (!_inputEnabled)
            return;

        if (!IsBeingTouched)
            return;

        if (touch != _currentTouch)
            return;

        // The touch's lifetimeDeltaPosition is scaled to world units and subtracted from the
        // starting position, so the camera moves opposite to the finger. Projecting the result
        // onto the line keeps only movement along the scroll axis.
        float nextScrollValue = InverseLerp(
            StartRegion.Center,
            EndRegion.Center,
            (_scrollStartPosition) - (Vector3)ScreenToWorldVector(touch.lifetimeDeltaPosition));
        // Velocity is the change since the previous touch event; LateUpdate keeps adding it after
        // release.
        _velocity = (nextScrollValue - _scrollValue);
        _scrollValue = nextScrollValue;
        

        if (OnScrolled != null)
            OnScrolled(_scrollValue);

        _lastTouchingTime = Time.time;
    }

    private void OnTouchEnd(TouchInfo touch)
    {
        if (touch != _currentTouch)
            return;

        _currentTouch = null;

        // If the finger stayed still for more than 0.3 seconds before lifting, the release does
        // not fling.
        if (Time.time - _lastTouchingTime > 0.3f)
            _velocity = 0;

        if (OnScrollEnded != null)
            OnScrollEnded();
    }

    public void SetInput(bool isEnabled)
    {
        _inputEnabled = isEnabled;
        // Once enabled, scrolling stays on until StopImmediate; disabling input leaves it set.
        _scrollingEnabled |= isEnabled;

        if (isEnabled)
        {
            // Re-syncs the scroll value to the camera in case something else moved the camera
            // while input was off.
            UpdateScrollerProperties();
            PlayTouchHint();
        }
        else
        {
            // Drops the current drag without raising OnScrollEnded.
            _currentTouch = null;

            if (_touchHint != null)
                _touchHint.Stop();
        }
    }

    public void StopImmediate()
    {
        // Clears the scrolling flag and momentum here, because SetInput(false) leaves them as they
        // are.
        _scrollingEnabled = false;

        _velocity = 0;

        SetInput(false);
    }

    // --------

    private void UpdateScrollerProperties()
    {
        // A null region falls back to the serialized component's region.
        if (StartRegion == null)
            _currentStartRegion = _startRegion.region;

        if (EndRegion == null)
            _currentEndRegion = _endRegion.region;
        
        UpdateRange();
        UpdateScrollValueToCameraPosition();
    }

    private void UpdateRange()
    {
        _range = Vector3.Distance(StartRegion.Center, EndRegion.Center);
    }

    private void UpdateScrollValueToCameraPosition()
    {
        _scrollValue = InverseLerp(StartRegion.Center, EndRegion.Center, LevelCamera.Instance.transform.position);
        _scrollValueOnEnabled = _scrollValue;
    }

    private void UpdateCameraPosition()
    {
        // The NaN check covers equal region centers, where InverseLerp divides zero by zero.
        if (StartRegion == null || EndRegion == null || float.IsNaN(_scrollValue) || float.IsInfinity(_scrollValue))
        {
            Debug.Log("[ContentScroller] No start or end region!", this);
            return;
        }

        // LerpUnclamped lets elastic overshoot place the camera past either region.
        LevelCamera.Instance.transform.position = Vector3.LerpUnclamped(StartRegion.Center, EndRegion.Center, _scrollValue);
    }

    // -------

    private void UpdateTouchHint()
    {
        // Only forward movement stops the hint; scrolling back toward the start leaves it running.
        if (_scrollValue > _scrollValueOnEnabled + TOUCH_HINT_THRESHOLD)
            _touchHint.Stop();
    }

    // -------

    private static Vector2 ScreenToWorldVector(Vector2 screenDelta)
    {
        // The world distance between two screen points one pixel apart vertically, at the camera's
        // zoom depth, gives world units per pixel; both axes use that one scale.
        Vector2 a = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(0, 0, LevelCamera.Instance.DistanceZoom));
        Vector2 b = LevelCamera.Instance.Camera.ScreenToWorldPoint(new Vector3(0, 1, LevelCamera.Instance.DistanceZoom));
        float scale = Vector2.Distance(a, b);

        return screenDelta * scale;
    }

    private static float InverseLerp(Vector3 a, Vector3 b, Vector3 value)
    {
        Vector3 AB = b - a;
        Vector3 av = value - a;

        // Projects value onto the a-b line and normalizes it. For a=(0,0,0), b=(10,0,0) and
        // value=(4,3,0) the result is 40/100 = 0.4, and the perpendicular 3 is dropped.
        return (Vector3.Dot(av, AB) / Vector3.Dot(AB, AB));
    }

    private static float ElasticClamp(float value, float range, float strength = 1)
    {
        // Scales to world units so the logarithmic give does not depend on the region distance; a
        // zero range yields 0/0, which is NaN.
        return ElasticClamp(value * range, 0, range, strength) / range;
    }

    private static float ElasticClamp(float value, float min, float max, float strength)
    {
        if (value < min)
        {
            // Below min the value moves to min minus log10(1 + overshoot); with strength 1 the
            // lerp lands exactly there.
            value = Mathf.Lerp(value, min - Mathf.Log10(1 + Mathf.Abs(value - min)), strength);
        }
        else if (value > max)
        {
            // Above max the same curve applies, and strength also scales the log term.
            value = Mathf.Lerp(value, Mathf.Log10(1 + value - max) * strength + max, strength);

        }

        return value;
    }

    // -------

    private void GenerateTouchHint()
    {
        _touchHint = ((GameObject)Instantiate(Resources.Load("UI/TouchHint"))).GetComponent<TouchHint>();

        TouchHint.Animation animation = TouchHint.Animation.None;
        TouchHint.UpdateMode updateMode = TouchHint.UpdateMode.OnPlay;
        ScreenAnchor.HorizontalPosition horizontal = ScreenAnchor.HorizontalPosition.Right;
        ScreenAnchor.VerticalPosition vertical = ScreenAnchor.VerticalPosition.Bottom;
        float dragDelta = 0.2f;

        // The larger of the x and y offsets between the regions picks the drag axis. For example,
        // start (0,0) to end (10,2) is horizontal with the end to the right, giving dragDelta -0.2
        // anchored bottom right.
        float deltaX = EndRegion.Position.x - StartRegion.Position.x;
        float deltaY = EndRegion.Position.y - StartRegion.Position.y;

        if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY)) // Horizontal
        {
             animation = TouchHint.Animation.Drag_Horizontal;

            if (deltaX > 0)
            {
                dragDelta *= -1;
            }
            else
            {
                horizontal = ScreenAnchor.HorizontalPosition.Left;
            }
        }
        else        // Vertical
        {
            animation = TouchHint.Animation.Drag_Vertical;

            // When the end is above the start, the hint is anchored at the top with a negative
            // drag delta; otherwise it keeps the bottom anchor and a positive delta.
            if (deltaY > 0)
            {
                dragDelta *= -1;
                vertical = ScreenAnchor.VerticalPosition.Top;
            }
        }


        _touchHint.SetProperties(animation, updateMode, horizontal, vertical, dragDelta);
    }

    private void PlayTouchHint()
    {
        // Rechecks _scrollingEnabled after the delay, so a StopImmediate in between suppresses the
        // hint.
        TimeDelayedCallback(TOUCH_HINT_DELAY, () =>
        {
            if (_scrollingEnabled)
                _touchHint.Play();
        });
    }
}
