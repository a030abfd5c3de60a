/*
 * Component whose only content is a public Area2D field, set per scene.
 */
using UnityEngine;


public class SceneArea2D : AbstractMonoBehaviour
{
    public Area2D area;
}
