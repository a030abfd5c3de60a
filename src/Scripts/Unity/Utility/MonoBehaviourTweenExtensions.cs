/*
 * Extension methods that start eased tweens, either of a plain number or of the behaviour's own
 * transform. Each one wraps one of Easing's coroutine factories and passes its arguments through
 * in the order that factory takes them. Each returns the Coroutine, so the caller can stop it with
 * StopCoroutine on the same behaviour. The position and Euler-angle pairs differ only in the flag
 * that picks world or local space. Rotation takes whole quaternions, and scale has no world
 * variant. Nothing here stops an earlier tween of the same kind.
 */
using System;
using UnityEngine;


// Tweens started on a behaviour: each runs as a coroutine of that behaviour (so it stops with it),
// in the given time layer, and moves the behaviour's own transform.
public static class MonoBehaviourTweenExtensions
{
#region Value

    /// <summary>
    /// Unlike the transform tweens, onUpdate is required and comes before the time layer. This
    /// tween is given no transform, so onUpdate is how the caller gets the eased values.
    /// </summary>
    public static Coroutine TweenValue(this MonoBehaviour behaviour, float start, float end, float time, Easing.Type ease,
                                       Easing.UpdateHandler onUpdate, TimeManager.Layer timeLayer = TimeManager.Layer.Default,
                                       bool ignoreGlobalTime = false, Action onComplete = null)
    {
        // StartCoroutine needs the behaviour's game object to be active. On an inactive one Unity
        // starts nothing and logs an error.
        return behaviour.StartCoroutine(Easing.tweenValue_cr(start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

#endregion // Value


#region Transform

    /// <summary>
    /// A Vector3 can be passed for start or end through Nullable3's implicit conversion, which
    /// fills all three axes.
    /// </summary>
    public static Coroutine TweenPosition(this MonoBehaviour behaviour, Nullable3 start, Nullable3 end, float time, Easing.Type ease,
                                          TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                          Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        // The false flag selects world position. TweenLocalPosition passes true to the same
        // coroutine.
        return behaviour.StartCoroutine(Easing.tweenPosition_cr(behaviour.transform, false, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

    public static Coroutine TweenLocalPosition(this MonoBehaviour behaviour, Nullable3 start, Nullable3 end, float time, Easing.Type ease,
                                               TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                               Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        return behaviour.StartCoroutine(Easing.tweenPosition_cr(behaviour.transform, true, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

    /// <summary>
    /// Takes full quaternions rather than Nullable3, so every part of the rotation is given for
    /// both ends. TweenLocalRotation differs only by passing true.
    /// </summary>
    public static Coroutine TweenRotation(this MonoBehaviour behaviour, Quaternion start, Quaternion end, float time, Easing.Type ease,
                                          TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                          Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        return behaviour.StartCoroutine(Easing.tweenRotation_cr(behaviour.transform, false, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

    public static Coroutine TweenLocalRotation(this MonoBehaviour behaviour, Quaternion start, Quaternion end, float time, Easing.Type ease,
                                               TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                               Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        return behaviour.StartCoroutine(Easing.tweenRotation_cr(behaviour.transform, true, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

    /// <summary>
    /// As with the position pair, false means world angles and TweenLocalEulerAngles passes true.
    /// </summary>
    public static Coroutine TweenEulerAngles(this MonoBehaviour behaviour, Nullable3 start, Nullable3 end, float time, Easing.Type ease,
                                             TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                             Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        return behaviour.StartCoroutine(Easing.tweenEulerAngles_cr(behaviour.transform, false, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

    public static Coroutine TweenLocalEulerAngles(this MonoBehaviour behaviour, Nullable3 start, Nullable3 end, float time, Easing.Type ease,
                                                  TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                                  Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        return behaviour.StartCoroutine(Easing.tweenEulerAngles_cr(behaviour.transform, true, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

    /// <summary>
    /// No local flag is passed, because tweenScale_cr takes only the transform and no space.
    /// </summary>
    public static Coroutine TweenScale(this MonoBehaviour behaviour, Nullable3 start, Nullable3 end, float time, Easing.Type ease,
                                       TimeManager.Layer timeLayer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                       Easing.UpdateHandler onUpdate = null, Action onComplete = null)
    {
        // doNotModifyZ is not passed here, so tweenScale_cr uses its own default. The Transform
        // version of TweenScale exposes it.
        return behaviour.StartCoroutine(Easing.tweenScale_cr(behaviour.transform, start, end, time, ease, onUpdate, onComplete, timeLayer, ignoreGlobalTime));
    }

#endregion // Transform
}
