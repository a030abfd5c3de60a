using UnityEngine;

/// <summary>
/// Values shared by the game's screens
/// </summary>
public static class GameConstants
{
    /// <summary>
    /// The color of text that acts as a link or asks to be tapped again
    /// </summary>
    public static readonly Color LINK_COLOR = new Color32(30, 144, 255, 255);
}
