using System.Globalization;
using UnityEngine;

/// <summary>
/// Class containing static helper methods for strings, mostly rich text markup
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Wraps the text in a rich text color tag
    /// </summary>
    public static string Colored(this string text, Color color)
    {
        return "<color=#" + color.ToHex() + ">" + text + "</color>";
    }

    /// <summary>
    /// Wraps the text in a rich text bold tag
    /// </summary>
    public static string Bold(this string text)
    {
        return "<b>" + text + "</b>";
    }

    /// <summary>
    /// Wraps the text in a rich text italic tag
    /// </summary>
    public static string Italics(this string text)
    {
        return "<i>" + text + "</i>";
    }

    /// <summary>
    /// Capitalises the first letter of each word (words all in capitals are left as they are)
    /// </summary>
    public static string ToTitleCase(this string text)
    {
        return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text);
    }
}
