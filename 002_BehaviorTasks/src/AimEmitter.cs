/*
 * Adapts a scene Transform into an IBullet that bullet patterns can use as an emitter aimed at the
 * shooter's aim point. Position comes from the transform's world position through
 * ToVector2Position. Direction is recomputed from the current aim point on every read, so it
 * follows both the transform and the aim point as they move. Every other IBullet member returns a
 * fixed value and ignores writes, and the callback methods do nothing.
 */
using BulletEngine;
using UnityEngine;

public sealed class AimEmitter : IBullet
{
    public AimEmitter(Transform transform, IAimPointShooter aimPointShooter)
    {
        transform_ = transform;
        aimPointShooter_ = aimPointShooter;
    }

    //-- IBullet
    public IBullet Parent { get { return null; } set { } }
    public Vector2 Position { get { return transform_.position.ToVector2Position(); } set { } }
    public Vector3 Position3D { get { return transform_.position; } }
    public float Direction
    {
        get
        {
            // Example: from position (0,0) to aim point (0,5), diff is (0,1) and Atan2(1,0) gives
            // 90 degrees; an aim point equal to the position normalizes to zero and gives 0
            // degrees.
            var diff = (aimPointShooter_.AimPoint - Position).normalized;
            return Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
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
    public Vector2 DeltaPosition { get{ return Vector2.zero; } set{ } }
    public void AddCollisionCallback(CollisionCallback callback) { }
    public void AddDeadCallbackOnce(DeadCallback callback) { }
    public void ApplyTransformImmediately() { }
    //--

    //--
    private IAimPointShooter aimPointShooter_;
    private Transform transform_ = null;
}
