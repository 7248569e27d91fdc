/// <summary>
/// Base for powerups: Initialize resolves Hero and then runs OnInitialize, and subclasses apply and
/// undo their effects in OnActivate and OnDeactivate.
/// </summary>
public abstract class PowerupBase
{
    public abstract void OnActivate();
    public abstract void OnDeactivate();

    protected virtual void OnInitialize()
    {
    }

    public void Initialize()
    {
        Hero = Backpack.Locator.Resolve<Hero>();
        OnInitialize();
    }

    protected Hero Hero { get; private set; }
}
