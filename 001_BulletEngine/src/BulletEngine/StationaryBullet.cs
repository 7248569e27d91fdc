/*
 * A bullet fixed at a point, used as the source of tasks started on collision. Position,
 * direction, acceleration, speed and size are stored. Every other member returns a constant,
 * ignores writes and registers no callbacks.
 */
using UnityEngine;

namespace BulletEngine {

public sealed class StationaryBullet : IBullet
{
    private Vector3 position3D_;
    private float direction_ = 0f;
    private float acceleration_ = 0f;
    private float speed_ = 0f;
    private float size_ = 1f;

    public StationaryBullet(Vector3 position3D)
    {
        position3D_ = position3D;
    }

    IBullet IBullet.Parent { get => null; set {} }

    /// <summary>
    /// The 2D setter writes x into x and y into z, keeping the height unchanged.
    /// </summary>
    Vector2 IBullet.Position { get => position3D_.ToVector2Position(); set { position3D_.x = value.x; position3D_.z = value.y; } }
    Vector3 IBullet.Position3D => position3D_;

    float IBullet.Direction { get => direction_; set => direction_ = value; }

    /// <summary>
    /// Writes to Damage are dropped, so copying a damage value onto this bullet has no effect.
    /// </summary>
    float IBullet.Damage { get => 0; set {} }

    float IBullet.Acceleration { get => acceleration_; set => acceleration_ = value; }

    float IBullet.Speed { get => speed_; set => speed_ = value; }

    float IBullet.Size { get => size_; set => size_ = value; }

    int IBullet.Bounce { get => 0; set {} }

    bool IBullet.Invincible { get => false; set {} }
    bool IBullet.Visible { get => true; set {} }

    float IBullet.OrbitalAngle { get => 0f; set {} }
    float IBullet.OrbitalDistance { get => 0f; set {} }
    float IBullet.OrbitalSpeed { get => 0f; set {} }

    Vector2 IBullet.DeltaPosition { get => Vector2.zero; set {} }

    void IBullet.AddDeadCallbackOnce(DeadCallback callback) {}
    void IBullet.AddCollisionCallback(CollisionCallback callback) {}

    void IBullet.ApplyTransformImmediately() {}
}

}  // namespace BulletEngine
