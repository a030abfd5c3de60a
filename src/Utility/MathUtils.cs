using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Class containing static math helpers: ranges, grids, paths and numbers
/// </summary>
public static class MathUtils
{
    #region Ranges

    /// <summary>
    /// Moves a 0..1 value a frame's worth towards 1 (when increase is true) or 0, taking the given time in seconds for the whole way
    /// </summary>
    public static float FrameLerp(float value, float time, bool increase = false)
    {
        float target = increase ? 1f : 0f;
        if (time <= 0f)
        {
            return target;
        }
        float step = Time.deltaTime / time;
        return value < target ? Mathf.Min(value + step, target) : Mathf.Max(value - step, target);
    }

    /// <summary>
    /// Where the value lies from min (0) to max (1); not clamped, so it goes past 0 and 1 outside the range
    /// </summary>
    public static float GetPercentage(float min, float max, float value)
    {
        if (min == max)
        {
            return 0f;
        }
        return (value - min) / (max - min);
    }

    #endregion

    #region Grids

    /// <summary>
    /// Returns the column (x) and row (y) of an index in a grid filled row by row
    /// </summary>
    public static Int2 IndexTo2D(int index, int width)
    {
        return new Int2(index % width, index / width);
    }

    /// <summary>
    /// Returns the index of a column (x) and row (y) in a grid filled row by row
    /// </summary>
    public static int IndexFrom2D(int x, int y, int width)
    {
        return y * width + x;
    }

    #endregion

    #region Paths

    /// <summary>
    /// Returns the length of the path through the points, in order
    /// </summary>
    public static float GetPathDistance(IList<Vector3> path)
    {
        float distance = 0f;
        for (int i = 1; i < path.Count; i++)
        {
            distance += Vector3.Distance(path[i - 1], path[i]);
        }
        return distance;
    }

    /// <summary>
    /// Returns the point at the fraction t (0..1) of the path's length
    /// </summary>
    public static Vector3 GetPointAlongPath(IList<Vector3> path, float t)
    {
        if (t <= 0f)
        {
            return path[0];
        }
        if (t >= 1f)
        {
            return path[path.Count - 1];
        }

        float target = GetPathDistance(path) * t;
        float travelled = 0f;
        for (int i = 1; i < path.Count; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (travelled + segment > target)
            {
                return Vector3.Lerp(path[i - 1], path[i], (target - travelled) / segment);
            }
            travelled += segment;
        }
        return path[path.Count - 1];
    }

    /// <summary>
    /// Returns a smooth path through the points (a Catmull-Rom spline), with about `smoothness` points per segment
    /// </summary>
    public static Vector3[] SmoothPath(Vector3[] path, float smoothness)
    {
        int steps = Mathf.Max(1, Mathf.RoundToInt(smoothness));
        if (path.Length < 2 || steps == 1)
        {
            return (Vector3[])path.Clone();
        }

        var smooth = new List<Vector3>((path.Length - 1) * steps + 1);
        for (int i = 0; i < path.Length - 1; i++)
        {
            Vector3 p0 = path[Mathf.Max(i - 1, 0)];
            Vector3 p1 = path[i];
            Vector3 p2 = path[i + 1];
            Vector3 p3 = path[Mathf.Min(i + 2, path.Length - 1)];
            for (int step = 0; step < steps; step++)
            {
                smooth.Add(CatmullRom(p0, p1, p2, p3, (float)step / steps));
            }
        }
        smooth.Add(path[path.Length - 1]);
        return smooth.ToArray();
    }

    // The point at t (0..1) of the curve from p1 to p2, shaped by the points before (p0) and after (p3).
    private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
    }

    #endregion

    #region Numbers

    private static readonly int[] ROMAN_VALUES = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] ROMAN_NUMERALS = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    /// <summary>
    /// Writes a positive number in Roman numerals (an empty string for zero and below)
    /// </summary>
    public static string ToRoman(int number)
    {
        var roman = new StringBuilder();
        for (int i = 0; i < ROMAN_VALUES.Length; i++)
        {
            while (number >= ROMAN_VALUES[i])
            {
                roman.Append(ROMAN_NUMERALS[i]);
                number -= ROMAN_VALUES[i];
            }
        }
        return roman.ToString();
    }

    /// <summary>
    /// The screen's pixels per centimetre
    /// </summary>
    public static float DotsPerCentimeter
    {
        get { return Screen.dpi / 2.54f; }
    }

    #endregion
}
