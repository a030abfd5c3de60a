/*
 * Colour subclass of Overridable. Its implicit conversion lets a field start from a plain Color as
 * default, not overridden.
 */
using System;
using UnityEngine;

[Serializable]
public class OverridableColor : Overridable<Color>
{
    public OverridableColor()
    {
    }

    public OverridableColor(Color defaultValue) : base(defaultValue)
    {
    }

    public static implicit operator OverridableColor(Color defaultValue)
    {
        return new OverridableColor(defaultValue);
    }
}
