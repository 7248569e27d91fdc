/// <summary>
/// Registers itself on the hero shooter's bullet sequencer while active and multiplies the scale of
/// each bullet passed to OnBulletSpawn by magnifierScale. Deactivation unregisters it and clears
/// the cached sequencer.
/// </summary>
public sealed class BulletMagnifierPowerup : PowerupBase, IBulletModifier
{
    public float magnifierScale = 2.0f;

    BulletSequencer bulletSequencer_ = null;

    public override void OnActivate()
    {
        var hero = Backpack.Locator.Resolve<Hero>();
        bulletSequencer_ = hero.GetHeroComponent<HeroShooter>().BulletSequencer;
        bulletSequencer_.AddBulletModifier(this);
    }

    public override void OnDeactivate()
    {
        // The null check makes deactivation without a prior activation, or a second deactivation,
        // do nothing.
        if (bulletSequencer_ != null)
        {
            bulletSequencer_.RemoveBulletModifier(this);
            bulletSequencer_ = null;
        }
    }

    void IBulletModifier.OnBulletSpawn(ProjectileBase bullet)
    {
        bullet.MultiplyScale(magnifierScale);
    }

    void IBulletModifier.OnBulletDespawn(ProjectileBase bullet)
    {
    }
}
