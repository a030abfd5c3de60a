using System;
using UnityEngine;

/// <summary>
/// A serialized Vector2 that only counts when it is enabled (e.g. a panel's clock time: hour, minute)
/// </summary>
[Serializable]
public struct ToggleVector2
{
    public bool enabled;
    public Vector2 value;
}
