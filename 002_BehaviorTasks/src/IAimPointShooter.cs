using UnityEngine;

/// <summary>
/// A shooter that aims at a point; AimEmitter turns toward it.
/// </summary>
public interface IAimPointShooter
{
    /// <summary>
    /// World x and z.
    /// </summary>
    Vector2 AimPoint { get; }
}
