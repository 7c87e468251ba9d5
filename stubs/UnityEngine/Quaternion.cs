// Stand-in for Unity's UnityEngine.Quaternion: a rotation. Built from Euler angles; Transform uses the internal
// helpers to turn positions and chain rotations through parents.
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        /// <summary>
        /// Unity's x, y, z and w are public fields; here they are internal, so game code cannot
        /// read or set them.
        /// </summary>
        internal float x, y, z, w;

        /// <summary>
        /// Unity names this Quaternion.identity and makes it public; here only stub code can use
        /// it.
        /// </summary>
        internal static readonly Quaternion Identity = new Quaternion { w = 1f };

        /// <summary>Degrees, applied about z, then x, then y, as in Unity.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const float toRadians = (float)(Math.PI / 180.0);
            return EulerRotation(x * toRadians, y * toRadians, z * toRadians);
        }

        /// <summary>The same in radians.</summary>
        public static Quaternion EulerRotation(float x, float y, float z)
        {
            Quaternion qx = new Quaternion { x = (float)Math.Sin(x / 2), w = (float)Math.Cos(x / 2) };
            Quaternion qy = new Quaternion { y = (float)Math.Sin(y / 2), w = (float)Math.Cos(y / 2) };
            Quaternion qz = new Quaternion { z = (float)Math.Sin(z / 2), w = (float)Math.Cos(z / 2) };
            return Multiply(Multiply(qy, qx), qz);
        }

        /// <summary>Turns +z toward forward, keeping +y as near up as it can.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            float length = (float)Math.Sqrt(forward.sqrMagnitude);
            if (length == 0f)
            {
                return Identity;
            }
            Vector3 f = forward * (1f / length);
            Vector3 r = new Vector3(f.z, 0f, -f.x);
            float rLength = (float)Math.Sqrt(r.sqrMagnitude);
            r = rLength == 0f ? new Vector3(1f, 0f, 0f) : r * (1f / rLength);
            Vector3 u = new Vector3(f.y * r.z - f.z * r.y, f.z * r.x - f.x * r.z, f.x * r.y - f.y * r.x);
            float trace = r.x + u.y + f.z;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion { w = 0.25f * s, x = (u.z - f.y) / s, y = (f.x - r.z) / s, z = (r.y - u.x) / s };
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion { w = (u.z - f.y) / s, x = 0.25f * s, y = (u.x + r.y) / s, z = (f.x + r.z) / s };
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion { w = (f.x - r.z) / s, x = (u.x + r.y) / s, y = 0.25f * s, z = (f.y + u.z) / s };
            }
            float t = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion { w = (r.y - u.x) / t, x = (f.x + r.z) / t, y = (f.y + u.z) / t, z = 0.25f * t };
        }

        /// <summary>
        /// The Hamilton product, which Unity offers as the * operator between two quaternions.
        /// </summary>
        internal static Quaternion Multiply(Quaternion a, Quaternion b)
        {
            return new Quaternion
            {
                x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                y = a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                z = a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z
            };
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion { x = -q.x, y = -q.y, z = -q.z, w = q.w };
        }

        /// <summary>
        /// Unity writes this as q * v.
        /// </summary>
        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            Quaternion r = Multiply(Multiply(q, new Quaternion { x = v.x, y = v.y, z = v.z }), Inverse(q));
            return new Vector3(r.x, r.y, r.z);
        }
    }
}
