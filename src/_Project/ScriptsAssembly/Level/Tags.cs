/// <summary>
/// The tags the game gives objects (the name of each value is the tag)
/// </summary>
public enum Tags
{
    MainCamera
}
