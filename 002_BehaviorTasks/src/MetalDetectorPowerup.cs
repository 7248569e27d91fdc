/// <summary>
/// Doubles the hero's gold find scale while active and halves it on deactivation.
/// </summary>
public sealed class MetalDetectorPowerup : PowerupBase
{
    StatPoint stat_ = null;

    public override void OnActivate()
    {
        stat_ = Hero.GoldFind;
        stat_.Scale *= 2;
    }

    public override void OnDeactivate()
    {
        stat_.Scale /= 2;
    }
}
