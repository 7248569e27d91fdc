using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// An enemy. It sleeps until its room wakes it, is counted by EnemyManager while it is active and
/// alive, and drops gold when it dies.
/// </summary>
public sealed class Enemy : MonoBehaviour, IProjectileTarget, ISwordTarget
{
    public enum ClassType
    {
        NORMAL,
        BOSS,
    }

    public ClassType classType = ClassType.NORMAL;
    /// <summary>
    /// Played by the game clear state when this boss dies; an enemy with one stays in place when it
    /// dies, any other disappears.
    /// </summary>
    public Slate.Cutscene dieCutscene;
    /// <summary>
    /// Invincibility: hits still land but do no damage.
    /// </summary>
    public bool invincible = false;

    EnemyManager enemyManager_ = null;
    ContentDataManager contentDataManager_ = null;
    HealthPoint hp_ = null;
    Pathfinding.Vehicle vehicle_ = null;
    IColliderOwner lastAttacker_ = null;

    public CharacterEffects CharacterEffects { get; private set; }
    public CharacterMotor Motor { get; private set; }
    public BehaviorTree BTree { get; private set; }
    public float Health { get { return hp_.ScaledPoint; } }
    public float MaxHealth { get { return hp_.ScaledMaxPoint; } }
    public HealthPoint HP { get { return hp_; } }
    public bool IsDead { get { return hp_.IsDead; } }
    public Vector3 LastDamageDir { get; private set; }

    void Awake()
    {
        enemyManager_ = Backpack.Locator.Resolve<EnemyManager>();
        contentDataManager_ = Backpack.Locator.Resolve<ContentDataManager>();
        hp_ = GetComponent<HealthPoint>();
        vehicle_ = GetComponent<Pathfinding.Vehicle>();
        CharacterEffects = GetComponent<CharacterEffects>();
        Motor = GetComponent<CharacterMotor>();
        BTree = GetComponent<BehaviorTree>();
        // Asleep until WakeUp.
        BTree.enabled = false;
    }

    void OnEnable()
    {
        if (!IsDead)
            enemyManager_.Add(this);
    }

    void OnDisable()
    {
        enemyManager_.Remove(this);
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// Starts the behaviour tree; called when the enemy's phase of its room begins.
    /// </summary>
    public void WakeUp()
    {
        BTree.enabled = true;
    }

    /// <summary>
    /// Halts the tree, all motion and the bullet patterns still playing, as when the game is over or cleared.
    /// </summary>
    public void Stop()
    {
        BTree.enabled = false;
        SetVehicleEnable(false);
        Motor.SetAllVelocityByZero();
        _StopShooting();
    }

    /// <summary>
    /// Fires no more, whatever pattern or animation event of its attack still plays.
    /// </summary>
    void _StopShooting()
    {
        var shooter = GetComponentInChildren<BulletSequencer>();
        if (shooter != null)
            shooter.enabled = false;
    }

    /// <summary>
    /// A disabled vehicle leaves the motor still. Enemies that never move have none.
    /// </summary>
    public void SetVehicleEnable(bool enable)
    {
        if (vehicle_ != null)
            vehicle_.enabled = enable;
    }

    public void Knockback(Vector3 distance)
    {
        Motor.AddKnockback(distance);
    }

    /// <summary>
    /// Ignored while invincible or dead. The killing hit drops gold.
    /// </summary>
    public void MakeDamage(float damage, Vector3 direction)
    {
        if (invincible || IsDead)
            return;

        CharacterEffects.PlayHitEffect();
        LastDamageDir = direction;
        hp_.ScaledPoint -= damage;
        hp_.SetHit(true);

        if (IsDead)
            _Die();
    }

    void _Die()
    {
        enemyManager_.Remove(this);
        _StopShooting();
        _SprinkleGold();
        if (dieCutscene == null)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// The gold listed for this enemy's name, times the gold find of whoever hit it last (1 when no
    /// owner is known, as after an explosion alone).
    /// </summary>
    void _SprinkleGold()
    {
        var contentData = contentDataManager_.GetContentData();
        var goldFind = (lastAttacker_ != null) ? lastAttacker_.GetGoldFind() : 1f;
        var count = Mathf.RoundToInt(contentData.enemyGroupData.GetRandomGold(name) * goldFind);
        GoldSprinkler.SprinkleGold(transform.position, count, contentData.itemGroupData.goldLife_sec);
    }

    bool IProjectileTarget.CanBeAttacked(ProjectileBase projectile)
    {
        return !IsDead;
    }

    void IProjectileTarget.OnAttackedByProjectile(ProjectileBase projectile)
    {
        lastAttacker_ = projectile.ColliderOwnerLinker.ColliderOwner;
        MakeDamage(projectile.GetDamage(this), projectile.GetDirection());
    }

    void ISwordTarget.OnAttackedBySword(HeroSword sword)
    {
        lastAttacker_ = sword.Owner;
        MakeDamage(sword.GetDamage(this), sword.GetHitDirection());
    }
}
