// Stand-in for UnityEngine.Quaternion (Unity engine): rotation value type with Unity's Euler convention (Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 1e-6f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Degrees; rotates around Z first, then X, then Y (q = qY * qX * qZ).
        public static Quaternion Euler(float x, float y, float z)
        {
            return AxisRotation(0f, 1f, 0f, y) * AxisRotation(1f, 0f, 0f, x) * AxisRotation(0f, 0f, 1f, z);
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        private static Quaternion AxisRotation(float ax, float ay, float az, float degrees)
        {
            float half = degrees * (Mathf.PI / 180f) * 0.5f;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        // Degrees in [0, 360), inverse of Euler (matrix R = Ry * Rx * Rz).
        public Vector3 eulerAngles
        {
            get
            {
                float m01 = 2f * (x * y - w * z);
                float m02 = 2f * (x * z + w * y);
                float m00 = 1f - 2f * (y * y + z * z);
                float m10 = 2f * (x * y + w * z);
                float m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - w * x);
                float m22 = 1f - 2f * (x * x + y * y);
                float cosX = (float)Math.Sqrt(m10 * m10 + m11 * m11);
                double ex = Math.Atan2(-m12, cosX);
                double ey;
                double ez;
                if (cosX > 5e-4f)
                {
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock: only Y +/- Z is defined, so Z is taken as 0.
                    ey = m12 < 0f ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
                    ez = 0.0;
                }
                return new Vector3(MakePositive(ex), MakePositive(ey), MakePositive(ez));
            }
        }

        private static float MakePositive(double radians)
        {
            float degrees = (float)(radians * (180.0 / Math.PI));
            if (degrees < -0.0001f)
            {
                degrees += 360f;
            }
            else if (degrees > 359.9999f)
            {
                degrees -= 360f;
            }
            return degrees;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float sqr = Dot(q, q);
            return new Quaternion(-q.x / sqr, -q.y / sqr, -q.z / sqr, q.w / sqr);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        // Rotation taking +Z to forward and +Y as close to upwards as possible; identity for a zero forward.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero)
            {
                // upwards is parallel to forward: take world right (or forward) made perpendicular to f.
                Vector3 axis = Math.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward;
                r = (axis - f * Vector3.Dot(axis, f)).normalized;
            }
            Vector3 u = Vector3.Cross(f, r);
            // Rotation matrix columns are r, u, f.
            float trace = r.x + u.y + f.z;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, 0.25f * t, (r.y - u.x) / t);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        // Angle in degrees between two rotations.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return dot > 1f - kEpsilon ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));

        // Normalized linear interpolation along the shorter path.
        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            }
            Quaternion r = new Quaternion(
                a.x + (b.x - a.x) * t,
                a.y + (b.y - a.y) * t,
                a.z + (b.z - a.z) * t,
                a.w + (b.w - a.w) * t);
            float mag = (float)Math.Sqrt(Dot(r, r));
            return mag < 1e-6f ? identity : new Quaternion(r.x / mag, r.y / mag, r.z / mag, r.w / mag);
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 1f - kEpsilon;
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        /// <summary>
        /// Components are compared with ==, so a quaternion with a NaN component is not Equal to
        /// itself here, unlike Unity, which compares each component with float.Equals, under which
        /// NaN equals NaN.
        /// </summary>
        public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }
}
