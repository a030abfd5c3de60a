/*
 * Holds a start and end value and evaluates them at t, either with an easing type or, when
 * useCurve is set, by lerping by an AnimationCurve's value at t.
 */
using System;
using UnityEngine;

[Serializable]
public class RangedFloat
{
    public float start;
    public float end = 1;
    public Easing.Type ease;
    public bool useCurve;
    public AnimationCurve curve;

    public RangedFloat() {}

    public RangedFloat(float start, float end, Easing.Type ease = Easing.Type.Linear)
    {
        this.start = start;
        this.end = end;
        this.ease = ease;
    }

    public RangedFloat(float start, float end, AnimationCurve curve)
    {
        this.start = start;
        this.end = end;
        this.useCurve = true;
        this.curve = curve;
    }

    public float Evaluate(float t)
    {
        if(useCurve)
        {
            // Mathf.Lerp clamps the curve's output to 0..1, so the result cannot overshoot start
            // or end.
            return Mathf.Lerp(start, end, curve.Evaluate(t));
        }
        else
        {
            return Easing.Ease(ease, start, end, t);
        }
    }
}
