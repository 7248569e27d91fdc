/// <summary>
/// Changes every bullet a BulletSequencer spawns while it is registered there.
/// </summary>
public interface IBulletModifier
{
    void OnBulletSpawn(ProjectileBase bullet);
    void OnBulletDespawn(ProjectileBase bullet);
}
