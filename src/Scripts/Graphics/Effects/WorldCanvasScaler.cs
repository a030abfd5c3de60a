/*
 * Empty component whose only effect is requiring a Canvas on its object.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class WorldCanvasScaler : AbstractMonoBehaviour
{

}
