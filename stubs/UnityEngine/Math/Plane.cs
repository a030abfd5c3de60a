// Stand-in for UnityEngine.Plane (Unity engine): infinite plane (normal and distance) with ray casting.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has GetSide, ClosestPointOnPlane, Flip and a three-point constructor; this stub
    /// has none of them.
    /// </summary>
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Vector3 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        // Signed distance: positive on the side the normal points to.
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(m_Normal, point) + m_Distance;

        // True when the ray hits the plane in front of its origin; enter is the distance along the ray
        // (negative when the plane is behind, 0 when the ray is parallel).
        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(normal:{0}, distance:{1:F2})", m_Normal, m_Distance);
        }
    }
}
