using UnityEngine;

/// <summary>
/// Class containing static helper methods for rects (y grows upwards: the top is yMax)
/// </summary>
public static class RectExtensions
{
    /// <summary>
    /// Returns the rect with its minimum corner moved to the point (the maximum corner stays)
    /// </summary>
    public static Rect SetMin(this Rect rect, Vector2 min)
    {
        rect.min = min;
        return rect;
    }

    /// <summary>
    /// Returns the rect with its maximum corner moved to the point (the minimum corner stays)
    /// </summary>
    public static Rect SetMax(this Rect rect, Vector2 max)
    {
        rect.max = max;
        return rect;
    }

    /// <summary>
    /// Returns the rect grown by the amount on every side (shrunk when the amount is negative)
    /// </summary>
    public static Rect GetExpandedRect(this Rect rect, float amount)
    {
        return new Rect(rect.x - amount, rect.y - amount, rect.width + amount * 2f, rect.height + amount * 2f);
    }

    public static Vector2 GetTopLeft(this Rect rect)
    {
        return new Vector2(rect.xMin, rect.yMax);
    }

    public static Vector2 GetTopRight(this Rect rect)
    {
        return new Vector2(rect.xMax, rect.yMax);
    }

    public static Vector2 GetBottomRight(this Rect rect)
    {
        return new Vector2(rect.xMax, rect.yMin);
    }

    public static Vector2 GetBottomLeft(this Rect rect)
    {
        return new Vector2(rect.xMin, rect.yMin);
    }
}
