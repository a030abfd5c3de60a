/*
 * Extension methods that start the same Easing coroutines on a bare Transform through
 * Easing.RunOn. Each tween is tagged with a string key naming the property it drives. That key is
 * what decides the "same kind" for removeStartTweenSameHandler, so with that flag set a tween
 * stops an earlier one with the same key. Tweens with different keys run side by side. Only the
 * scale tween exposes the time layer and the global-time flag; the others leave them at the
 * coroutine's defaults.
 */
using System;
using UnityEngine;


// Tweens started on a transform: they run on Easing's runner (a transform has no coroutines of its
// own) and stop by themselves once the transform is destroyed. removeStartTweenSameHandler first
// stops the tween of the same kind last started on that transform.
public static class TransformTweenExtensions
{
#region Position

    /// <summary>
    /// Defaults to a linear ease. The key "position" differs from "localPosition", so a world tween
    /// and a local tween of one transform never stop each other.
    /// </summary>
    public static Coroutine TweenPosition(this Transform transform, Nullable3 from, Nullable3 to, float duration, Easing.Type type = Easing.Type.Linear,
                                          Easing.UpdateHandler update = null, Action onComplete = null,
                                          bool removeStartTweenSameHandler = false)
    {
        return Easing.RunOn(transform, "position",
            Easing.tweenPosition_cr(transform, false, from, to, duration, type, update, onComplete), removeStartTweenSameHandler);
    }

    public static Coroutine TweenLocalPosition(this Transform transform, Nullable3 from, Nullable3 to, float duration, Easing.Type type = Easing.Type.Linear,
                                               Easing.UpdateHandler update = null, Action onComplete = null,
                                               bool removeStartTweenSameHandler = false)
    {
        return Easing.RunOn(transform, "localPosition",
            Easing.tweenPosition_cr(transform, true, from, to, duration, type, update, onComplete), removeStartTweenSameHandler);
    }

#endregion // Position


#region Rotation

    /// <summary>
    /// The true flag makes the coroutine drive local rotation. There is no world-rotation variant
    /// on Transform.
    /// </summary>
    public static Coroutine TweenLocalRotation(this Transform transform, Quaternion from, Quaternion to, float duration, Easing.Type type = Easing.Type.Linear,
                                               Easing.UpdateHandler update = null, Action onComplete = null,
                                               bool removeStartTweenSameHandler = false)
    {
        return Easing.RunOn(transform, "localRotation",
            Easing.tweenRotation_cr(transform, true, from, to, duration, type, update, onComplete), removeStartTweenSameHandler);
    }

    public static Coroutine TweenLocalEulerAngles(this Transform transform, Nullable3 from, Nullable3 to, float duration, Easing.Type type = Easing.Type.Linear,
                                                  Easing.UpdateHandler update = null, Action onComplete = null,
                                                  bool removeStartTweenSameHandler = false)
    {
        // Uses the same "localRotation" key as TweenLocalRotation. With
        // removeStartTweenSameHandler, an Euler-angle tween therefore stops a quaternion tween on
        // that transform, and the reverse.
        return Easing.RunOn(transform, "localRotation",
            Easing.tweenEulerAngles_cr(transform, true, from, to, duration, type, update, onComplete), removeStartTweenSameHandler);
    }

#endregion // Rotation


#region Scale

    public static Coroutine TweenScale(this Transform transform, Nullable3 from, Nullable3 to, float duration, Easing.Type type = Easing.Type.Linear,
                                       TimeManager.Layer layer = TimeManager.Layer.Default, bool ignoreGlobalTime = false,
                                       Easing.UpdateHandler update = null, Action onComplete = null,
                                       bool removeStartTweenSameHandler = false, bool doNotModifyZ = false)
    {
        // The time layer, ignoreGlobalTime and doNotModifyZ pass straight through to
        // tweenScale_cr. The key is "localScale" because a transform's scale is only local.
        return Easing.RunOn(transform, "localScale",
            Easing.tweenScale_cr(transform, from, to, duration, type, update, onComplete, layer, ignoreGlobalTime, doNotModifyZ),
            removeStartTweenSameHandler);
    }

#endregion // Scale
}
