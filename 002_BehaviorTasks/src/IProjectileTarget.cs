/// <summary>
/// Something a projectile can hit. It must sit on the object that has the Rigidbody, since the
/// projectile looks it up on the rigidbody it struck.
/// </summary>
public interface IProjectileTarget
{
    /// <summary>
    /// A refused projectile flies on without a hit.
    /// </summary>
    bool CanBeAttacked(ProjectileBase projectile);
    void OnAttackedByProjectile(ProjectileBase projectile);
}
