/// <summary>
/// Adds 2 to both max and current HP while active; on removal each drops by 2, or is set to 1 when
/// it is 2 or less, so both stay positive.
/// </summary>
public sealed class HeartPendantPowerup : PowerupBase
{
    StatPoint stat_ = null;

    public override void OnActivate()
    {
        stat_ = Hero.HP;
        stat_.MaxPoint += 2.0f;
        stat_.Point += 2.0f;
    }

    public override void OnDeactivate()
    {
        if (stat_.MaxPoint <= 2.0f)
            stat_.MaxPoint = 1.0f;
        else
            stat_.MaxPoint -= 2.0f;

        if(stat_.Point <= 2.0f)
            stat_.Point = 1.0f;
        else
            stat_.Point -= 2.0f;
    }
}
