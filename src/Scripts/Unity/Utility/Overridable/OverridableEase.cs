/*
 * Ease subclass of Overridable. Its implicit conversion lets a field start from a plain
 * Easing.Type as default, not overridden.
 */
using System;

[Serializable]
public class OverridableEase : Overridable<Easing.Type>
{
    public OverridableEase()
    {
    }

    public OverridableEase(Easing.Type defaultValue) : base(defaultValue)
    {
    }

    public static implicit operator OverridableEase(Easing.Type defaultValue)
    {
        return new OverridableEase(defaultValue);
    }
}
