// Stand-in for Unity's engine: Rigidbody, moved by Physics each fixed step.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        Vector3? movePosition_;
        Quaternion? moveRotation_;

        internal Rigidbody()
        {
            Physics.bodies.Add(this);
        }

        // Setting them moves the body's colliders at once, as Unity's physics scene does.
        public Vector3 position
        {
            get { return transform.position; }
            set
            {
                transform.position = value;
                Moved();
            }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set
            {
                transform.rotation = value;
                Moved();
            }
        }

        void Moved()
        {
            foreach (var collider in GetComponentsInChildren<Collider>(true))
                collider.Moved();
        }

        public void MovePosition(Vector3 position)
        {
            movePosition_ = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            moveRotation_ = rotation;
        }

        // As ForceMode.Force over one fixed step, falling off linearly to nothing at radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var offset = position - explosionPosition;
            if (offset.magnitude <= explosionRadius)
                velocity += offset.normalized * explosionForce * (1f - offset.magnitude / explosionRadius) * Time.fixedDeltaTime / mass;
        }

        // The moves asked for since the last step take place at its start.
        internal void ApplyMoves()
        {
            if (movePosition_.HasValue)
                position = movePosition_.Value;
            if (moveRotation_.HasValue)
                rotation = moveRotation_.Value;
            movePosition_ = null;
            moveRotation_ = null;
        }
    }
}
