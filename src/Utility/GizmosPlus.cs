using UnityEngine;

/// <summary>
/// Class containing gizmo drawing helpers made of Gizmos.DrawLine segments, in the current Gizmos color
/// </summary>
public static class GizmosPlus
{
    /// <summary>
    /// Draws a line of dashes, each dashLength long with a gap as long between them
    /// </summary>
    public static void DrawLineDashed(Vector3 from, Vector3 to, float dashLength = 0.1f)
    {
        DrawSegments(from, to, dashLength, dashLength * 2f);
    }

    /// <summary>
    /// Draws dashed lines through the points, in order
    /// </summary>
    public static void DrawLineDashed(Vector3[] points, float dashLength = 0.1f)
    {
        for (int i = 1; i < points.Length; i++)
        {
            DrawLineDashed(points[i - 1], points[i], dashLength);
        }
    }

    /// <summary>
    /// Draws a line of dots, each dotLength long, one every spacing
    /// </summary>
    public static void DrawLineDotted(Vector3 from, Vector3 to, float dotLength, float spacing)
    {
        DrawSegments(from, to, dotLength, spacing);
    }

    // Draws segments of the given length from `from` towards `to`, starting one every `period`.
    private static void DrawSegments(Vector3 from, Vector3 to, float length, float period)
    {
        float distance = Vector3.Distance(from, to);
        if (distance == 0f || length <= 0f || period <= 0f)
        {
            return;
        }
        Vector3 direction = (to - from) / distance;
        for (float start = 0f; start < distance; start += period)
        {
            Gizmos.DrawLine(from + direction * start, from + direction * Mathf.Min(start + length, distance));
        }
    }
}
