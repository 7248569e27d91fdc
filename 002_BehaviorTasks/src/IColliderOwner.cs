/// <summary>
/// Whoever fired a projectile, as its victims see it.
/// </summary>
public interface IColliderOwner
{
    /// <summary>
    /// Multiplies the gold an enemy killed by this owner drops.
    /// </summary>
    float GetGoldFind();
}
