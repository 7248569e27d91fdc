// Stand-in for Unity's engine: Bounds (3D axis-aligned bounding box).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Bounds : IEquatable<Bounds>, IFormattable
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return center - extents; }
            set { SetMinMax(value, max); }
        }

        public Vector3 max
        {
            get { return center + extents; }
            set { SetMinMax(min, value); }
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.center - bounds.extents);
            Encapsulate(bounds.center + bounds.extents);
        }

        public void Expand(float amount)
        {
            amount *= 0.5f;
            extents += new Vector3(amount, amount, amount);
        }

        public void Expand(Vector3 amount)
        {
            extents += amount * 0.5f;
        }

        public bool Intersects(Bounds bounds)
        {
            return min.x <= bounds.max.x && max.x >= bounds.min.x
                && min.y <= bounds.max.y && max.y >= bounds.min.y
                && min.z <= bounds.max.z && max.z >= bounds.min.z;
        }

        // Points on the surface count as inside.
        public bool Contains(Vector3 point)
        {
            for (int i = 0; i < 3; i++)
            {
                if (point[i] < m_Center[i] - m_Extents[i])
                {
                    return false;
                }
                if (point[i] > m_Center[i] + m_Extents[i])
                {
                    return false;
                }
            }
            return true;
        }

        public float SqrDistance(Vector3 point)
        {
            float sqrDistance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float lo = m_Center[i] - m_Extents[i];
                float hi = m_Center[i] + m_Extents[i];
                float d = 0f;
                if (point[i] < lo)
                {
                    d = lo - point[i];
                }
                else if (point[i] > hi)
                {
                    d = point[i] - hi;
                }
                sqrDistance += d * d;
            }
            return sqrDistance;
        }

        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 result = point;
            for (int i = 0; i < 3; i++)
            {
                float lo = m_Center[i] - m_Extents[i];
                float hi = m_Center[i] + m_Extents[i];
                if (result[i] < lo)
                {
                    result[i] = lo;
                }
                else if (result[i] > hi)
                {
                    result[i] = hi;
                }
            }
            return result;
        }

        public bool IntersectRay(Ray ray)
        {
            float distance;
            return IntersectRay(ray, out distance);
        }

        // Slab test. When the ray starts inside the box the distance is negative (entry point behind the origin), as in Unity.
        public bool IntersectRay(Ray ray, out float distance)
        {
            distance = 0f;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            Vector3 origin = ray.origin;
            Vector3 dir = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                float p = m_Center[i] - origin[i];
                float e = m_Extents[i];
                if (dir[i] == 0f)
                {
                    if (p + e < 0f || p - e > 0f)
                    {
                        return false;
                    }
                    continue;
                }
                float f = 1f / dir[i];
                float t0 = (p + e) * f;
                float t1 = (p - e) * f;
                if (t0 > t1)
                {
                    float tmp = t0;
                    t0 = t1;
                    t1 = tmp;
                }
                if (t0 > tMin)
                {
                    tMin = t0;
                }
                if (t1 < tMax)
                {
                    tMax = t1;
                }
                if (tMin > tMax || tMax < 0f)
                {
                    return false;
                }
            }
            distance = tMin;
            return true;
        }

        public static bool operator ==(Bounds lhs, Bounds rhs)
        {
            return lhs.center == rhs.center && lhs.extents == rhs.extents;
        }

        public static bool operator !=(Bounds lhs, Bounds rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is Bounds && Equals((Bounds)other);
        }

        public bool Equals(Bounds other)
        {
            return center.Equals(other.center) && extents.Equals(other.extents);
        }

        public override int GetHashCode()
        {
            return center.GetHashCode() ^ (extents.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return ToString(null, null);
        }

        public string ToString(string format)
        {
            return ToString(format, null);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "F2";
            }
            if (formatProvider == null)
            {
                formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            }
            return string.Format("Center: {0}, Extents: {1}",
                m_Center.ToString(format, formatProvider),
                m_Extents.ToString(format, formatProvider));
        }
    }
}
