using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


// Easing curves (Robert Penner's equations) and the tweens built on them. A tween is a coroutine
// that advances by its time layer's delta each frame, passes the eased value on, sets the end value
// exactly and then calls its completion callback. The static tweens run on a hidden behaviour that
// lives across scenes; a tween on a transform stops by itself once the transform is destroyed.
public static class Easing
{
#region Types

    public enum Type
    {
        Linear,

        QuadIn,
        QuadOut,
        QuadInOut,

        CubicIn,
        CubicOut,
        CubicInOut,

        QuartOut,
        QuartInOut,

        QuintIn,
        QuintOut,

        SineIn,
        SineOut,
        SineInOut,

        ExpoOut,
        ExpoInOut,

        BackIn,
        BackOut,

        ElasticIn,
        ElasticOut,

        BounceOut,

        HalfSineOut,
        HalfSineInOut,

        // The other spelling some scripts use: the same curves.
        InQuad = QuadIn,
        OutQuad = QuadOut,
    }

    public delegate void UpdateHandler(float value);

    // The hidden behaviour the static tweens run on.
    private sealed class Runner : MonoBehaviour
    {
    }

#endregion // Types


#region Constants

    private const float BACK = 1.70158f;
    private const float ELASTIC = 2f * Mathf.PI / 3f;
    private const float BOUNCE = 7.5625f;
    private const float BOUNCE_WIDTH = 2.75f;

#endregion // Constants


#region Fields

    private static Runner _runner;

    // The last tween started on each transform, per kind of tween (position, scale, ...), so that a
    // new one can stop it.
    private static readonly Dictionary<(Transform, string), (int id, Coroutine coroutine)> _transformTweens =
        new Dictionary<(Transform, string), (int id, Coroutine coroutine)>();
    private static int _tweenCount;

#endregion // Fields


#region Easing Functions

    // The curve's value at time (0 to 1): 0 at the start, 1 at the end; Back and Elastic overshoot
    // in between.
    public static float Ease(Type type, float time)
    {
        float t = time;
        switch (type)
        {
            case Type.QuadIn:
                return t * t;
            case Type.QuadOut:
                return 1f - (1f - t) * (1f - t);
            case Type.QuadInOut:
                return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;

            case Type.CubicIn:
                return t * t * t;
            case Type.CubicOut:
                return 1f - Mathf.Pow(1f - t, 3f);
            case Type.CubicInOut:
                return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;

            case Type.QuartOut:
                return 1f - Mathf.Pow(1f - t, 4f);
            case Type.QuartInOut:
                return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;

            case Type.QuintIn:
                return t * t * t * t * t;
            case Type.QuintOut:
                return 1f - Mathf.Pow(1f - t, 5f);

            case Type.SineIn:
                return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case Type.SineOut:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case Type.SineInOut:
                return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;

            case Type.ExpoOut:
                return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case Type.ExpoInOut:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;

            case Type.BackIn:
                return (BACK + 1f) * t * t * t - BACK * t * t;
            case Type.BackOut:
                return 1f + (BACK + 1f) * Mathf.Pow(t - 1f, 3f) + BACK * Mathf.Pow(t - 1f, 2f);

            case Type.ElasticIn:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * ELASTIC);
            case Type.ElasticOut:
                if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * ELASTIC) + 1f;

            case Type.BounceOut:
                return BounceOut(t);

            // Half a period of the sine wave, trough to crest: (1 - cos(PI t)) / 2 for InOut; the Out
            // form keeps its decelerating half, sin(PI t / 2). Read plainly they trace the same
            // curves as SineInOut and SineOut.
            case Type.HalfSineOut:
                return Mathf.Sin(t * Mathf.PI / 2f);
            case Type.HalfSineInOut:
                return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;

