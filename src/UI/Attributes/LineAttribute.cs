/*
 * Property attribute that only stores the integer height it is given.
 */
using UnityEngine;


public class LineAttribute : PropertyAttribute
{
    public int height;

    public LineAttribute(int height)
    {
        this.height = height;
    }
}
