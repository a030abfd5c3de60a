// Stand-in for UnityEngine's 2D physics queries (Unity engine): box and circle colliders placed by
// their transform (offset, scale, rotation) in their z plane, with world bounds, point and area
// overlap; Rigidbody2D's attached colliders; Physics2D.OverlapArea.
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    // No physics simulation runs: nothing is ever in contact, so a Collision2D is never made.
    public class Collision2D
    {
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public abstract Bounds bounds { get; }

        /// <summary>True when the world point lies in the shape.</summary>
        public abstract bool OverlapPoint(Vector2 point);

        internal abstract bool OverlapsArea(Vector2 min, Vector2 max);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // The box's corners in the world, counter-clockwise from the lower left.
        private Vector2[] Corners
        {
            get
            {
                var h = size * 0.5f;
                return new[]
                {
                    (Vector2)transform.TransformPoint(offset + new Vector2(-h.x, -h.y)),
                    (Vector2)transform.TransformPoint(offset + new Vector2(h.x, -h.y)),
                    (Vector2)transform.TransformPoint(offset + new Vector2(h.x, h.y)),
                    (Vector2)transform.TransformPoint(offset + new Vector2(-h.x, h.y))
                };
            }
        }

        public override Bounds bounds
        {
            get
            {
                var corners = Corners;
                var result = new Bounds(new Vector3(corners[0].x, corners[0].y, transform.position.z), Vector3.zero);
                foreach (var c in corners) result.Encapsulate(new Vector3(c.x, c.y, transform.position.z));
                return result;
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            var local = (Vector2)transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z)) - offset;
            return Mathf.Abs(local.x) <= Mathf.Abs(size.x) * 0.5f && Mathf.Abs(local.y) <= Mathf.Abs(size.y) * 0.5f;
        }

        // Separating axes: the area's two and the box's two edge normals.
        internal override bool OverlapsArea(Vector2 min, Vector2 max)
        {
            var box = Corners;
            var area = new[] { min, new Vector2(max.x, min.y), max, new Vector2(min.x, max.y) };
            var axes = new[] { Vector2.right, Vector2.up, Normal(box[1] - box[0]), Normal(box[3] - box[0]) };
            return axes.All(axis => !Separated(box, area, axis));
        }

        private static Vector2 Normal(Vector2 edge)
        {
            return new Vector2(-edge.y, edge.x);
        }

        private static bool Separated(Vector2[] a, Vector2[] b, Vector2 axis)
        {
            float aMin = a.Min(p => Vector2.Dot(p, axis)), aMax = a.Max(p => Vector2.Dot(p, axis));
            float bMin = b.Min(p => Vector2.Dot(p, axis)), bMax = b.Max(p => Vector2.Dot(p, axis));
            return aMax < bMin || bMax < aMin;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        private Vector2 WorldCenter
        {
            get { return transform.TransformPoint(offset); }
        }

        // The circle scales with the larger of the transform's x and y scale, as in Unity.
        private float WorldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public override Bounds bounds
        {
            get
            {
                var c = WorldCenter;
                float d = WorldRadius * 2f;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(d, d, 0f));
            }
        }

        public override bool OverlapPoint(Vector2 point)
        {
            return (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;
        }

        internal override bool OverlapsArea(Vector2 min, Vector2 max)
        {
            var c = WorldCenter;
            var nearest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return (nearest - c).sqrMagnitude <= WorldRadius * WorldRadius;
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Only stored; no body here ever moves or collides, whereas Unity simulates Dynamic and
        /// Kinematic bodies by their type.
        /// </summary>
        public RigidbodyType2D bodyType;

        // The active, enabled colliders on this object and its children that no nearer body claims.
        private Collider2D[] AttachedColliders
        {
            get { return GetComponentsInChildren<Collider2D>().Where(c => c.enabled && c.GetComponentInParent<Rigidbody2D>() == this).ToArray(); }
        }

        public int attachedColliderCount
        {
            get { return AttachedColliders.Length; }
        }

        public int GetAttachedColliders(Collider2D[] results)
        {
            var attached = AttachedColliders;
            int count = Mathf.Min(attached.Length, results.Length);
            for (int i = 0; i < count; i++) results[i] = attached[i];
            return count;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The active, enabled collider (lowest z first) overlapping the box between the two corners.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            var min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            var max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            return Object.FindObjectsOfType<Collider2D>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapsArea(min, max))
                .OrderBy(c => c.transform.position.z)
                .FirstOrDefault();
        }
    }
}
