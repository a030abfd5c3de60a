#define USE_MONO_BEHAVIOUR_EXTENSIONS

using System;
using System.Collections;
using UnityEngine;


public abstract class AbstractMonoBehaviour : MonoBehaviour, ISerializable
{
#region Fields

    [NonSerialized]
    protected bool _ignoreGlobalTime = false;

    [NonSerialized]
    protected TimeManager.Layer _timeLayer;

#endregion // Fields


#region Properties

    public virtual bool IgnoreGlobalTime
    {
        get { return _ignoreGlobalTime; }
    }

    public virtual TimeManager.Layer TimeLayer
    {
        get { return _timeLayer; }
    }

    protected float LocalDeltaTime
    {
        get
        {
            return TimeManager.Delta.GetDelta(_timeLayer, _ignoreGlobalTime);
        }
    }

#endregion // Properties


#region Unity Events

    protected virtual void Awake()
    {
        useGUILayout = false;
    }

    protected virtual void Start()
    {
    }

    protected virtual void Reset()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    protected virtual void LateUpdate()
    {
    }

    protected virtual void OnMouseDown()
    {
    }

    protected virtual void OnMouseDrag()
    {
    }

    protected virtual void OnMouseEnter()
    {
    }

    protected virtual void OnMouseExit()
    {
    }

    protected virtual void OnMouseOver()
    {
    }

    protected virtual void OnMouseUp()
    {
    }

    protected virtual void OnMouseUpAsButton()
    {
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
    }

    protected virtual void OnCollisionExit(Collision collision)
    {
    }

    protected virtual void OnCollisionStay(Collision collision)
    {
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
    }

    protected virtual void OnTriggerExit(Collider collider)
    {
    }

    protected virtual void OnTriggerStay(Collider collider)
    {
    }

    protected virtual void OnCollisionEnter2D(Collision2D collision)
    {
    }

    protected virtual void OnCollisionExit2D(Collision2D collision)
    {
    }

    protected virtual void OnCollisionStay2D(Collision2D collision)
    {
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
    }

    protected virtual void OnTriggerExit2D(Collider2D collider)
    {
    }

    protected virtual void OnTriggerStay2D(Collider2D collider)
    {
    }


    protected virtual void OnApplicationFocus(bool focusStatus)
    {
    }

    protected virtual void OnApplicationPause(bool pauseStatus)
    {
    }

    protected virtual void OnApplicationQuit()
    {
    }

    protected virtual void OnWillRenderObject()
    {
    }

    protected virtual void OnPostRender()
    {
    }

    protected virtual void OnPreRender()
    {
    }

    protected virtual void OnRenderObject()
    {
    }

#endregion // Unity Events


#region ISerializable Implementation

    public virtual void OnSerialize()
    {
    }

    public virtual void OnDeserialize()
    {
    }

#endregion // ISerializable Implementation


#region Coroutine

    protected Coroutine TimeDelayedCallback(float seconds, Action callback)
    {
        return StartCoroutine(timeDelayedCallback_cr(seconds, callback));
    }

    protected IEnumerator timeDelayedCallback_cr(float time, Action callback)
    {
        float t = 0f;

        while (t < time)
        {
            t += LocalDeltaTime;
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }


    protected Coroutine FrameDelayedCallback(Action callback)
    {
        return FrameDelayedCallback(1, callback);
    }

    protected Coroutine FrameDelayedCallback(int frames, Action callback)
    {
        return StartCoroutine(frameDelayedCallback_cr(frames, callback));
    }

    protected IEnumerator frameDelayedCallback_cr(int frames, Action callback)
    {
        for (int i = 0; i < frames; ++i)
        {
            yield return null;
        }

        if (callback != null)
        {
            callback();
        }
    }


    #if USE_MONO_BEHAVIOUR_EXTENSIONS
        public Coroutine WaitForSeconds(float seconds)
        {
            return TimeManager.WaitForSeconds(this, seconds, _timeLayer, _ignoreGlobalTime);
        }
     
        public Coroutine TweenValue(float time, Easing.UpdateHandler onUpdateCallback, Action onCompleteCallback = null)
        {
            return TweenValue(0f, 1f, time, Easing.Type.Linear, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenValue(float start, float end, float time, Easing.UpdateHandler onUpdateCallback, Action onCompleteCallback = null)
        {
            return TweenValue(start, end, time, Easing.Type.Linear, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenValue(float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback, Action onCompleteCallback = null)
        {
            return TweenValue(0f, 1f, time, ease, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenValue(float start, float end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback, Action onCompleteCallback = null)
        {
            return this.TweenValue(start, end, time, ease, onUpdateCallback, _timeLayer, _ignoreGlobalTime, onCompleteCallback);
        }


        public Coroutine TweenPosition(Nullable3 start, Nullable3 end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenPosition(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenLocalPosition(Nullable3 start, Nullable3 end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenLocalPosition(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenRotation(Quaternion start, Quaternion end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenRotation(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenLocalRotation(Quaternion start, Quaternion end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenLocalRotation(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenEulerAngles(Nullable3 start, Nullable3 end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenEulerAngles(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenLocalEulerAngles(Nullable3 start, Nullable3 end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenLocalEulerAngles(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenRotation2D(float start, float end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenEulerAngles(new Nullable3(null, null, start), new Nullable3(null, null, end), time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenLocalRotation2D(float start, float end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenLocalEulerAngles(new Nullable3(null, null, start), new Nullable3(null, null, end), time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }

        public Coroutine TweenScale(Nullable3 start, Nullable3 end, float time, Easing.Type ease, Easing.UpdateHandler onUpdateCallback = null, Action onCompleteCallback = null)
        {
            return this.TweenScale(start, end, time, ease, _timeLayer, _ignoreGlobalTime, onUpdateCallback, onCompleteCallback);
        }
    #endif // USE_MONO_BEHAVIOUR_EXTENSIONS

#endregion // Coroutine
}
