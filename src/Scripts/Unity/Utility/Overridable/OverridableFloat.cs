/*
 * Float subclass of Overridable. Its implicit conversion lets a field start from a plain float as
 * default, not overridden.
 */
using System;

[Serializable]
public class OverridableFloat : Overridable<float>
{
    public OverridableFloat()
    {
    }

    public OverridableFloat(float defaultValue) : base(defaultValue)
    {
    }

    public static implicit operator OverridableFloat(float defaultValue)
    {
        return new OverridableFloat(defaultValue);
    }
}
