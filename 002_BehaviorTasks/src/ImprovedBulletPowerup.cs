/// <summary>
/// Adds 0.1 to the shooter's bullet speed and damage scalers while active and subtracts it on
/// deactivation, e.g. 1 becomes 1.1 and back.
/// </summary>
public sealed class ImprovedBulletPowerup : PowerupBase
{
    HeroShooter heroShooter_ = null;

    public override void OnActivate()
    {
        heroShooter_ = Hero.GetHeroComponent<HeroShooter>();
        heroShooter_.bulletSpeedScaler += 0.1f;
        heroShooter_.damageScaler += 0.1f;
    }

    public override void OnDeactivate()
    {
        heroShooter_.bulletSpeedScaler -= 0.1f;
        heroShooter_.damageScaler -= 0.1f;
    }
}
