/*
 * Keeps a list of live enemies that other code adds to and removes from, and runs group actions
 * over it: finding the nearest enemy, stopping them all, killing them all and dealing area damage.
 * The loops that deal damage walk a copy held in tempEnemies_ rather than enemies itself. That way
 * the pass stays fixed even if the live list changes while damage is being applied.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class EnemyManager : MonoBehaviour
{
    ActionCamera actionCamera_ = null;
    /// <summary>
    /// Scratch buffer, reused by each damage pass, so the loop iterates a fixed copy instead of the
    /// live enemies list.
    /// </summary>
    readonly List<Enemy> tempEnemies_ = new List<Enemy>(20);
    public readonly List<Enemy> enemies = new List<Enemy>(100);
    void Awake()
    {
        actionCamera_ = Backpack.Locator.Resolve<ActionCamera>();
    }
    public void Add(Enemy enemy)
    {
        enemies.Add(enemy);
    }
    public void Remove(Enemy enemy)
    {
        enemies.Remove(enemy);
    }
    /// <summary>
    /// Ranks by squared distance, which orders the same as real distance without square roots.
    /// Returns null when the list is empty. On a tie the earlier enemy wins because the comparison
    /// is strict.
    /// </summary>
    public Enemy FindClosestEnemy(Vector3 position)
    {
        float fClosestMagnitude = float.MaxValue;
        Enemy enemy = null;
        foreach (var e in enemies)
        {
            float magnitude = (e.transform.position - position).sqrMagnitude;
            if (fClosestMagnitude > magnitude)
            {
                fClosestMagnitude = magnitude;
                enemy = e;
            }
        }
        return enemy;
    }
    public void StopEnemies()
    {
        foreach (var e in enemies)
        {
            e.Stop();
        }
    }
    public void KillActiveEnemies()
    {
        tempEnemies_.Clear();
        tempEnemies_.AddRange(enemies);
        foreach (var e in tempEnemies_)
        {
            // Every enemy in the snapshot takes 500 damage with a hit direction of +Z.
            e.MakeDamage(500f, new Vector3(0f, 0f, 1f));
        }
    }
    public void MakeExplosion(Vector3 origin, float radius, float damage)
    {
        // A negative radius turns off the range check, so every enemy is hit. For example, radius
        // -1 hits all enemies, while radius 0 hits only enemies whose projected position matches
        // the origin's.
        bool isApplyRadius = radius >= 0f;
        var positionXZ = origin.ToVector2Position();
        tempEnemies_.Clear();
        tempEnemies_.AddRange(enemies);
        for (int i = 0; i < tempEnemies_.Count; ++i)
        {
            var enemy = tempEnemies_[i];
            var epos = enemy.GetPosition();
            if (isApplyRadius)
            {
                // Distance is measured between the 2D positions returned by ToVector2Position, so
                // height does not count toward the radius.
                var magnitude = Vector2.Distance(epos.ToVector2Position(), positionXZ);
                if (magnitude > radius)
                    continue;
            }
            var deltaPos = epos - origin;
            // Clearing y before normalising keeps the push horizontal. An enemy standing exactly
            // at the origin gives a zero vector, and Unity's normalized leaves that as zero.
            deltaPos.y = 0f;
            deltaPos = deltaPos.normalized;
            enemy.MakeDamage(damage, deltaPos);
            // Knockback is three times the unit direction.
            enemy.Knockback(deltaPos * 3f);
        }
        // The shake is added once per call, even when no enemy was in range.
        actionCamera_.AddShake(ActionCameraShakeLevel.Strong);
    }
}
