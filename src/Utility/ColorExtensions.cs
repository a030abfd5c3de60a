using UnityEngine;

/// <summary>
/// Class containing static helper methods for colors
/// </summary>
public static class ColorExtensions
{
    /// <summary>
    /// Returns the same color with the given alpha
    /// </summary>
    public static Color ToAlpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// Returns the same color, fully opaque
    /// </summary>
    public static Color ToOpaque(this Color color)
    {
        return color.ToAlpha(1f);
    }

    /// <summary>
    /// Returns the same color, fully transparent
    /// </summary>
    public static Color ToTransparent(this Color color)
    {
        return color.ToAlpha(0f);
    }

    /// <summary>
    /// Returns the color as hexadecimal RRGGBBAA, as rich text's color tag reads it
    /// </summary>
    public static string ToHex(this Color color)
    {
        return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
    }

    private static int ToByte(float channel)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(channel) * 255f);
    }
}
