using UnityEngine;

/// <summary>
/// Class containing static helper methods for arrays
/// </summary>
public static class ArrayExtensions
{
    /// <summary>
    /// Returns a slice of the array, starting at the specified index, and going to the end of the array
    /// </summary>
    /// <param name="start">The index to start the slice at, inclusive (0, 1, 2, 3, 4...)</param>
    public static T[] Slice<T>(this T[] source, int start)
    {
        // Passing source.Length as the end makes the slice run to the last element.
        return source.Slice(start, source.Length);
    }

    /// <summary>
    /// Returns a slice of the array, starting and ending at specified indices
    /// </summary>
    /// <param name="start">The index to start the slice at, inclusive (0, 1, 2, 3, 4...)</param>
    /// <param name="end">The index to end the slice at, exclusive (0, 1, 2, 3, 4...)</param>
    public static T[] Slice<T>(this T[] source, int start, int end)
    {
        // Handles negative ends.
        if (end < 0)
        {
            // A negative end counts back from the end of the array: with length 5, end -2 becomes
            // 3.
            end = source.Length + end;
        }

        // start must not be greater than the adjusted end, because a negative len makes the array
        // allocation throw.
        var len = end - start;

        // Return new array.
        var res = new T[len];
        for (var i = 0; i < len; ++i)
        {
            // Elements are copied into a new array, so the slice shares no storage with source.
            res[i] = source[i + start];
        }

        return res;
    }
}
