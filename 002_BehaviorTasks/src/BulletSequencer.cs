/*
 * Turns pattern-driven bullet requests into projectiles spawned in the 3D scene. On awake it
 * resolves, from the service locator, the spawner for its layer, the hero and the camera. It also
 * builds named TransformEmitters from the inspector list, plus an optional default one.
 * CreateBullet lifts the spawn point to a fixed height along the camera view and sets the bullet's
 * layer, owner and despawn callback. Registered modifiers are shown each spawn and despawn.
 * Emitter lookups by name fall back to the default emitter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Common;
using BulletEngine;

[Serializable]
public sealed class EmitterInfo
{
    public Transform transform;
    public Vector3 overrideForward; // zero vector: use default forward
}


public sealed class BulletSequencer : BulletSequencerBase
{
    [SerializeField]
    private GameObject owner; // if null, owner is this game object

    [SerializeField]
    private Transform defaultEmitter;
    [SerializeField]
    private Vector3 defaultForward = new Vector3(0, 1.0f, 0);

    [SerializeField]
    public List<EmitterInfo> emitters = new List<EmitterInfo>();

    public LayerMask bulletLayer;
    public string defaultBullet = "DefaultBullet";

    /// <summary>
    /// Assumes exactly one bit is set in the mask, e.g. value 256 gives layer 8; with several bits
    /// set the log is not a whole number and is truncated. An empty mask gives layer 0.
    /// </summary>
    public int BulletLayerValue { get { return (bulletLayer.value == 0) ? 0 : (int) Mathf.Log(bulletLayer.value, 2); } }

    protected override void OnAwake()
    {
        if (owner != null)
        {
            colliderOwner_ = owner.GetComponent<IColliderOwner>();
        }

        var bulletSpawnerManager = Backpack.Locator.Resolve<BulletSpawnerManager>();
        bulletSpawner_ = bulletSpawnerManager.GetBulletSpawner(BulletLayerValue);

        var hero = Backpack.Locator.Resolve<Hero>();
        heroTr_ = hero.transform;
        camera_ = Backpack.Locator.Resolve<ActionCamera>();

        // Normalized here so that emitters using the default and those with an override both get
        // unit vectors; the default applies only when overrideForward is exactly zero.
        defaultForward.Normalize();
        foreach (var emitterInfo in emitters)
        {
            var aimVector = 
                emitterInfo.overrideForward.sqrMagnitude == 0
                ? defaultForward
                : emitterInfo.overrideForward.normalized;
            var transformEmitter = new TransformEmitter(emitterInfo.transform, aimVector);
            // Keys are transform names, so two emitters whose transforms share a name leave only
            // the later one registered.
            registeredEmitters_[emitterInfo.transform.name] = transformEmitter;
        }

        if (defaultEmitter != null)
        {
            defaultTransformEmitter_ = new TransformEmitter(defaultEmitter, defaultForward);
        }
    }

    public void AddBulletModifier(IBulletModifier modifier)
    {
        bulletModifiers_.Add(modifier);
    }

    public void RemoveBulletModifier(IBulletModifier modifier)
    {
        bulletModifiers_.Remove(modifier);
    }


    //IBulletSpawner
    public override IBullet CreateBullet(string bulletType, Vector3 position3D, float direction)
    {
        // World height at which every bullet is placed.
        var bulletHeight = 1.0f;

        // Returns null while disabled, before anything spawns; callers must also handle null when
        // the spawner yields no bullet.
        if (!isActiveAndEnabled)
        {
            return null;
        }

        if (bulletType == null)
        {
            bulletType = defaultBullet;
        }

        var camTr = camera_.transform;
        var camView = camTr.forward;
        // Slides the requested point along the camera's forward until its y equals bulletHeight,
        // keeping it on the same screen spot. Example: forward (0,-0.8,0.6) and y 0 give a factor
        // of (1-0)/-0.8 = -1.25, moving the point by (0,1,-0.75) to reach y 1.
        var spawnPosition = position3D + camView * (bulletHeight - position3D.y) / camView.y;

        var bullet = bulletSpawner_.Spawn(bulletType, spawnPosition);
        if (bullet == null)
        {
            return null;
        }

        // An empty mask gives layer 0, as for the bullet spawner.
        var layer = BulletLayerValue;
        bullet.gameObject.SetLayerRecursively(layer);

        bullet.ResetProjectile(gameObject, spawnPosition, direction);
        // Hooks the despawn so modifiers get OnBulletDespawn for this bullet.
        bullet.OnDespawnOnce += OnProjectileDespawn;

        foreach (var modifier in bulletModifiers_)
        {
            modifier.OnBulletSpawn(bullet);
        }
        // Links the owner object and the collider owner found on it in OnAwake; both are null when
        // no owner is assigned.
        bullet.ColliderOwnerLinker.SetOwnerObject(owner, colliderOwner_);
        return bullet;
    }

    public override void RemoveBullet(IBullet bullet)
    {
        // Only ProjectileBase instances, such as those CreateBullet returns, can be passed here;
        // any other IBullet, an emitter for example, throws InvalidCastException.
        var projectileBase = (ProjectileBase)bullet;
        projectileBase.Despawn();
    }

    // Callbacks
    private void OnProjectileDespawn(SpawnableBehaviour spawnable)
    {
        var projectileBase = (ProjectileBase)spawnable;

        foreach (var modifier in bulletModifiers_)
        {
            modifier.OnBulletDespawn(projectileBase);
        }

        // remove from set because projectileBase.Despawn is not directly called here
        aliveSpawnables_.Remove(projectileBase);
    }

    public override Vector2 GetPlayerPosition()
    {
        var pos = heroTr_.position;
        // Maps the world ground plane to the pattern plane, world z becoming y: a hero at (3,0,7)
        // gives (3,7).
        return new Vector2(pos.x, pos.z);
    }

    public override IBullet GetEmitter(string emitterName)
    {
        if (emitterName == null || !registeredEmitters_.ContainsKey(emitterName))
        {
            // Null or unknown names fall back to the default emitter, which is null when no
            // defaultEmitter transform was assigned.
            return defaultTransformEmitter_;
        }
        return registeredEmitters_[emitterName];
    }

    public void AddEmitter(string name, IBullet emitter)
    {
        // Replaces any emitter already registered under that name, including those from the
        // inspector list.
        registeredEmitters_[name] = emitter;
    }

    public bool HasEmitter(string name)
    {
        return registeredEmitters_.ContainsKey(name);
    }


    // else
    private readonly List<IBulletModifier> bulletModifiers_ = new List<IBulletModifier>(10);

    // for modifiers
    private readonly HashSet<ProjectileBase> aliveSpawnables_ = new HashSet<ProjectileBase>();

    private IColliderOwner colliderOwner_ = null;
    private BulletSpawner bulletSpawner_ = null;

    private Transform heroTr_ = null;
    private ActionCamera camera_ = null;

    private TransformEmitter defaultTransformEmitter_;
    private readonly Dictionary<string, IBullet> registeredEmitters_ = new Dictionary<string, IBullet>(3);
}
