using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class containing static helper methods for components
/// </summary>
public static class ComponentExtensions
{
    /// <summary>
    /// Returns the average position of the specified collection of components
    /// </summary>
    /// <param name="list">Collection of components to get the position of</param>
    public static Vector3 GetAveragePosition<T>(this IList<T> list) where T : Component
    {
        Vector3 averagePosition = Vector3.zero;
        int count = 0;

        foreach (Component c in list)
        {
            // Unity's overloaded null check also skips destroyed components, and they do not count
            // toward the divisor.
            if (c == null)
            {
                continue;
            }

            averagePosition += c.transform.position;
            ++count;
        }

        // An empty or all-null list returns Vector3.zero instead of dividing by zero.
        if (count > 0)
        {
            // Example: positions (0,0,0) and (2,4,0) average to (1,2,0).
            averagePosition /= count;
        }

        return averagePosition;
    }
}
