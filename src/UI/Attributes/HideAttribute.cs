/*
 * Property attribute that only stores the property name it is given.
 */
using UnityEngine;


public class HideAttribute : PropertyAttribute
{
    public string propertyName;

    public HideAttribute(string propertyName)
    {
        this.propertyName = propertyName;
    }
}
