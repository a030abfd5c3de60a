using System;
using UnityEngine;

/// <summary>
/// A serialized Color that only counts when it is enabled (e.g. a panel's own background colour)
/// </summary>
[Serializable]
public struct ToggleColor
{
    public bool enabled;
    public Color value;

    public ToggleColor(bool enabled, Color value)
    {
        this.enabled = enabled;
        this.value = value;
    }
}
