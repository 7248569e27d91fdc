using System;
using UnityEngine;

/// <summary>
/// Something the hero can break with bullets or the sword; when its health runs out it tells its
/// listeners and disappears.
/// </summary>
public sealed class DestructiveObject : MonoBehaviour, IProjectileTarget, ISwordTarget
{
    public float health = 3f;

    public event Action OnBreakdown = null;

    bool IProjectileTarget.CanBeAttacked(ProjectileBase projectile)
    {
        return health > 0f;
    }

    void IProjectileTarget.OnAttackedByProjectile(ProjectileBase projectile)
    {
        MakeDamage(projectile.GetDamage(this));
    }

    void ISwordTarget.OnAttackedBySword(HeroSword sword)
    {
        MakeDamage(sword.GetDamage(this));
    }

    void MakeDamage(float damage)
    {
        if (health <= 0f)
            return;

        health -= damage;
        if (health > 0f)
            return;

        if (OnBreakdown != null)
            OnBreakdown();
        gameObject.SetActive(false);
    }
}
