/*
 * Button driven by pointer events. Down and up are accepted only while IsInteractive is true, and
 * they must alternate through IsBeingPressed. They trigger optional haptics, scale the transform
 * between StartScale and StartScale × pressed scale, and raise OnDownEvent or OnUpEvent. Click
 * checks only IsInteractive, then plays the haptic, the sound and OnClickEvent. A single field
 * holds the running scale coroutine, so starting a new tween always stops the old one first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;


public class UISimpleButton : AbstractMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
#region Delegates

    public event Action OnDownEvent;
    public event Action OnUpEvent;
    public event Action OnClickEvent;

#endregion // Delegates


#region Constants

    /// <summary>
    /// Shrinks the button to 90% of its resting scale while held.
    /// </summary>
    private const float DEFAULT_SCALE_PRESSED = 0.9f;

#endregion // Constants


#region Fields

    [Header("Audio")]
    [SerializeField, FormerlySerializedAs("_audioOnClick")] private FMODUnity.StudioEventEmitter _sfxOnClick;


    [Header("Animation")]
    [SerializeField] private OverridableFloat _pressedScale = DEFAULT_SCALE_PRESSED;
    
    [Space(5)]
    [SerializeField] private OverridableEase _pressEase    = Easing.Type.SineOut;
    [SerializeField] private OverridableFloat _pressTime   = 0.075f;
    
    [Space(5)]
    [SerializeField] private OverridableEase _releaseEase  = Easing.Type.ExpoOut;
    [SerializeField] private OverridableFloat _releaseTime = 0.25f;


// Haptic Settings //
    public enum HapticMode
    {
        /// <summary>
        /// None turns haptics off; the other two modes choose whether haptics fire on press and
        /// release or on click only.
        /// </summary>
        None = -1,
        OnPressAndRelease,
        OnClick
    }

    [Header("Haptics")]
    [SerializeField] private HapticMode _hapticMode = HapticMode.None;


    /// <summary>
    /// Gates the pointer handlers only; a scale tween already running continues.
    /// </summary>
    private bool _isInteractive = true;
    
    /// <summary>
    /// Keeps the running enumerator so StopCoroutine can end that exact instance.
    /// </summary>
    private IEnumerator _scaleCoroutine = null;

#endregion // Fields


#region Properties

    public bool IsInteractive
    {
        get { return _isInteractive; }
        set { _isInteractive = value; }
    }

    public Vector3 StartScale
    {
        get; private set;
    }

    public bool IsBeingPressed
    {
        get; private set;
    }

#endregion // Properties


#region MonoBehaviour Overrides

    protected override void Awake()
    {
        base.Awake();

        // Captured once, so both tweens return to the scale the object had at Awake and override
        // later external changes to localScale.
        StartScale = transform.localScale;
        IsBeingPressed = false;
    }

#endregion // MonoBehaviour Overrides


#region IPointerDownHandler Implementation
    
    public void OnPointerDown(PointerEventData eventData)
    {
        // Ignores extra downs, such as a second finger, until an up releases the button.
        if (IsBeingPressed)
        {
            return;
        }

        if (!IsInteractive)
        {
            return;
        }

        OnDown();
    }

#endregion // IPointerDownHandler Implementation


#region IPointerUpHandler Implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!IsBeingPressed)
        {
            return;
        }

        // If IsInteractive turns false while the button is held, the up is dropped: IsBeingPressed
        // stays true, the button stays shrunk, and new downs are ignored until an up arrives while
        // interactive.
        if (!IsInteractive)
        {
            return;
        }

        OnUp();
    }

#endregion // IPointerUpHandler Implementation


#region Events

    protected virtual void OnDown()
    {
    // Haptic Feedback //
        if (_hapticMode == HapticMode.OnPressAndRelease)
        {
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
        }

        // Set before the tween and the event, so handlers already see the pressed state.
        IsBeingPressed = true;

        StartScaleCoroutine(coroutine_Press());

        if (OnDownEvent != null)
        {
            OnDownEvent();
        }
    }

    protected virtual void OnUp()
    {
    // Haptic Feedback //
        if (_hapticMode == HapticMode.OnPressAndRelease)
        {
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactLight);
        }

        IsBeingPressed = false;

        StartScaleCoroutine(coroutine_Release());

        if (OnUpEvent != null)
        {
            OnUpEvent();
        }
    }

#endregion // Events


#region IPointerClickHandler Implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        // Does not look at IsBeingPressed, so a click is handled independently of the down/up
        // pair.
        if (!IsInteractive)
        {
            return;
        }

    // Haptic Feedback //
        if (_hapticMode == HapticMode.OnClick)
        {
            HapticFeedback.Trigger(HapticFeedbackPattern.ImpactHeavy);
        }

    // Audio //
        if (_sfxOnClick != null)
        {
            _sfxOnClick.Play();
        }

        if (OnClickEvent != null)
        {
            OnClickEvent();
        }
    }

#endregion // IPointerClickHandler Implementation


#region Coroutine

    protected void StopScaleCoroutine()
    {
        if (_scaleCoroutine != null)
        {
            StopCoroutine(_scaleCoroutine);
            _scaleCoroutine = null;
        }
    }

    protected void StartScaleCoroutine(IEnumerator coroutine)
    {
        // Stopping first keeps press and release from both writing localScale in the same frame.
        StopScaleCoroutine();

        _scaleCoroutine = coroutine;
        StartCoroutine(_scaleCoroutine);
    }                                       

    private IEnumerator coroutine_Press()
    {
        float time = _pressTime.Value;
        float t = 0f;

        Vector3 start = StartScale;
        // E.g. StartScale (1,1,1) with 0.9 gives an end of (0.9,0.9,0.9).
        Vector3 end = StartScale * _pressedScale.Value;

        while (t < time)
        {
            // val runs from 0 up to just under 1; with time 0 the loop is skipped, and the snap
            // below sets the end scale without dividing by zero.
            float val = t / time;
            transform.localScale = Easing.Vector3Ease(_pressEase.Value, start, end, val);

            t += LocalDeltaTime;
            yield return null;
        }

        // Snaps to the exact end, because the last eased value falls short of 1; at 60 fps a 0.075
        // s press takes about five frames.
        transform.localScale = end;
    }

    private IEnumerator coroutine_Release()
    {
        float time = _releaseTime.Value;
        float t = 0f;

        // Starts from the fully pressed scale rather than the current one, so releasing mid-press
        // first jumps to the pressed size and then eases back.
        Vector3 start = StartScale * _pressedScale.Value;
        Vector3 end = StartScale;

        while (t < time)
        {
            float val = t / time;
            transform.localScale = Easing.Vector3Ease(_releaseEase.Value, start, end, val);

            t += LocalDeltaTime;
            yield return null;
        }

        transform.localScale = end;
    }

#endregion // Coroutine
}
