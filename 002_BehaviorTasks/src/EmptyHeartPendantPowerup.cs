/// <summary>
/// Adds 2 to the hero's max HP while active, without healing; removal subtracts 2, or sets 1 when
/// max is 2 or less.
/// </summary>
public sealed class EmptyHeartPendantPowerup : PowerupBase
{
    StatPoint stat_ = null;

    public override void OnActivate()
    {
        stat_ = Hero.HP;
        stat_.MaxPoint += 2.0f;
    }

    public override void OnDeactivate()
    {
        if (stat_.MaxPoint <= 2.0f)
            stat_.MaxPoint = 1.0f;
        else
            stat_.MaxPoint -= 2.0f;
    }
}
