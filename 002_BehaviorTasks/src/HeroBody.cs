/*
 * Receives hits on the hero's body from projectiles and enemy collisions and turns them into
 * Hero.MakeDamage and knockback calls. invincible blocks damage from both sources, while
 * passBullets makes projectiles unable to attack the body at all.
 */
using UnityEngine;

/// <summary>
/// 主人公のボディ。当たり判定や攻撃を受けた処理をする。
/// </summary>
public sealed class HeroBody : HeroComponentBase, IProjectileTarget
{
    /// <summary>
    /// 無敵フラグ。
    /// </summary>
    public bool invincible = false;

    /// <summary>
    /// 弾丸から貫通するためのフラグ。
    /// </summary>
    public bool passBullets = false;

    float lastEnemyCollisionTime_ = 0f;

    void IProjectileTarget.OnAttackedByProjectile(ProjectileBase projectile)
    {
        if (invincible || passBullets)
            return;

        hero_.MakeDamage(projectile.GetOwner(), projectile.GetDamage(this), projectile.GetDirection());
    }

    bool IProjectileTarget.CanBeAttacked(ProjectileBase projectile)
    {
        return !passBullets;
    }

    void OnCollisionEnter(Collision collision)
    {
        var body = collision.rigidbody;
        if (body == null)
            return;

        var enemy = body.GetComponent<Enemy>();
        if (enemy != null)
        {
            OnCollisionWithEnemy(enemy);
        }
    }

    void OnCollisionWithEnemy(Enemy enemy)
    {
        // Contacts within 0.05 s of the last handled contact are dropped. After one at t=1.00, a
        // contact at 1.04 is ignored and one at 1.06 is handled.
        if (Time.time <= lastEnemyCollisionTime_ + 0.05f)
            return;

        lastEnemyCollisionTime_ = Time.time;
        // dir points from the hero to the enemy. The hero is damaged and pushed along -dir at unit
        // length, and the enemy is pushed along dir three times as far, even when the hero is
        // invincible.
        var dir = (enemy.transform.position - transform.position).normalized;
        if (!invincible)
        {
            hero_.MakeDamage(enemy.gameObject, 1f, -dir);
            hero_.Knockback(-dir);
        }
        enemy.Knockback(dir * 3f);
    }
}
