namespace Levels.Minigames.Grid
{
    /// <summary>
    /// The sprite sorting layers of the game (the name of each value is the layer's name), back to front
    /// </summary>
    public enum SpriteLayer
    {
        /// <summary>
        /// Keep the order: values rise from back to front.
        /// </summary>
        Background,
        Default,
        Foreground
    }
}
