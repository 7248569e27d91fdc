// Stand-in for Unity's engine: Quaternion (rotation, Unity's ZXY Euler order).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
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

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public Vector3 eulerAngles
        {
            get { return MakePositive(ToEulerDegrees(this)); }
            set { this = Euler(value); }
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Mathf.Deg2Rad * 0.5;
            double hy = y * Mathf.Deg2Rad * 0.5;
            double hz = z * Mathf.Deg2Rad * 0.5;
            double cx = Math.Cos(hx), sx = Math.Sin(hx);
            double cy = Math.Cos(hy), sy = Math.Sin(hy);
            double cz = Math.Cos(hz), sz = Math.Sin(hz);
            // q = qY * qX * qZ: rotate about Z first, then X, then Y.
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double mag = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (mag <= 0.000001)
            {
                return identity;
            }
            double half = angle * Mathf.Deg2Rad * 0.5;
            double s = Math.Sin(half) / mag;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fMag = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (fMag < Vector3.kEpsilon)
            {
                // Unity logs "Look rotation viewing vector is zero" and returns identity.
                return identity;
            }
            fx /= fMag;
            fy /= fMag;
            fz /= fMag;
            // right = up x forward
            double rx = upwards.y * fz - upwards.z * fy;
            double ry = upwards.z * fx - upwards.x * fz;
            double rz = upwards.x * fy - upwards.y * fx;
            double rMag = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rMag < Vector3.kEpsilon)
            {
                // Forward parallel to up: Unity falls back to the rotation from +Z onto forward.
                return FromToRotation(Vector3.forward, forward);
            }
            rx /= rMag;
            ry /= rMag;
            rz /= rMag;
            // up' = forward x right
            double ux = fy * rz - fz * ry;
            double uy = fz * rx - fx * rz;
            double uz = fx * ry - fy * rx;
            return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
            double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
            double aMag = Math.Sqrt(ax * ax + ay * ay + az * az);
            double bMag = Math.Sqrt(bx * bx + by * by + bz * bz);
            if (aMag < Vector3.kEpsilon || bMag < Vector3.kEpsilon)
            {
                return identity;
            }
            ax /= aMag;
            ay /= aMag;
            az /= aMag;
            bx /= bMag;
            by /= bMag;
            bz /= bMag;
            double dot = ax * bx + ay * by + az * bz;
            if (dot > 1.0 - 0.000001)
            {
                return identity;
            }
            if (dot < -1.0 + 0.000001)
            {
                // Opposite directions: half turn about an axis perpendicular to "from",
                // the up axis when possible (projected off "from"), else the x axis.
                double px = -ay * ax;
                double py = 1.0 - ay * ay;
                double pz = -ay * az;
                double pMag = Math.Sqrt(px * px + py * py + pz * pz);
                if (pMag < 0.001)
                {
                    px = 1.0 - ax * ax;
                    py = -ax * ay;
                    pz = -ax * az;
                    pMag = Math.Sqrt(px * px + py * py + pz * pz);
                }
                return new Quaternion((float)(px / pMag + 0.0), (float)(py / pMag + 0.0), (float)(pz / pMag + 0.0), 0f);
            }
            double cx = ay * bz - az * by;
            double cy = az * bx - ax * bz;
            double cz = ax * by - ay * bx;
            double qw = 1.0 + dot;
            double n = Math.Sqrt(cx * cx + cy * cy + cz * cz + qw * qw);
            return new Quaternion((float)(cx / n), (float)(cy / n), (float)(cz / n), (float)(qw / n));
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return Matrix4x4.Rotate(rotation).MultiplyVector(point);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion o && x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return MathText.Format("({0}, {1}, {2}, {3})", "F5", x, y, z, w);
        }

        private static Quaternion NormalizeDouble(double x, double y, double z, double w)
        {
            double mag = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (mag < 1e-30)
            {
                return identity;
            }
            return new Quaternion((float)(x / mag), (float)(y / mag), (float)(z / mag), (float)(w / mag));
        }

        // Rotation matrix (row-major arguments, column vectors) to a unit quaternion.
        internal static Quaternion FromMatrix(
            double m00, double m01, double m02,
            double m10, double m11, double m12,
            double m20, double m21, double m22)
        {
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double root = Math.Sqrt(trace + 1.0);
                qw = 0.5 * root;
                root = 0.5 / root;
                qx = (m21 - m12) * root;
                qy = (m02 - m20) * root;
                qz = (m10 - m01) * root;
            }
            else if (m00 >= m11 && m00 >= m22)
            {
                double root = Math.Sqrt(m00 - m11 - m22 + 1.0);
                qx = 0.5 * root;
                root = 0.5 / root;
                qw = (m21 - m12) * root;
                qy = (m10 + m01) * root;
                qz = (m20 + m02) * root;
            }
            else if (m11 >= m22)
            {
                double root = Math.Sqrt(m11 - m22 - m00 + 1.0);
                qy = 0.5 * root;
                root = 0.5 / root;
                qw = (m02 - m20) * root;
                qz = (m21 + m12) * root;
                qx = (m01 + m10) * root;
            }
            else
            {
                double root = Math.Sqrt(m22 - m00 - m11 + 1.0);
                qz = 0.5 * root;
                root = 0.5 / root;
                qw = (m10 - m01) * root;
                qx = (m02 + m20) * root;
                qy = (m12 + m21) * root;
            }
            return NormalizeDouble(qx, qy, qz, qw);
        }

        // Euler angles in degrees for Unity's order (Z, then X, then Y), not yet made positive.
        private static Vector3 ToEulerDegrees(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            double n = Math.Sqrt(x * x + y * y + z * z + w * w);
            if (n > 0.0)
            {
                x /= n;
                y /= n;
                z /= n;
                w /= n;
            }
            double m00 = 1.0 - 2.0 * (y * y + z * z);
            double m01 = 2.0 * (x * y - w * z);
            double m02 = 2.0 * (x * z + w * y);
            double m10 = 2.0 * (x * y + w * z);
            double m11 = 1.0 - 2.0 * (x * x + z * z);
            double m12 = 2.0 * (y * z - w * x);
            double m22 = 1.0 - 2.0 * (x * x + y * y);

            double ex, ey, ez;
            const double cutoff = 1.0 - 1e-6;
            ex = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
            if (m12 < cutoff && m12 > -cutoff)
            {
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else if (m12 <= -cutoff)
            {
                // Looking straight down (x = +90): only y - z is defined, z is set to 0.
                ey = Math.Atan2(m01, m00);
                ez = 0.0;
            }
            else
            {
                // Looking straight up (x = -90): only y + z is defined, z is set to 0.
                ey = Math.Atan2(-m01, m00);
                ez = 0.0;
            }
            // "+ 0.0" turns negative zeros into positive ones.
            const double toDeg = 180.0 / Math.PI;
            return new Vector3((float)(ex * toDeg + 0.0), (float)(ey * toDeg + 0.0), (float)(ez * toDeg + 0.0));
        }

        // Same wrapping as Unity: results fall in [0, 360) except within 0.0057 degrees of 0.
        private static Vector3 MakePositive(Vector3 euler)
        {
            float negativeFlip = -0.0001f * Mathf.Rad2Deg;
            float positiveFlip = 360f + negativeFlip;
            for (int i = 0; i < 3; i++)
            {
                if (euler[i] < negativeFlip)
                {
                    euler[i] += 360f;
                }
                else if (euler[i] > positiveFlip)
                {
                    euler[i] -= 360f;
                }
            }
            return euler;
        }
    }
}