            default:
                return t;
        }
    }

    // The value between from and to at time (0 to 1) along the curve.
    public static float Ease(Type type, float from, float to, float time)
    {
        return from + (to - from) * Ease(type, time);
    }

    public static Vector2 Vector2Ease(Type type, Vector2 from, Vector2 to, float time)
    {
        return Vector2.LerpUnclamped(from, to, Ease(type, time));
    }

    public static Vector3 Vector3Ease(Type type, Vector3 from, Vector3 to, float time)
    {
        return Vector3.LerpUnclamped(from, to, Ease(type, time));
    }

    public static float EaseInSine(float start, float end, float value)
    {
        return Ease(Type.SineIn, start, end, value);
    }

    public static float EaseOutSine(float start, float end, float value)
    {
        return Ease(Type.SineOut, start, end, value);
    }

    public static float EaseOutQuad(float start, float end, float value)
    {
        return Ease(Type.QuadOut, start, end, value);
    }

    public static float EaseOutQuint(float start, float end, float value)
    {
        return Ease(Type.QuintOut, start, end, value);
    }

    private static float BounceOut(float t)
    {
        if (t < 1f / BOUNCE_WIDTH)
        {
            return BOUNCE * t * t;
        }
        if (t < 2f / BOUNCE_WIDTH)
        {
            t -= 1.5f / BOUNCE_WIDTH;
            return BOUNCE * t * t + 0.75f;
        }
        if (t < 2.5f / BOUNCE_WIDTH)
        {
            t -= 2.25f / BOUNCE_WIDTH;
            return BOUNCE * t * t + 0.9375f;
        }
        t -= 2.625f / BOUNCE_WIDTH;
        return BOUNCE * t * t + 0.984375f;
    }

#endregion // Easing Functions


#region Tweens

    // Scripts name the handler either updateHandler (here) or update (below); the two forms tween alike.
    public static Coroutine TweenValue(float from, float to, float duration, Type type, UpdateHandler updateHandler)
    {
        return TweenValue(from, to, duration, type, updateHandler, null);
    }

    public static Coroutine TweenValue(float from, float to, float duration, Type type, UpdateHandler update, Action onComplete = null,
                                       TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false)
    {
        return Run(tweenValue_cr(from, to, duration, type, update, onComplete, layer, ignoreGlobalTime));
    }

    public static Coroutine TweenVector3(Vector3 from, Vector3 to, float duration, Type type, Action<Vector3> update, Action onComplete = null)
    {
        return Run(tween_cr(null, duration, type, TimeManager.Layer.Default, false, null,
            value => update(Vector3.LerpUnclamped(from, to, value)), () => update(to), onComplete));
    }

    public static Coroutine TweenPosition(Transform transform, Nullable3 from, Nullable3 to, float duration, Type type,
                                          UpdateHandler update = null, Action onComplete = null)
    {
        return RunOn(transform, "position", tweenPosition_cr(transform, false, from, to, duration, type, update, onComplete));
    }

    public static Coroutine TweenLocalPosition(Transform transform, Vector3 from, Vector3 to, float duration, Type type,
                                               UpdateHandler update = null, Action onComplete = null)
    {
        return RunOn(transform, "localPosition", tweenPosition_cr(transform, true, from, to, duration, type, update, onComplete));
    }

    public static Coroutine TweenLocalPosition(Transform transform, Nullable3 position, Nullable3 targetPosition, float time, Type type,
                                               UpdateHandler update = null, Action onComplete = null)
    {
        return RunOn(transform, "localPosition", tweenPosition_cr(transform, true, position, targetPosition, time, type, update, onComplete));
    }

    public static Coroutine TweenScale(Transform transform, Nullable3 from, Nullable3 to, float duration, Type type,
                                       UpdateHandler update = null, Action onComplete = null)
    {
        return RunOn(transform, "localScale", tweenScale_cr(transform, from, to, duration, type, update, onComplete));
    }

    public static Coroutine TweenLocalRotation(Transform transform, Quaternion from, Quaternion to, float duration, Type type,
                                               UpdateHandler update = null, Action onComplete = null)
    {
        return RunOn(transform, "localRotation", tweenRotation_cr(transform, true, from, to, duration, type, update, onComplete));
    }

#endregion // Tweens


