// Stand-in for Unity's engine: Vector4 (four-component float vector).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static implicit operator Vector4(Vector3 v)
        {
            return new Vector4(v.x, v.y, v.z, 0f);
        }

        public override bool Equals(object other)
        {
            return other is Vector4 o && x == o.x && y == o.y && z == o.z && w == o.w;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return MathText.Format("({0}, {1}, {2}, {3})", "F2", x, y, z, w);
        }
    }
}
