/*
 * Property attribute carrying a Color; the single-value constructor makes an opaque grey with r, g
 * and b all set to w.
 */
using UnityEngine;


public class ColorAttribute : PropertyAttribute
{
    public Color color;

    public ColorAttribute(float w)
    {
        this.color = new Color(w, w, w, 1f);
    }

    public ColorAttribute(float r, float g, float b)
    {
        this.color = new Color(r, g, b, 1f);
    }

    public ColorAttribute(float r, float g, float b, float a)
    {
        this.color = new Color(r, g, b, a);
    }
}