#region Tween Coroutines

    public static IEnumerator tweenValue_cr(float from, float to, float duration, Type type, UpdateHandler update, Action onComplete = null,
                                            TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false)
    {
        return tween_cr(null, duration, type, layer, ignoreGlobalTime, null,
            value => update?.Invoke(from + (to - from) * value), () => update?.Invoke(to), onComplete);
    }

    // Moves the transform (its local position when local) from one position to another. A null axis
    // takes the transform's value at the start, and is left to whatever else moves it meanwhile when
    // both ends leave it out.
    public static IEnumerator tweenPosition_cr(Transform transform, bool local, Nullable3 from, Nullable3 to, float duration, Type type,
                                               UpdateHandler onUpdate = null, Action onComplete = null,
                                               TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false)
    {
        Vector3 start = Vector3.zero, end = Vector3.zero;
        return tween_cr(transform, duration, type, layer, ignoreGlobalTime,
            () =>
            {
                Vector3 current = local ? transform.localPosition : transform.position;
                start = from.Apply(current);
                end = to.Apply(current);
            },
            value =>
            {
                SetPosition(transform, local, Vector3.LerpUnclamped(start, end, value), from, to);
                onUpdate?.Invoke(value);
            },
            () =>
            {
                SetPosition(transform, local, end, from, to);
                onUpdate?.Invoke(1f);
            },
            onComplete);
    }

    // Scales the transform; null axes as for tweenPosition_cr. doNotModifyZ leaves the z scale alone.
    public static IEnumerator tweenScale_cr(Transform transform, Nullable3 from, Nullable3 to, float duration, Type type,
                                            UpdateHandler update = null, Action onComplete = null,
                                            TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                            bool doNotModifyZ = false)
    {
        if (doNotModifyZ)
        {
            from.z = null;
            to.z = null;
        }

        Vector3 start = Vector3.zero, end = Vector3.zero;
        return tween_cr(transform, duration, type, layer, ignoreGlobalTime,
            () =>
            {
                start = from.Apply(transform.localScale);
                end = to.Apply(transform.localScale);
            },
            value =>
            {
                transform.localScale = Mask(Vector3.LerpUnclamped(start, end, value), transform.localScale, from, to);
                update?.Invoke(value);
            },
            () =>
            {
                transform.localScale = Mask(end, transform.localScale, from, to);
                update?.Invoke(1f);
            },
            onComplete);
    }

    public static IEnumerator tweenRotation_cr(Transform transform, bool local, Quaternion from, Quaternion to, float duration, Type type,
                                               UpdateHandler update = null, Action onComplete = null,
                                               TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false)
    {
        return tween_cr(transform, duration, type, layer, ignoreGlobalTime, null,
            value =>
            {
                SetRotation(transform, local, Quaternion.LerpUnclamped(from, to, value));
                update?.Invoke(value);
            },
            () =>
            {
                SetRotation(transform, local, to);
                update?.Invoke(1f);
            },
            onComplete);
    }

    // Turns the transform through the euler angles between from and to, axis by axis (a turn of more
    // than half a circle goes the long way, as asked); null axes as for tweenPosition_cr.
    public static IEnumerator tweenEulerAngles_cr(Transform transform, bool local, Nullable3 from, Nullable3 to, float duration, Type type,
                                                  UpdateHandler update = null, Action onComplete = null,
                                                  TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false)
    {
        Vector3 start = Vector3.zero, end = Vector3.zero;
        return tween_cr(transform, duration, type, layer, ignoreGlobalTime,
            () =>
            {
                Vector3 current = local ? transform.localEulerAngles : transform.eulerAngles;
                start = from.Apply(current);
                end = to.Apply(current);
            },
            value =>
            {
                SetEulerAngles(transform, local, Mask(Vector3.LerpUnclamped(start, end, value), Current(transform, local), from, to));
                update?.Invoke(value);
            },
            () =>
            {
                SetEulerAngles(transform, local, Mask(end, Current(transform, local), from, to));
                update?.Invoke(1f);
            },
            onComplete);
    }

    // The frame loop every tween shares: begin runs once as the tween starts, apply gets the eased
    // progress each frame (0 on the first), applyEnd sets the exact end, then onComplete is called.
    // A tween on an object stops once that object is destroyed.
    private static IEnumerator tween_cr(Object target, float duration, Type type, TimeManager.Layer layer, bool ignoreGlobalTime,
                                        Action begin, Action<float> apply, Action applyEnd, Action onComplete)
    {
        bool hasTarget = !ReferenceEquals(target, null);
        if (hasTarget && target == null)
        {
            yield break;
        }

        if (begin != null)
        {
            begin();
        }

        float t = 0f;
        apply(0f);
        while (t < duration)
        {
            yield return null;
            if (hasTarget && target == null)
            {
                yield break;
            }

            t += TimeManager.Delta.GetDelta(layer, ignoreGlobalTime);
            if (t < duration)
            {
                apply(Ease(type, t / duration));
            }
        }

        applyEnd();
        if (onComplete != null)
        {
            onComplete();
        }
    }

