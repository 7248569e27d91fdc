/// <summary>
/// How hard a shot throws the hero's arms back.
/// </summary>
public enum GunRecoilType
{
    LIGHT,
    HEAVY,
}
