/// <summary>
/// Adds 0.2 to the shooter's magazine scaler while active and removes it on deactivation; both
/// changes raise its bullet-update event.
/// </summary>
public sealed class ExtendedMagazinePowerup : PowerupBase
{
    HeroShooter heroShooter_ = null;

    public override void OnActivate()
    {
        heroShooter_ = Hero.GetHeroComponent<HeroShooter>();
        heroShooter_.IncreaseMagazineScaler(0.2f);
    }

    public override void OnDeactivate()
    {
        heroShooter_.IncreaseMagazineScaler(-0.2f);
    }
}
