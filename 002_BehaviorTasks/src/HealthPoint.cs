/*
 * Adds a dead test, point at or below zero, and a hit flag cleared every LateUpdate.
 */
using UnityEngine;

public sealed class HealthPoint : StatPoint
{
    public bool IsDead { get { return point <= 0.0f; } }

    public bool IsHit { get; private set; }

    public void SetHit(bool value)
    {
        IsHit = value;
    }

    // -- Unity Callbacks --
    private void LateUpdate()
    {
        IsHit = false;
    }
}
