/*
 * Central hub for the hero object. Initialize resolves the action camera and sibling components,
 * registers every HeroComponentBase child under its exact type and then initializes each one, and
 * binds cool timers and stats by name. Other hero components find each other through
 * GetHeroComponent. Damage flows through MakeDamage into HealthPoint and the OnDamage event, and
 * commands act on this object through RunCommand. Initialize must run before the other members,
 * because they read fields that it sets.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// 主人公。
/// </summary>
public sealed class Hero : MonoBehaviour, IColliderOwner
{
    [SerializeField] CharacterEffects characterEffects = null;
    [SerializeField] Transform modelTr = null;
    [SerializeField] GameObject colliderGo = null;

    public Slate.Cutscene gameOverCutscene;

    ActionCamera actionCamera_ = null;

    HealthPoint hp_ = null;
    Rigidbody rigidbody_ = null;
    BehaviorTree behaviorTree_ = null;

    /// <summary>
    /// Keyed by each component's exact runtime type, so a lookup by a base class finds nothing; 7
    /// is only the starting capacity.
    /// </summary>
    readonly Dictionary<Type, HeroComponentBase> heroComponents_ = new Dictionary<Type, HeroComponentBase>(7);

    /// <summary>
    /// ダメージを受けた時のイベント。
    /// </summary>
    public delegate void DamageEvent(float damage, Vector3 direction);
    public event DamageEvent OnDamage = null;
    public CharacterEffects CharacterEffects { get { return characterEffects; } }
    public Transform ModelTr { get { return modelTr; } }
    public CharacterMotor Motor { get; private set; }
    public float Health { get { return hp_.ScaledPoint; } }
    public float MaxHealth { get { return hp_.ScaledMaxPoint; } }
    public HealthPoint HP { get { return hp_; } }
    public StatPoint MoveSpeed { get; private set; }
    public StatPoint RollSpeed { get; private set; }
    public StatPoint GoldFind { get; private set; }
    public CoolTimer RollCoolTimer { get; private set; }
    public CoolTimer BombCoolTimer { get; private set; }
    public CoolTimer InvincibleByHitCoolTimer { get; private set; }
    public bool IsHit { get { return hp_.IsHit; } }
    public GameObject LastAttacker { get; private set; }
    public BehaviorTree BTree { get { return behaviorTree_; } }
    public HeroShooter HeroShooter { get; private set; }
    public HeroSword HeroSword { get; private set; }
    public Vector3 LastDamageDir { get; private set; }

    /// <summary>
    /// 初期化。
    /// </summary>
    public void Initialize()
    {
        actionCamera_ = Backpack.Locator.Resolve<ActionCamera>();
        Motor = GetComponent<CharacterMotor>();
        hp_ = GetComponent<HealthPoint>();
        rigidbody_ = GetComponent<Rigidbody>();
        behaviorTree_ = GetComponent<BehaviorTree>();
        HeroShooter = GetComponentInChildren<HeroShooter>();
        HeroSword = GetComponentInChildren<HeroSword>();

        if (HeroSword != null)
            HeroSword.Owner = this;

        // Every component is registered before any is initialized, so a component's OnInitialize
        // can look up a sibling (HeroHUD fetches HeroShooter) whatever the child order.
        // Dictionary.Add throws if two children share one concrete type.
        var components = GetComponentsInChildren<HeroComponentBase>();
        for (int i = 0; i < components.Length; ++i)
            heroComponents_.Add(components[i].GetType(), components[i]);
        for (int i = 0; i < components.Length; ++i)
            components[i].Initialize(this);

        // Timers are chosen by name string; a timer whose name matches none of the three is
        // ignored, and a property with no matching timer stays null.
        foreach (CoolTimer component in GetComponents<CoolTimer>())
        {
            if (component.name == "Roll") RollCoolTimer = component;
            else if (component.name == "Bomb") BombCoolTimer = component;
            else if (component.name == "InvincibleByHit") InvincibleByHitCoolTimer = component;
        }

        // Stats are matched by name the same way; a stat with no match leaves its property null.
        foreach (StatPoint component in GetComponents<StatPoint>())
        {
            if (component.name == "MoveSpeed") MoveSpeed = component;
            else if (component.name == "RollSpeed") RollSpeed = component;
            else if (component.name == "GoldFind") GoldFind = component;
        }

        // The game-over cutscene object is deactivated during setup.
        if (gameOverCutscene != null)
            gameOverCutscene.gameObject.SetActive(false);
    }

    /// <summary>
    /// ヒーローコンポーネントを取得する。
    /// </summary>
    /// <typeparam name="T">型。</typeparam>
    public T GetHeroComponent<T>() where T : HeroComponentBase
    {
        HeroComponentBase component;
        // Returns null both when no component of exactly type T was registered and when Initialize
        // has not run yet.
        if (heroComponents_.TryGetValue(typeof(T), out component))
            return component as T;

        return null;
    }

    public void SetUseGravity(bool use)
    {
        rigidbody_.useGravity = use;
    }

    public void SetColliderActive(bool active)
    {
        colliderGo.SetActive(active);
    }

    /// <summary>
    /// 体力を全回復する。
    /// </summary>
    public void ResetHealth()
    {
        // Writes the unscaled Point, while IncreaseHealth and MakeDamage work on ScaledPoint.
        hp_.Point = hp_.MaxPoint;
    }

    /// <summary>
    /// 体力を増やす。
    /// </summary>
    /// <param name="delta">増やす量。</param>
    public void IncreaseHealth(float delta)
    {
        hp_.ScaledPoint += delta;
    }

    /// <summary>
    /// 主人公のコマンドを実行する。
    /// </summary>
    /// <param name="command">コマンド。</param>
    public void RunCommand(HeroCommandBase command)
    {
        command.Run(this);
    }

    /// <summary>
    /// ダメージを受ける。
    /// </summary>
    /// <param name="attacker">攻撃をした者。</param>
    /// <param name="damage">ダメージ。</param>
    /// <param name="direction">方向。</param>
    public void MakeDamage(GameObject attacker, float damage, Vector3 direction)
    {
        // Has no invincibility check of its own; HeroBody decides whether to call it.
        characterEffects.PlayHitEffect();
        actionCamera_.AddShake(ActionCameraShakeLevel.Strong);

        LastDamageDir = direction;

        hp_.ScaledPoint -= damage;
        hp_.SetHit(true);
        LastAttacker = attacker;

        // Raised last, so handlers see the reduced health, the hit flag, LastAttacker and
        // LastDamageDir already updated.
        if (OnDamage != null)
        {
            OnDamage(damage, direction);
        }
    }

    /// <summary>
    /// ノックバックを行う。
    /// </summary>
    /// <param name="distance">かける距離。</param>
    public void Knockback(Vector3 distance)
    {
        Motor.AddKnockback(distance);
    }

    /// <summary>
    /// Reports the scaled GoldFind stat to IColliderOwner callers.
    /// </summary>
    float IColliderOwner.GetGoldFind()
    {
        return GoldFind.ScaledPoint;
    }
}
