/// <summary>
/// Whether a gun fires once per press or keeps firing while the trigger is held.
/// </summary>
public enum GunShootType
{
    IMMEDIATE,
    CONTINUOUS,
}
