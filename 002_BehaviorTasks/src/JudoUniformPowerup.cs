/// <summary>
/// While active, multiplies roll speed scale by 1.3 and divides roll cooldown by 1.3, e.g. 1 s
/// becomes about 0.77 s; deactivation reverses both.
/// </summary>
public sealed class JudoUniformPowerup : PowerupBase
{
    StatPoint stat_ = null;
    CoolTimer cooltimer_ = null;

    public override void OnActivate()
    {
        stat_ = Hero.RollSpeed;
        cooltimer_ = Hero.RollCoolTimer;
        stat_.Scale *= 1.3f;
        cooltimer_.cooltime /= 1.3f;
    }

    public override void OnDeactivate()
    {
        stat_.Scale /= 1.3f;
        cooltimer_.cooltime *= 1.3f;
    }
}
