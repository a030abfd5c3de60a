/*
 * Tracks one finger's touch across frames and turns raw Unity touch samples into derived state:
 * drag progress, duration, path length, the event-system target and the drop target. PreUpdate
 * clears the per-frame values and marks the touch inactive, so a slot that gets no Update in a
 * frame reads as inactive with zero pressure. Update takes a sample and dispatches on its phase:
 * Began resets the whole touch, while Moved, Stationary, Ended and Canceled advance the drag state
 * machine. Update then copies the sample's fields. ReTouch and OverrideDrag store one-shot
 * overrides that the next Update consumes. Tap counting is delegated to a TapManager.
 */
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.EventSystems;

public class TouchInfo
{
    /// <summary>
    /// Per-finger tap state; tapCount reads its Count and HandleTap feeds it.
    /// </summary>
    TouchInputManager.TapManager _tapManager = new TouchInputManager.TapManager();

    /// <summary>
    /// A new slot starts inactive and in the Ended phase, so it looks like a finished touch until
    /// its first Update. Pressure defaults to 1 here, and startPosition keeps its default of zero.
    /// </summary>
    public TouchInfo(int id)
    {
        active = false;

        fingerId = id;
        phase = TouchPhase.Ended;
        type = TouchType.Direct;

        dragState = DragState.NotDragging;
        longPressState = LongPressState.None;

        rawTapCount = 0;

        startTime = 0;
        endTime = 0;
        deltaTime = 0;

        position = Vector2.zero;
        rawPosition = Vector2.zero;
        deltaPosition = Vector2.zero;

        lifetimeDistance = 0;

        pressure = 1;
        maximumPossiblePressure = 1;
        altitudeAngle = 0;
        azimuthAngle = 0;
        radius = 0;
        radiusVariance = 0;
    }

#region state

    public enum LongPressState
    {
        None,
        LongPressed
    }

    public enum DragState
    {
        NotDragging, Began, Dragging, Ended
    }

    public bool active { get; private set; }

    public int fingerId { get; private set;}

    public TouchPhase phase { get; private set; }

    public TouchType type { get; private set; }

    public DragState dragState { get; private set; }

    public LongPressState longPressState { get; private set; }

    /// <summary>
    /// Copied unchanged from each sample, so it can differ from tapCount, which comes from the
    /// TapManager.
    /// </summary>
    public int rawTapCount { get; private set; }

    public int tapCount { get { return _tapManager.Count; } }

    #region time

    public float startTime { get; private set; }

    public float endTime { get; private set; }

    /// <summary>
    /// endTime is refreshed to Time.time on every Update, so this grows while the touch is updated
    /// and freezes once updates stop. For example, a touch that began at 2.0 and was last updated
    /// at 2.5 gives 0.5.
    /// </summary>
    public float lifetime
    {
        get
        {
            return endTime - startTime;
        }
    }

    public float deltaTime { get; private set; }

    #endregion time

    #region position

    public Vector2 startPosition { get; private set; }

    public Vector2 position { get; private set; }

    public Vector2 rawPosition { get; private set; }

    public Vector2 deltaPosition { get; private set; }

    /// <summary>
    /// Straight-line displacement from the touch start, unlike lifetimeDistance, which is the
    /// accumulated path length.
    /// </summary>
    public Vector2 lifetimeDeltaPosition
    {
        get
        {
            return position - startPosition;
        }
    }

    /// <summary>
    /// Accumulated as |dx| + |dy| per Update, so a single move of (3, 4) adds 7, not 5. Only
    /// HandleBegan resets it.
    /// </summary>
    public float lifetimeDistance { get; private set; }

    #endregion position

    #region pressure

    public float pressure { get; private set; }

    public float maximumPossiblePressure { get; private set; }

    #endregion pressure

    #region angles

    public float altitudeAngle { get; private set; }

    public float azimuthAngle { get; private set; }

    #endregion angles

    #region radius

    public float radius { get; private set; }

    public float radiusVariance { get; private set; }

    #endregion radius

#endregion state

#region override

    /// <summary>
    /// Falls back to 0.02 times the reported DPI when no manager instance exists; for example, 320
    /// DPI gives 6.4 position units.
    /// </summary>
    float _minDragDistance
    {
        get
        {
            if(TouchInputManager.Instance != null)
            {
                return TouchInputManager.Instance.MinDragDistance;
            }

            return 0.02f * TouchInputManager.GetDPI();
        }
    }

    /// <summary>
    /// One-shot overrides: the next Update reads them and then sets them back to null.
    /// </summary>
    RawTouch? _touchOverride = null;
    GameObject _touchOverrideTarget = null;

    DragState? _dragOverride = null;

    public void ReTouch()
    {
        ReTouch(null);
    }