#endregion // Tween Coroutines


#region Running

    // The hidden behaviour the static tweens run on, made when first needed (and again after the
    // engine has been reset).
    private static Runner Host
    {
        get
        {
            if (_runner == null)
            {
                var go = new GameObject("Easing");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<Runner>();
                _transformTweens.Clear();
            }
            return _runner;
        }
    }

    // Starts a tween on the hidden runner.
    public static Coroutine Run(IEnumerator routine)
    {
        return Host.StartCoroutine(routine);
    }

    // Starts a tween of one kind (position, scale, ...) on a transform. removePrevious first stops the
    // last tween of that kind started on the same transform, if it is still running.
    public static Coroutine RunOn(Transform transform, string kind, IEnumerator routine, bool removePrevious = false)
    {
        Runner host = Host;
        var key = (transform, kind);
        (int id, Coroutine coroutine) previous;
        if (removePrevious && _transformTweens.TryGetValue(key, out previous) && previous.coroutine != null)
        {
            host.StopCoroutine(previous.coroutine);
        }

        int id = ++_tweenCount;
        _transformTweens[key] = (id, null);
        Coroutine started = Run(tracked_cr(key, id, routine));
        if (_transformTweens.TryGetValue(key, out previous) && previous.id == id)
        {
            _transformTweens[key] = (id, started);
        }
        return started;
    }

    private static IEnumerator tracked_cr((Transform, string) key, int id, IEnumerator routine)
    {
        yield return routine;

        (int id, Coroutine coroutine) entry;
        if (_transformTweens.TryGetValue(key, out entry) && entry.id == id)
        {
            _transformTweens.Remove(key);
        }
    }

#endregion // Running


#region Helpers

    private static void SetPosition(Transform transform, bool local, Vector3 position, Nullable3 from, Nullable3 to)
    {
        if (local)
        {
            transform.localPosition = Mask(position, transform.localPosition, from, to);
        }
        else
        {
            transform.position = Mask(position, transform.position, from, to);
        }
    }

    private static Vector3 Current(Transform transform, bool local)
    {
        return local ? transform.localEulerAngles : transform.eulerAngles;
    }

    private static void SetRotation(Transform transform, bool local, Quaternion rotation)
    {
        if (local)
        {
            transform.localRotation = rotation;
        }
        else
        {
            transform.rotation = rotation;
        }
    }

    private static void SetEulerAngles(Transform transform, bool local, Vector3 angles)
    {
        if (local)
        {
            transform.localEulerAngles = angles;
        }
        else
        {
            transform.eulerAngles = angles;
        }
    }

    // The tweened vector on the axes either end names; the current vector on the others, so that
    // whatever else moves the transform meanwhile keeps those axes.
    private static Vector3 Mask(Vector3 tweened, Vector3 current, Nullable3 from, Nullable3 to)
    {
        return new Vector3(
            from.x.HasValue || to.x.HasValue ? tweened.x : current.x,
            from.y.HasValue || to.y.HasValue ? tweened.y : current.y,
            from.z.HasValue || to.z.HasValue ? tweened.z : current.z);
    }

#endregion // Helpers
}
