using System;
using UnityEngine;

/// <summary>
/// A range of floats from min to max
/// </summary>
[Serializable]
public struct MinMax
{
    public float min;
    public float max;

    public MinMax(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    /// <summary>
    /// Whether the value lies in the range, ends included
    /// </summary>
    public bool Contains(float value)
    {
        return value >= min && value <= max;
    }

    /// <summary>
    /// Whether the range holds any part of the other range (the two overlap)
    /// </summary>
    public bool Contains(MinMax other)
    {
        return other.max >= min && other.min <= max;
    }

    /// <summary>
    /// Where the value lies from min (0) to max (1); not clamped
    /// </summary>
    public float GetPercentage(float value)
    {
        return MathUtils.GetPercentage(min, max, value);
    }

    /// <summary>
    /// A random value in the range, ends included
    /// </summary>
    public float GetRandomFloat()
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// How far the other range must move to stop overlapping this one: forwards (positive) when its
    /// centre is at or past this range's centre, backwards (negative) otherwise; 0 when they do not overlap
    /// </summary>
    public float Push(MinMax other)
    {
        if (!Contains(other))
        {
            return 0f;
        }
        return other.min + other.max >= min + max ? max - other.min : min - other.max;
    }
}
