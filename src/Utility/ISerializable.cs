/// <summary>
/// An object that prepares itself before Json writes it and settles itself after Json reads it
/// </summary>
public interface ISerializable
{
    /// <summary>
    /// Called just before the object is serialized
    /// </summary>
    void OnSerialize();

    /// <summary>
    /// Called just after the object is deserialized or overwritten
    /// </summary>
    void OnDeserialize();
}
