/// <summary>
/// The three axes of a transform or of space
/// </summary>
public enum Axis
{
    X,
    Y,
    Z
}
