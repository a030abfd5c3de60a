// Stand-in for UnityEngine's 3D colliders (Unity engine).
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }
}
