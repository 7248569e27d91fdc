/// <summary>
/// Multiplies the hero's move speed scale by 1.2 while active, dividing it back on deactivation.
/// </summary>
public sealed class RollerSkatePowerup : PowerupBase
{
    StatPoint statPoint_ = null;

    public override void OnActivate()
    {
        statPoint_ = Hero.MoveSpeed;
        statPoint_.Scale *= 1.2f;
    }

    public override void OnDeactivate()
    {
        statPoint_.Scale /= 1.2f;
    }
}
