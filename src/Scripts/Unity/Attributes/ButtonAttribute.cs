/*
 * Method attribute carrying a group and a name, each stored as an empty string when omitted or
 * passed as null.
 */
using System;


[AttributeUsage(AttributeTargets.Method)]
public class ButtonAttribute : Attribute
{
    /// <summary>
    /// Never null after construction, so readers can compare against empty without null checks.
    /// </summary>
    public readonly string Group;
    public readonly string Name;

    public ButtonAttribute()
    {
        Group = string.Empty;
        Name = string.Empty;
    }

    public ButtonAttribute(string group)
    {
        if (group == null)
        {
            group = string.Empty;
        }

        Group = group;
        Name = string.Empty;
    }

    public ButtonAttribute(string group, string name)
    {
        if (group == null)
        {
            group = string.Empty;
        }

        Group = group;

        if (name == null)
        {
            name = string.Empty;
        }

        Name = name;
    }
}
