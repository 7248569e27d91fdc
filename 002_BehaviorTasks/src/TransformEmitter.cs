/*
 * Presents a scene Transform as an emitter for bullet patterns, an IBullet with fixed stats. Its
 * position is the transform's world position converted by ToVector2Position. Its direction comes
 * from a local forward vector taken through the transform's current rotation and scale and read on
 * the world x–z plane. Every other member returns a constant and ignores writes.
 */
using BulletEngine;
using UnityEngine;

public sealed class TransformEmitter : IBullet
{
    //--
    public TransformEmitter(Transform transform, Vector3 fwdVector)
    {
        transform_ = transform;
        fwdVector_ = fwdVector;
    }
    //--

    //-- IBullet
    public IBullet Parent { get { return null; } set { } }
    public Vector2 Position { get { return transform_.position.ToVector2Position(); } set { } }
    public Vector3 Position3D { get { return transform_.position; } }
    public float Direction
    {
        get
        {
            var dir = transform_.TransformVector(fwdVector_).normalized;
            // Angle is measured on the x–z plane from +x toward +z. Example: a transform rotated
            // 90 degrees about x maps local (0,1,0) to world (0,0,1), giving 90 degrees.
            return Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
        }
        set { } // unsettable
    }
    public float Damage { get { return 1.0f; } set { } }
    public float Acceleration { get { return 0.0f; } set { } }
    public float Speed { get { return 1.0f; } set { } }
    public float Size { get { return 0.0f; } set { } }
    public int Bounce { get { return 0; } set { } }
    public bool Invincible { get { return true; } set { } }
    public bool Visible { get { return true; } set { } }
    public float OrbitalAngle { get { return 0.0f; } set { } }
    public float OrbitalDistance { get { return 0.0f; } set { } }
    public float OrbitalSpeed { get { return 0.0f; } set { } }
    public Vector2 DeltaPosition { get { return Vector2.zero; } set { } }
    public void AddCollisionCallback(CollisionCallback callback) { }
    public void AddDeadCallbackOnce(DeadCallback callback) { }
    public void ApplyTransformImmediately() { }
    //--

    //--
    private readonly Vector3 fwdVector_;
    private readonly Transform transform_ = null;
}
