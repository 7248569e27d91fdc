/// <summary>
/// Strength of an ActionCamera shake, weakest first.
/// </summary>
public enum ActionCameraShakeLevel
{
    Guard,
    Weak,
    Normal,
    Strong,
    Strongest,
}
