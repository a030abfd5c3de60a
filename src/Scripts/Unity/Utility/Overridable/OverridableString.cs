/*
 * String subclass of Overridable. Its implicit conversion lets a field start from a plain string
 * as default, not overridden.
 */
using System;

[Serializable]
public class OverridableString : Overridable<string>
{
    public OverridableString()
    {
    }

    public OverridableString(string defaultValue) : base(defaultValue)
    {
    }

    public static implicit operator OverridableString(string defaultValue)
    {
        return new OverridableString(defaultValue);
    }
}
