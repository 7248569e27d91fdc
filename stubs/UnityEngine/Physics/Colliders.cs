// Stand-in for Unity's engine: Collider, BoxCollider, SphereCollider, Collision and RaycastHit.
// A collider is a world-space box (turned by quarter turns about y) or sphere, read from its transform once per
// physics step and when its rigidbody is moved, as Unity syncs transforms into its physics scene.
namespace UnityEngine
{
    // A world-space shape: a box with half extents, or a sphere of radius half.x.
    internal struct Shape
    {
        public Vector3 center;
        public Vector3 half;
        public bool sphere;

        public Shape(Vector3 center, Vector3 half, bool sphere)
        {
            this.center = center;
            this.half = half;
            this.sphere = sphere;
        }

        // Where other's centre lies when other touches this (their Minkowski sum; a box unless both are spheres).
        public Shape Grow(Shape other)
        {
            return new Shape(center, half + other.half, sphere && other.sphere);
        }

        // A box of the given half extents, turned by the quarter turn about y nearest to rotation.
        public static Shape Box(Vector3 center, Vector3 half, Quaternion rotation)
        {
            var x = rotation * Vector3.right;
            return new Shape(center, Mathf.Abs(x.z) > Mathf.Abs(x.x) ? new Vector3(half.z, half.y, half.x) : half, false);
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool enabled_ = true;
        public bool isTrigger;
        int step_ = -1;
        Shape shape_;
        Rigidbody body_;

        internal Collider()
        {
            Physics.colliders.Add(this);
        }

        public bool enabled { get { return enabled_; } set { enabled_ = value; } }

        public Rigidbody attachedRigidbody { get { return gameObject_.GetComponentInParent(typeof(Rigidbody), true) as Rigidbody; } }

        public Bounds bounds { get { return new Bounds(WorldShape().center, WorldShape().half * 2f); } }

        internal bool IsLive { get { return !isDestroyed && enabled_ && gameObject_.activeInHierarchy; } }

        internal Shape WorldShape()
        {
            Sync();
            return shape_;
        }

        internal Rigidbody Body()
        {
            Sync();
            return body_;
        }

        internal void Moved()
        {
            step_ = -1;
        }

        void Sync()
        {
            if (step_ == Physics.step)
                return;
            step_ = Physics.step;
            shape_ = ComputeShape();
            body_ = attachedRigidbody;
        }

        internal abstract Shape ComputeShape();

        internal Shape Box(Vector3 center, Vector3 size)
        {
            var m = transform.localToWorldMatrix;
            var scale = new Vector3(m.MultiplyVector(Vector3.right).magnitude, m.MultiplyVector(Vector3.up).magnitude, m.MultiplyVector(Vector3.forward).magnitude);
            var half = Vector3.Scale(scale, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z))) * 0.5f;
            return Shape.Box(m.MultiplyPoint3x4(center), half, transform.rotation);
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Shape ComputeShape()
        {
            return Box(center, size);
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Shape ComputeShape()
        {
            var s = transform.lossyScale;
            var r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return new Shape(transform.TransformPoint(center), new Vector3(r, r, r), true);
        }
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }
}
