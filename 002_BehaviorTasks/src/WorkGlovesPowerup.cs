/// <summary>
/// Adds 0.5 to the shooter's reload timer speed while active and takes it back on deactivation.
/// </summary>
public sealed class WorkGlovesPowerup : PowerupBase
{
    HeroShooter heroShooter_ = null;

    public override void OnActivate()
    {
        heroShooter_ = Hero.GetHeroComponent<HeroShooter>();
        heroShooter_.ReloadSpeed += 0.5f;
    }

    public override void OnDeactivate()
    {
        heroShooter_.ReloadSpeed -= 0.5f;
    }
}
