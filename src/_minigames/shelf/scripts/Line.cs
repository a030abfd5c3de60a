using UnityEngine;

namespace Levels.Minigames.Shelf
{
    /// <summary>
    /// Static helpers for line segments
    /// </summary>
    public static class Line
    {
        /// <summary>
        /// Returns the point of the segment from start to end that is nearest to the given point
        /// </summary>
        public static Vector3 NearestPoint(Vector3 start, Vector3 end, Vector3 point)
        {
            Vector3 line = end - start;
            float lengthSquared = line.sqrMagnitude;
            if (lengthSquared == 0f)
            {
                return start;
            }
            float t = Mathf.Clamp01(Vector3.Dot(point - start, line) / lengthSquared);
            return start + line * t;
        }
    }
}
