/// <summary>
/// How the hero holds a gun: one hand or two.
/// </summary>
public enum GunSizeType
{
    PISTOL,
    RIFLE,
}
