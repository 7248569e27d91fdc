// Stand-in for Unity's engine: Bounds (3D axis-aligned bounding box).
namespace UnityEngine
{
    public struct Bounds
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

        public void Expand(float amount)
        {
            amount *= 0.5f;
            extents += new Vector3(amount, amount, amount);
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

        public override bool Equals(object other)
        {
            return other is Bounds o && center.Equals(o.center) && extents.Equals(o.extents);
        }

        public override int GetHashCode()
        {
            return center.GetHashCode() ^ (extents.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "Center: " + m_Center + ", Extents: " + m_Extents;
        }
    }
}
