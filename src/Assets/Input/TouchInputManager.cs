/*
 * Works as the scene's input module. Each Process call first lets StandaloneInputModule handle
 * pointers, then calls PreUpdate on every pooled TouchInfo, then updates the slot for each touch
 * in Input.touches whose fingerId fits the pool, and dispatches events by that touch's phase, drag
 * state and long-press state. The pool is built in Awake, so Process, GetTouch and IsTouching need
 * Awake to have run on the surviving instance. Handlers run synchronously inside Process, in the
 * order Dispatch raises them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The game's input module: after the EventSystem's own pointer processing, it turns each of
/// Input's touches into a TouchInfo (with its pointer data and the object touched) and raises the
/// touch, tap, long press, drag and drop events that Touchable and the puzzles listen to.
/// </summary>
public class TouchInputManager : StandaloneInputModule
{
    public delegate void TouchHandler(TouchInfo touch);

    /// <summary>Counts taps that follow each other closely (double taps and more).</summary>
    public class TapManager
    {
        public const float MULTI_TAP_TIME = 0.3f;

        private float _lastTapTime = float.MinValue;

        public int Count { get; private set; }

        public void Tap()
        {
            // A tap within MULTI_TAP_TIME of the previous one extends the run. Taps at 1.0, 1.2
            // and 1.6 give Count 1, 2, then 1, since 0.4 exceeds 0.3. The first tap gives 1
            // because _lastTapTime starts at float.MinValue.
            Count = Time.time - _lastTapTime <= MULTI_TAP_TIME ? Count + 1 : 1;
            _lastTapTime = Time.time;
        }
    }

    public static TouchInputManager Instance { get; private set; }

    #region Fields

    [SerializeField] private int _maxTouches = 5;
    [Tooltip("Distance a touch must travel before it drags, in inches")]
    [SerializeField] private float _minDragInches = 0.02f;
    [Tooltip("Longest touch that counts as a tap, in seconds")]
    [SerializeField] private float _maxTapTime = 0.5f;
    [Tooltip("Time a still touch takes to become a long press, in seconds")]
    [SerializeField] private float _longPressTime = 0.6f;

    private TouchInfo[] _touches;

    #endregion

    #region Events

    public event TouchHandler OnTouchBeginEvent;
    public event TouchHandler OnTouchingEvent;
    public event TouchHandler OnTouchEndEvent;
    public event TouchHandler OnTapEvent;
    public event TouchHandler OnLongPressEvent;
    public event TouchHandler OnDragBeginEvent;
    public event TouchHandler OnDragEvent;
    public event TouchHandler OnDragEndEvent;
    public event TouchHandler OnDropEvent;

    #endregion

    #region Properties

    public int MaxTouches
    {
        get { return _maxTouches; }
    }

    public float MinDragDistance
    {
        // Turns the inch setting into pixels: 0.02 inches at 160 dpi is 3.2 pixels.
        get { return _minDragInches * GetDPI(); }
    }

    public bool IsTouching
    {
        get
        {
            foreach (var touch in _touches)
            {
                // A slot counts only while it is active and not in its Ended or Canceled phase.
                if (touch.active && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) return true;
            }
            return false;
        }
    }

    public static float GetDPI()
    {
        // Screen.dpi is 0 when the platform cannot report it, so 160 is used to keep pixel
        // distances above zero.
        return Screen.dpi > 0 ? Screen.dpi : 160f;
    }

    public TouchInfo GetTouch(int index)
    {
        return _touches[index];
    }

    public PointerEventData GetPointerData(int pointerId)
    {
        return GetLastPointerEventData(pointerId);
    }

    #endregion

    #region Unity Events

    protected override void Awake()
    {
        base.Awake();

        // Only the first instance survives. A later one destroys its own object and returns before
        // it sets Instance or builds a pool.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // There is one slot per finger id, from 0 to _maxTouches - 1, and Process indexes it by
        // fingerId. Changing _maxTouches after Awake does not resize the pool.
        _touches = new TouchInfo[_maxTouches];
        for (int i = 0; i < _maxTouches; i++) _touches[i] = new TouchInfo(i);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Only the registered instance clears Instance, so a duplicate destroyed in Awake leaves
        // the singleton in place.
        if (Instance == this) Instance = null;
    }

    public override void Process()
    {
        base.Process();

        // PreUpdate reaches every slot, including fingers absent this frame, before any slot is
        // updated.
        foreach (var touch in _touches) touch.PreUpdate();

        foreach (var touch in Input.touches)
        {
            // Ids outside the pool are dropped. With the default 5, a finger with id 5 raises
            // nothing.
            if (touch.fingerId < 0 || touch.fingerId >= _maxTouches) continue;

            var info = _touches[touch.fingerId];
            info.Update(touch);
            Dispatch(info);
        }
    }

    #endregion

    #region Dispatch

    private void Raise(TouchHandler handler, TouchInfo touch)
    {
        // An event with no subscribers is null, so Dispatch can raise any event without checking.
        if (handler != null) handler(touch);
    }

    private void Dispatch(TouchInfo touch)
    {
        switch (touch.phase)
        {
            case TouchPhase.Began:
                Raise(OnTouchBeginEvent, touch);
                break;

            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                Raise(OnTouchingEvent, touch);

                if (touch.dragState == TouchInfo.DragState.Began) Raise(OnDragBeginEvent, touch);
                else if (touch.dragState == TouchInfo.DragState.Dragging) Raise(OnDragEvent, touch);

                // This fires once the touch is not dragging, has had no long press and has lasted
                // _longPressTime. With 0.6, a touch that starts at 2.0 fires on the first frame at
                // or after 2.6. HandleLongPress runs before listeners are called.
                if (touch.dragState == TouchInfo.DragState.NotDragging && touch.longPressState == TouchInfo.LongPressState.None
                    && Time.time - touch.startTime >= _longPressTime)
                {
                    touch.HandleLongPress();
                    Raise(OnLongPressEvent, touch);
                }
                break;

            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                // A finished drag raises DragEnd, and also Drop when a target is set. Otherwise an
                // Ended touch, not a Canceled one, with no long press and a lifetime within
                // _maxTapTime is a tap. TouchEnd always comes last.
                if (touch.dragState == TouchInfo.DragState.Ended)
                {
                    Raise(OnDragEndEvent, touch);
                    if (touch.dropTarget != null) Raise(OnDropEvent, touch);
                }
                else if (touch.phase == TouchPhase.Ended && touch.longPressState == TouchInfo.LongPressState.None
                    && touch.lifetime <= _maxTapTime)
                {
                    touch.HandleTap();
                    Raise(OnTapEvent, touch);
                }
                Raise(OnTouchEndEvent, touch);
                break;
        }
    }

    #endregion
}
