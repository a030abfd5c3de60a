using UnityEngine;

/// <summary>
/// Class containing static helpers that make rects
/// </summary>
public static class RectUtils
{
    /// <summary>
    /// Returns the rect of the given size centred on the point
    /// </summary>
    public static Rect NewFromCenter(float x, float y, float width, float height)
    {
        return new Rect(x - width * 0.5f, y - height * 0.5f, width, height);
    }
}
