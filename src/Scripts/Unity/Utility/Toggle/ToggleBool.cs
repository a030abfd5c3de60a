using System;

/// <summary>
/// A serialized bool that only counts when it is enabled (e.g. a piece overriding its puzzle's setting)
/// </summary>
[Serializable]
public struct ToggleBool
{
    public bool enabled;
    public bool value;
}
