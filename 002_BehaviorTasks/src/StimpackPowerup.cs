/// <summary>
/// Adds 0.3 to the shooter's shoot timer speed while active and removes it again on deactivation.
/// </summary>
public sealed class StimpackPowerup : PowerupBase
{
    HeroShooter heroShooter_ = null;

    public override void OnActivate()
    {
        heroShooter_ = Hero.GetHeroComponent<HeroShooter>();
        heroShooter_.ShootSpeed += 0.3f;
    }

    public override void OnDeactivate()
    {
        heroShooter_.ShootSpeed -= 0.3f;
    }
}
