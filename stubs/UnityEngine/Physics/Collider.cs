// Stand-in for UnityEngine's 3D colliders (Unity engine): box, sphere and mesh shapes placed by their
// transform, with world bounds and ray casts; RaycastHit holds what a hit gives.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    // No physics simulation runs: nothing is ever in contact, so a Collision is never made.
    public class Collision
    {
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;

        // The shape as a box in local space (a sphere overrides the ray cast).
        internal abstract Bounds LocalBox { get; }

        public virtual Bounds bounds
        {
            get
            {
                var box = LocalBox;
                var result = new Bounds(transform.TransformPoint(box.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var e = box.extents;
                    var corner = box.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                    result.Encapsulate(transform.TransformPoint(corner));
                }
                return result;
            }
        }

        /// <summary>Casts the ray at this collider alone: the nearest hit within maxDistance.</summary>
        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            // In local space the box is axis-aligned: intersect the ray with its three slabs.
            var origin = transform.InverseTransformPoint(ray.origin);
            var direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            var box = LocalBox;
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            int enterAxis = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float lo = box.min[axis], hi = box.max[axis];
                if (Mathf.Approximately(direction[axis], 0f))
                {
                    if (origin[axis] < lo || origin[axis] > hi) return false;
                    continue;
                }
                float t1 = (lo - origin[axis]) / direction[axis], t2 = (hi - origin[axis]) / direction[axis];
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                {
                    enter = t1;
                    enterAxis = axis;
                }
                exit = Mathf.Min(exit, t2);
            }
            if (enter > exit || exit < 0f) return false;
            var local = origin + direction * Mathf.Max(enter, 0f);
            var point = transform.TransformPoint(local);
            float distance = Vector3.Distance(ray.origin, point);
            if (distance > maxDistance) return false;
            var localNormal = Vector3.zero;
            localNormal[enterAxis] = direction[enterAxis] > 0f ? -1f : 1f;
            hitInfo = new RaycastHit { collider = this, point = point, distance = distance, normal = (transform.rotation * localNormal).normalized };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBox
        {
            get { return new Bounds(center, Vector3.one * radius * 2f); }
        }

        // The sphere scales with the largest axis of the transform's scale, as in Unity.
        private float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f); }
        }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            var c = transform.TransformPoint(center);
            float r = WorldRadius;
            var toCenter = ray.origin - c;
            float b = Vector3.Dot(toCenter, ray.direction);
            float disc = b * b - (toCenter.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float distance = -b - Mathf.Sqrt(disc);
            if (distance < 0f) distance = -b + Mathf.Sqrt(disc);
            if (distance < 0f || distance > maxDistance) return false;
            var point = ray.GetPoint(distance);
            hitInfo = new RaycastHit { collider = this, point = point, distance = distance, normal = (point - c).normalized };
            return true;
        }
    }

    // A mesh collider takes its mesh's bounding box (with no mesh, the unit box the primitive meshes fill).
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBox
        {
            get { return sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one); }
        }
    }
}
