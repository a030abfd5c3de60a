/*
 * Holds a text colour and a background colour; the background defaults to white at alpha 0.
 */
using UnityEngine;


public class HierarchyStyle : AbstractMonoBehaviour
{
#region Fields

    [Header("Colors")]
    public Color textColor = Color.white;
    public Color backgroundColor = new Color(1f, 1f, 1f, 0f);

#endregion // Fields
}
