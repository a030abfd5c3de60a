/*
 * Makes a GameObject receive gestures from TouchInputManager. A static map from GameObject to
 * Touchable lets TouchInfo resolve the object it hit into a Touchable, and relays add further
 * objects that map onto an existing Touchable. Every instance subscribes to all of the manager's
 * events and reacts only to touches whose targetTouchable is itself, raising its own matching
 * events while the component is enabled. The pointer-handler interface methods have empty bodies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class Touchable :
    AbstractMonoBehaviour,
    IPointerClickHandler,
    IPointerDownHandler,
    IPointerEnterHandler,
    IPointerExitHandler,
    IPointerUpHandler
{
    [NonSerialized]
    public bool logTouches;

    /// <summary>
    /// Each GameObject maps to at most one Touchable; registering the same object again replaces
    /// its earlier entry.
    /// </summary>
    static Dictionary<GameObject, Touchable> _touchables = new Dictionary<GameObject, Touchable>();

    private static void RegisterTouchable(GameObject go, Touchable touchable)
    {
        // Removing any existing entry first keeps Dictionary.Add from throwing on a duplicate key.
        UnregisterTouchable(go);

        if(go != null)
        {
            _touchables.Add(go, touchable);
        }
    }

    private static void UnregisterTouchable(GameObject go)
    {
        if(go != null && _touchables.ContainsKey(go))
        {
            _touchables.Remove(go);
        }
    }

    public static Touchable GetTouchable(GameObject go)
    {
        if(go != null && _touchables.ContainsKey(go))
        {
            return _touchables[go];
        }

        return null;
    }

    /// <summary>
    /// Maps the relay's own GameObject to its Target, so hits on the relay resolve to that
    /// Touchable.
    /// </summary>
    public static void RegisterRelay(TouchableRelay relay)
    {
        RegisterTouchable(relay.gameObject, relay.Target);
    }

    public static void UnregisterRelay(TouchableRelay relay)
    {
        UnregisterTouchable(relay.gameObject);
    }

    public bool IsTargeted { get; private set; }

#region events

    public event TouchInputManager.TouchHandler OnTouchBeginEvent;
    public event TouchInputManager.TouchHandler OnTouchingEvent;
    public event TouchInputManager.TouchHandler OnTouchEndEvent;
    public event TouchInputManager.TouchHandler OnTapEvent;
    public event TouchInputManager.TouchHandler OnDragBeginEvent;
    public event TouchInputManager.TouchHandler OnDragEvent;
    public event TouchInputManager.TouchHandler OnDropEvent;
    public event TouchInputManager.TouchHandler OnDragEndEvent;
    public event TouchInputManager.TouchHandler OnLongPressEvent;

#endregion events

    /// <summary>
    /// Registration happens in Start, so a touch that begins on this object before Start does not
    /// resolve to it. If the manager instance does not exist yet at Start, no events are
    /// subscribed.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        RegisterTouchable(gameObject, this);
        RegisterTouchEvents();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        UnregisterTouchable(gameObject);
        UnregisterTouchEvents();
    }

    void Log(string message)
    {
        if(logTouches)
        {
            Debug.Log("[Touchable] " + this.gameObject.name + " : " + message);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }

#region touch management

    void RegisterTouchEvents()
    {
        if(TouchInputManager.Instance == null)
        {
            return;
        }

        // Unsubscribing first prevents double subscription if this method runs more than once.
        UnregisterTouchEvents();

        TouchInputManager.Instance.OnTouchBeginEvent += HandleTouchBegin;
        TouchInputManager.Instance.OnTouchingEvent += HandleTouching;
        TouchInputManager.Instance.OnTouchEndEvent += HandleTouchEnd;
        TouchInputManager.Instance.OnTapEvent += HandleTap;
        TouchInputManager.Instance.OnDragBeginEvent += HandleDragBegin;
        TouchInputManager.Instance.OnDragEvent += HandleDrag;
        TouchInputManager.Instance.OnDropEvent += HandleDrop;
        TouchInputManager.Instance.OnDragEndEvent += HandleDragEnd;
        TouchInputManager.Instance.OnLongPressEvent += HandleLongPress;
    }

    void UnregisterTouchEvents()
    {
        if(TouchInputManager.Instance == null)
        {
            return;
        }

        TouchInputManager.Instance.OnTouchBeginEvent -= HandleTouchBegin;
        TouchInputManager.Instance.OnTouchingEvent -= HandleTouching;
        TouchInputManager.Instance.OnTouchEndEvent -= HandleTouchEnd;
        TouchInputManager.Instance.OnTapEvent -= HandleTap;
        TouchInputManager.Instance.OnDragBeginEvent -= HandleDragBegin;
        TouchInputManager.Instance.OnDragEvent -= HandleDrag;
        TouchInputManager.Instance.OnDropEvent -= HandleDrop;
        TouchInputManager.Instance.OnDragEndEvent -= HandleDragEnd;
        TouchInputManager.Instance.OnLongPressEvent -= HandleLongPress;
    }

    /// <summary>
    /// A disabled component still receives the manager's events but does not raise its own.
    /// </summary>
    void InvokeTouchEvent(TouchInputManager.TouchHandler e, TouchInfo touch)
    {
        if(enabled && e != null)
        {
            e.Invoke(touch);
        }
    }

    void HandleTouchBegin(TouchInfo touch)
    {
        // Every Touchable receives every manager event, and this check keeps only touches that
        // began on this object or on one of its relays.
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("TOUCH BEGIN");

        // Stays true from the touch-begin event until the touch-end event for a touch targeting
        // this object.
        IsTargeted = true;

        InvokeTouchEvent(OnTouchBeginEvent, touch);
        Log("TOUCHING");
    }

    void HandleTouching(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        InvokeTouchEvent(OnTouchingEvent, touch);
    }

    void HandleTouchEnd(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("TOUCH END");

        IsTargeted = false;

        InvokeTouchEvent(OnTouchEndEvent, touch);
    }

    void HandleTap(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("TAP");

        InvokeTouchEvent(OnTapEvent, touch);
    }

    void HandleDragBegin(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("DRAG BEGIN");

        InvokeTouchEvent(OnDragBeginEvent, touch);
    }

    void HandleDrag(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("DRAG");

        InvokeTouchEvent(OnDragEvent, touch);
    }

    void HandleDrop(TouchInfo touch)
    {
        // The drop event goes to the dragged source's Touchable; the object it was dropped on is
        // available as touch.dropTarget.
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("DROP ON: " + touch.dropTarget);

        InvokeTouchEvent(OnDropEvent, touch);
    }

    void HandleDragEnd(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("DRAG END");

        InvokeTouchEvent(OnDragEndEvent, touch);
    }

    void HandleLongPress(TouchInfo touch)
    {
        if(touch.targetTouchable != this)
        {
            return;
        }

        Log("LONGPRESS");

        InvokeTouchEvent(OnLongPressEvent, touch);
    }

#endregion touch management
}