    /// <summary>
    /// Makes the next Update treat this touch as a fresh Began at the current position with zero
    /// delta. HandleBegan then resets the start time, start position, drag and long-press state,
    /// and picks the target again. A non-null target replaces the event-system hit. The call is
    /// refused on an inactive, ended or canceled touch.
    /// </summary>
    public void ReTouch(GameObject target)
    {
        if(active == false || phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
        {
            Debug.LogWarning("[TouchInfo] ReTouch can only be called if touch is active!");
            return;
        }

        _touchOverride = new RawTouch(fingerId, TouchPhase.Began, position, Vector2.zero);
        _touchOverrideTarget = target;
    }

    /// <summary>
    /// Applied at the very end of the next Update, after the phase handlers, so it overrides the
    /// drag state computed from that sample.
    /// </summary>
    public void OverrideDrag(DragState state)
    {
        _dragOverride = state;
    }

#endregion override

#region event system

    public PointerEventData pointerData { get; private set; }

    public GameObject target { get; private set; }

    public Touchable targetTouchable { get; private set; }

    public GameObject dropTarget { get; private set; }

    public Touchable dropTargetTouchable { get; private set; }

    /// <summary>
    /// Raycasts with the current pointerData, so it depends on EventSystem.current and on at least
    /// one Update having stored pointer data.
    /// </summary>
    public GameObject[] RaycastAll()
    {
        var results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        var go = results.Select(x => x.gameObject).ToArray();

        return go;
    }

#endregion event system

#region update

    /// <summary>
    /// Zero pressure makes a touch that receives no Update this frame read as lifted.
    /// </summary>
    public void PreUpdate()
    {
        active = false;

        deltaPosition = Vector2.zero;
        deltaTime = 0;
        pressure = 0;
    }

    public void Update(Touch touch)
    {
        Update(new RawTouch(touch), touch.fingerId);
    }

    public void Update(RawTouch touch, int pointerId)
    {
        // The stored override replaces the real sample entirely, including its phase. The
        // synthetic sample carries pressure 1 and the frame's deltaTime.
        if(_touchOverride.HasValue)
        {
            touch = _touchOverride.Value;
            _touchOverride = null;
        }

        active = true;

        fingerId = touch.fingerId;

        // The stored pointerData is replaced only when the manager returns one, so an earlier
        // value is kept otherwise. If none has ever been received, the method returns after
        // setting active and fingerId but before any state changes.
        var pointerData = TouchInputManager.Instance.GetPointerData(pointerId);
        if(pointerData != null)
        {
            this.pointerData = pointerData;
        }

        if(this.pointerData == null)
        {
            Debug.Log("NO POINTER DATA");
            return;
        }

        // Handlers run before position is overwritten, so HandleMoved measures its movement
        // against the previous frame's position.
        switch (touch.phase)
        {
            case TouchPhase.Began:
                HandleBegan(touch);
                break;
            case TouchPhase.Moved:
                HandleMoved(touch);
                break;
            case TouchPhase.Stationary:
                HandleStationary(touch);
                break;
            case TouchPhase.Ended:
                HandleEnded(touch);
                break;
            case TouchPhase.Canceled:
                HandleCanceled(touch);
                break;
        }

        phase = touch.phase;

        type = touch.type;

        rawTapCount = touch.tapCount;

        endTime = Time.time;

        deltaTime = touch.deltaTime;
        // HandleBegan has already set position to the sample position, so the first frame of a
        // touch always gets a zero delta and adds nothing to lifetimeDistance.
        deltaPosition = touch.position - position;
        
        position = touch.position;
        rawPosition = touch.rawPosition;

        lifetimeDistance += Mathf.Abs(deltaPosition.x) + Mathf.Abs(deltaPosition.y);

        pressure = touch.pressure;
        maximumPossiblePressure = touch.maximumPossiblePressure;
        altitudeAngle = touch.altitudeAngle;
        azimuthAngle = touch.azimuthAngle;

        radius = touch.radius;
        radiusVariance = touch.radiusVariance;

        // Runs last, so the override beats anything the phase handlers set this frame.
        if (_dragOverride.HasValue)
        {
            dragState = _dragOverride.Value;
            _dragOverride = null;
        }
    }

    void HandleBegan(RawTouch touch)
    {
        startPosition = touch.position;
        position = touch.position;
        lifetimeDistance = 0;

        startTime = Time.time;
        endTime = Time.time;

        dragState = DragState.NotDragging;
        longPressState = LongPressState.None;

        // The initial target is whatever the event system reports under the pointer at touch
        // start.
        target = this.pointerData.pointerEnter;

        if(_touchOverrideTarget != null)
        {
            target = _touchOverrideTarget;
            _touchOverrideTarget = null;
        }

        // Resolved through Touchable's static registry, so an object that has neither a Touchable
        // nor a relay gives null.
        targetTouchable = null;
        if(target != null)
        {
            targetTouchable = Touchable.GetTouchable(target);
        }

        // Drop targets are cleared for each new touch; only EndDrag sets them.
        dropTarget = null;
        dropTargetTouchable = null;
    }
    
    void HandleMoved(RawTouch touch)
    {
        // Includes this frame's movement before Update adds it to lifetimeDistance. For example,
        // with lifetimeDistance 4 and a move of (2, 1), the value passed is 7.
        var delta = touch.position - position;
        MoveDrag(lifetimeDistance + Mathf.Abs(delta.x) + Mathf.Abs(delta.y));
    }

    void HandleStationary(RawTouch touch)
    {
        IdleDrag();
    }

    void HandleEnded(RawTouch touch)
    {
        EndDrag();
    }

    void HandleCanceled(RawTouch touch)
    {
        EndDrag();
    }

    public void UpdateWithMouse(int index)
    {
    }

#endregion update

#region drag

    /// <summary>
    /// NotDragging becomes Began once the path length reaches _minDragDistance. Any later Moved
    /// frame turns it into Dragging, so Began lasts for only one frame.
    /// </summary>
    void MoveDrag(float distance)
    {
        if(dragState == DragState.NotDragging)
        {
            if(distance >= _minDragDistance)
            {
                dragState = DragState.Began;
            }
        }
        else
        {
            dragState = DragState.Dragging;
        }
    }

    /// <summary>
    /// Stationary frames move Began on to Dragging but never start a drag.
    /// </summary>
    void IdleDrag()
    {
        if(dragState == DragState.NotDragging)
        {
            return;
        }

        dragState = DragState.Dragging;
    }
    
    /// <summary>
    /// Only a touch that was dragging becomes Ended; a plain tap stays NotDragging and gets no drop
    /// target. A drop target is recorded only when the object under the pointer at release differs
    /// from the original target.
    /// </summary>
    void EndDrag()
    {
        if(dragState != DragState.NotDragging)
        {
            dragState = DragState.Ended;

            if(pointerData != null && pointerData.pointerCurrentRaycast.gameObject != null && pointerData.pointerCurrentRaycast.gameObject != target)
            {
                dropTarget = pointerData.pointerCurrentRaycast.gameObject;

                if(dropTarget != null)
                {
                    dropTargetTouchable = Touchable.GetTouchable(dropTarget);
                }
            }
        }
    }

#endregion drag

#region gestures

    internal void HandleTap()
    {
        _tapManager.Tap();
    }

    /// <summary>
    /// Stays LongPressed until the next Began resets it.
    /// </summary>
    internal void HandleLongPress()
    {
        longPressState = LongPressState.LongPressed;
    }

#endregion gestures

#region helpers

    /// <summary>
    /// Mirrors Touch with settable properties, so samples can be copied from Unity or built by
    /// hand, as ReTouch does.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct RawTouch
    {
        public RawTouch(Touch touch)
        {
            altitudeAngle = touch.altitudeAngle;
            azimuthAngle = touch.azimuthAngle;
            deltaPosition = touch.deltaPosition;
            this.deltaTime = touch.deltaTime;
            fingerId = touch.fingerId;
            maximumPossiblePressure = touch.maximumPossiblePressure;
            phase = touch.phase;
            position = touch.position;
            pressure = touch.pressure;
            radius = touch.radius;
            radiusVariance = touch.radiusVariance;
            rawPosition = touch.rawPosition;
            tapCount = touch.tapCount;
            type = touch.type;
        }

        /// <summary>
        /// Builds a synthetic sample. Pressure is 1 while the touch is down and 0 once it is Ended
        /// or Canceled, deltaTime is the frame's Time.deltaTime, and rawPosition equals position.
        /// </summary>
        public RawTouch(int fingerId, TouchPhase phase, Vector2 position, Vector2 deltaPosition)
        {
            this.fingerId = fingerId;
            this.phase = phase;
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.deltaTime = Time.deltaTime;
            altitudeAngle = 0.0f;
            azimuthAngle = 0.0f;
            maximumPossiblePressure = 1;
            pressure = phase == TouchPhase.Ended || phase == TouchPhase.Canceled ? 0 : 1;
            radius = 0;
            radiusVariance = 0;
            rawPosition = position;
            tapCount = 0;
            type = TouchType.Direct;
        }

        public float altitudeAngle { get; set; }

        public float azimuthAngle { get; set; }

        public Vector2 deltaPosition { get; set; }

        public float deltaTime { get; set; }

        public int fingerId { get; set; }

        public float maximumPossiblePressure { get; set; }

        public TouchPhase phase { get; set; }

        public Vector2 position { get; set; }

        public float pressure { get; set; }

        public float radius { get; set; }

        public float radiusVariance { get; set; }

        public Vector2 rawPosition { get; set; }

        public int tapCount { get; set; }

        public TouchType type { get; set; }
    }

#endregion helpers
}
