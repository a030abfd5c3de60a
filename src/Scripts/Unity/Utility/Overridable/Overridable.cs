using System;

/// <summary>
/// A serialized value that has a default, which the code gives, and an optional override, which a
/// scene or data file may set. Unity does not serialize generic fields, so each kind of value has
/// its own [Serializable] subclass (OverridableFloat, OverridableColor, ...).
/// </summary>
[Serializable]
public abstract class Overridable<T>
{
#region Fields

    public T    defaultValue;
    public bool isOverridden;
    public T    overrideValue;

#endregion // Fields

#region Properties

    /// <summary>
    /// The override when it is set, otherwise the default
    /// </summary>
    public T Value
    {
        get { return isOverridden ? overrideValue : defaultValue; }
    }

#endregion // Properties

#region Constructors

    protected Overridable()
    {
    }

    protected Overridable(T defaultValue)
    {
        this.defaultValue = defaultValue;
    }

#endregion // Constructors
}
