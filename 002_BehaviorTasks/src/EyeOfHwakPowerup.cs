/// <summary>
/// Multiplies the hero shooter's accuracy by 1.2 while active and divides it back on deactivation.
/// </summary>
public sealed class EyeOfHwakPowerup : PowerupBase
{
    HeroShooter shooter_ = null;

    public override void OnActivate()
    {
        shooter_ = Hero.HeroShooter;
        shooter_.accuracy *= 1.2f;
    }

    public override void OnDeactivate()
    {
        shooter_.accuracy /= 1.2f;
    }
}
