using System;

/// <summary>
/// Class containing static helpers for enums
/// </summary>
public static class EnumUtils
{
    /// <summary>
    /// Returns every value of the enum, in the order of their numbers
    /// </summary>
    public static T[] GetValues<T>() where T : struct, Enum
    {
        return (T[])Enum.GetValues(typeof(T));
    }
}
