/*
 * Builds a small combat scene by hand and registers its parts as services: the layers, a hero with
 * health, gold find, body, effects, powerups, bag and sword, and the enemy manager, content data,
 * camera and spawners, plus pooled prefabs. Tests then place enemies, guns or a barrel, fire
 * bullets or throw the sword, and step the engine loop. Afterwards they check health, damage
 * direction, live bullets, dropped gold, the manager's enemy list and the UI icons. Fire plays one
 * bullet and steps 30 frames, so the checks see it already spent or passed.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Actions;
using BulletEngine;
using ObjectPool;
using UnityEngine;
using Xunit;
using static TestScene;

public class CombatTests
{
    /// <summary>
    /// Layer indexes, which Gun shifts into a mask, so 8 becomes 1 &lt;&lt; 8 = 256.
    /// </summary>
    const int HeroLayer = 8, EnemyLayer = 9;
    readonly Hero hero_;
    readonly EnemyManager enemies_;
    readonly HeroSword sword_;

    // A hero as Hero.Initialize expects it (HP 5, gold find 1, body, hit effects, powerups, a sword at chest
    // height), the services the combat code resolves, the pooled bullet and gold, and content data listing
    // 2 gold for a Skeleton.
    public CombatTests()
    {
        EngineLoop.Reset();
        new GameObject("Layers").AddComponent<Layers>().Initialize();
        hero_ = Body("Hero", HeroLayer, Vector3.zero).AddComponent<Hero>();
        // Woken after the services are in, as the scene's injector runs first.
        var manager = new GameObject("Enemies");
        manager.SetActive(false);
        enemies_ = manager.AddComponent<EnemyManager>();
        var content = new GameObject("Content").AddComponent<ContentDataManager>();
        // Enemy() names every body Skeleton to match the entry here, and its gold range of [2, 2]
        // fixes the drop that the tests expect as exactly 2, or 4 with the metal detector.
        content.defaultData = new TextAsset("{\"enemyGroupData\":{\"defaultGold\":[1,3],\"enemies\":[{\"name\":\"Skeleton\",\"gold\":[2,2]}]},\"itemGroupData\":{\"items\":[],\"goldLife_sec\":5}}");
        content.Initialize();
        var camera = new GameObject("Camera").AddComponent<ActionCamera>();
        // Rotated 90 degrees about x, the camera looks straight down.
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        var spawner = new GameObject("Spawner").AddComponent<ObjectSpawner>();
        var bullets = new GameObject("Bullets").AddComponent<BulletSpawnerManager>();
        bullets.Set("objectSpawner", spawner);
        Register(hero_, enemies_, content, camera, spawner, bullets, new GameObject("Sounds").AddComponent<SoundResourceManager>());

        manager.SetActive(true);
        hero_.gameObject.AddComponent<HealthPoint>();
        var goldFind = hero_.gameObject.AddComponent<StatPoint>();
        goldFind.name = "GoldFind";
        goldFind.Point = 1f;
        hero_.gameObject.AddComponent<HeroBody>();
        hero_.Set("characterEffects", hero_.gameObject.AddComponent<CharacterEffects>());
        hero_.gameObject.AddComponent<HeroPowerup>();
        hero_.gameObject.AddComponent<HeroBag>();
        sword_ = new GameObject("Sword").AddComponent<HeroSword>();
        sword_.transform.SetParent(hero_.transform, false);
        sword_.transform.localPosition = Vector3.up;
        sword_.meleePivot = sword_.transform;
        sword_.melee = new GameObject("Melee");

        // The pooled bullet is kinematic, so physics does not move it, and it hits through a
        // sphere collider of radius 0.1.
        var bullet = new GameObject("DefaultBullet", typeof(ColliderOwnerLinker)).AddComponent<Rigidbody>();
        bullet.isKinematic = true;
        bullet.gameObject.AddComponent<SphereCollider>().radius = 0.1f;
        bullet.gameObject.AddComponent<DefaultBullet>();
        // Prefabs are registered under the names the spawning code asks for, such as the
        // DefaultBullet type that Fire requests.
        Pool.Register("DefaultBullet", bullet.gameObject);
        var gold = new GameObject("GoldItem", typeof(Rigidbody), typeof(MeshRenderer)).AddComponent<GoldItem>();
        gold.meshRenderer = gold.GetComponent<MeshRenderer>();
        Pool.Register("GoldItem", gold.gameObject);
        Pool.Register("BulletGoneParticle", new GameObject("BulletGoneParticle"));
        Pool.Register("SoundPlayer", new GameObject("SoundPlayer", typeof(SoundPlayer)));

        // Initialize runs last, once every component and pooled prefab it may reach is in place.
        hero_.Initialize();
    }

    // A character standing still: a kinematic body on its layer and a box two high on a child.
    static GameObject Body(string name, int layer, Vector3 position)
    {
        // The box spans y 0 to 2 above the body's origin, so bullets fired at y 0 and the sword at
        // y 1 both reach it, and the collider's child takes the layer too because a collider
        // collides as its own object's layer.
        var go = new GameObject(name);
        go.layer = layer;
        go.transform.position = position;
        go.AddComponent<Rigidbody>().isKinematic = true;
        var box = new GameObject("Collider").AddComponent<BoxCollider>();
        box.gameObject.layer = layer;
        box.transform.SetParent(go.transform, false);
        box.center = Vector3.up;
        box.size = new Vector3(0.8f, 2f, 0.8f);
        return go;
    }

    // An enemy as its prefab holds it: HP, hit effects, a tree, a motor and a vehicle.
    static Enemy Enemy(Vector3 position, float health)
    {
        // Enemy is added last, after the health, effects, tree, motor and vehicle it works with.
        var go = Body("Skeleton", EnemyLayer, position);
        go.AddComponent<HealthPoint>().Point = health;
        go.AddComponent<CharacterEffects>();
        go.AddComponent<BehaviorTree>();
        go.AddComponent<CharacterMotor>();
        go.AddComponent<Pathfinding.Vehicle>();
        return go.AddComponent<Enemy>();
    }

    // A sequencer whose bullets fly on the layer from a muzzle along forward, owned by owner.
    static BulletSequencer Gun(int layer, Vector3 position, Vector3 forward, GameObject owner)
    {
        var go = new GameObject("Gun");
        // The gun is configured while inactive, so bulletLayer and owner are set before the
        // sequencer's Awake and OnEnable run on SetActive(true).
        go.SetActive(false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.LookRotation(forward);
        var gun = go.AddComponent<BulletSequencer>();
        gun.bulletLayer = 1 << layer;
        gun.Set("owner", owner);
        go.SetActive(true);
        // The emitter sits at the gun and points along its local forward, which LookRotation
        // turned to the given direction, so Vector3.right fires toward +x.
        gun.AddEmitter("Muzzle", new TransformEmitter(go.transform, Vector3.forward));
        return gun;
    }

    static void Fire(BulletSequencer gun, float damage)
    {
        // One bullet of speed 2 leaves the muzzle, and the 30 steps let it reach its target and be
        // spent or pass on before the caller checks.
        gun.Play("Muzzle", new BulletTask().SetBulletType("DefaultBullet").SetDamage(damage).SetSpeed(2f));
        EngineLoop.Step(30);
    }

    static int Golds()
    {
        // FindObjectsOfType returns only active objects, so gold and bullets returned to the pool
        // are not counted.
        return Object.FindObjectsOfType<GoldItem>().Length;
    }

    static int Bullets()
    {
        return Object.FindObjectsOfType<DefaultBullet>().Length;
    }

    [Fact]
    public void HeroBulletKillsEnemyWhichDropsItsGold()
    {
        var enemy = Enemy(new Vector3(3f, 0f, 0f), 2f);
        var gun = Gun(HeroLayer, new Vector3(1f, 0f, 0f), Vector3.right, hero_.gameObject);
        Assert.Equal(new[] { enemy }, enemies_.enemies);

        // Damage 1 leaves 1 of the enemy's 2 health, the damage direction is the bullet's travel
        // (+x), the bullet is spent, and no gold drops while the enemy lives.
        Fire(gun, 1f);
        Assert.Equal(1f, enemy.Health);
        Assert.True(enemy.LastDamageDir == Vector3.right);
        Assert.Equal(0, Bullets());
        Assert.Equal(0, Golds());

        Fire(gun, 1f);
        // The second hit kills: the enemy leaves the manager's list and is deactivated, and 2 gold
        // drop, the listed amount at gold find 1.
        Assert.True(enemy.IsDead);
        Assert.Empty(enemies_.enemies);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(2, Golds());
    }

    [Fact]
    public void MetalDetectorDoublesTheGoldOfEnemiesTheHeroKills()
    {
        // The powerup doubles the listed 2 gold to 4 for a kill by the hero's bullet.
        hero_.GetHeroComponent<HeroPowerup>().Activate("MetalDetectorPowerup");
        Enemy(new Vector3(3f, 0f, 0f), 1f);

        Fire(Gun(HeroLayer, new Vector3(1f, 0f, 0f), Vector3.right, hero_.gameObject), 1f);

        Assert.Equal(4, Golds());
    }

    [Fact]
    public void BossKilledByAnExplosionStaysForItsCutsceneButIsNoLongerCounted()
    {
        var boss = Enemy(new Vector3(3f, 0f, 0f), 1f);
        boss.dieCutscene = new GameObject("Die").AddComponent<Slate.Cutscene>();

        // The explosion at the origin kills the boss at x 3 and records the direction from the
        // origin to it, +x, and because it has a die cutscene the boss stays active though it is
        // dead and off the list.
        enemies_.MakeExplosion(Vector3.zero, -1f, 1f);

        Assert.True(boss.IsDead);
        Assert.True(boss.gameObject.activeSelf);
        Assert.Empty(enemies_.enemies);
        Assert.True(boss.LastDamageDir == Vector3.right);
        // No attacker is known: the listed gold, unscaled.
        Assert.Equal(2, Golds());
    }

    [Fact]
    public void InvincibleEnemyIsHitButNotHurt()
    {
        var enemy = Enemy(new Vector3(3f, 0f, 0f), 1f);
        // Invincible, the enemy still stops and spends the bullet but takes no damage.
        enemy.invincible = true;

        Fire(Gun(HeroLayer, new Vector3(1f, 0f, 0f), Vector3.right, hero_.gameObject), 1f);

        Assert.Equal(1f, enemy.Health);
        Assert.Equal(0, Bullets());
    }

    [Fact]
    public void EnemyBulletHurtsTheHeroButNotWhileRollingNorWhileInvincible()
    {
        var gun = Gun(EnemyLayer, new Vector3(3f, 0f, 0f), Vector3.left, null);
        var body = hero_.GetHeroComponent<HeroBody>();

        Fire(gun, 1f);
        // The enemy gun has no owner, yet its bullet still takes 1 of the hero's 5 HP, and the
        // damage direction is the bullet's travel (-x).
        Assert.Equal(4f, hero_.Health);
        Assert.True(hero_.LastDamageDir == Vector3.left);
        Assert.Equal(0, Bullets());

        // Rolling, bullets pass through.
        body.passBullets = true;
        Fire(gun, 1f);
        Assert.Equal(4f, hero_.Health);
        // The bullet went through the hero at x 0 and is still flying beyond it.
        Assert.True(Object.FindObjectOfType<DefaultBullet>().transform.position.x < -1f);

        // Invincible, they are spent on the hero without hurting (the one that passed flies on).
        body.passBullets = false;
        body.invincible = true;
        Fire(gun, 1f);
        Assert.Equal(4f, hero_.Health);
        Assert.Equal(1, Bullets());
    }

    [Fact]
    public void SwordHurtsEnemiesAndKillsOnlySwordHittableBullets()
    {
        // Sword damage 2 takes the enemy at x 0.8 from 5 health to 3.
        sword_.damage = 2f;
        var enemy = Enemy(new Vector3(0.8f, 0f, 0f), 5f);
        var gun = Gun(EnemyLayer, new Vector3(3f, 0f, 0f), Vector3.left, null);
        // Two enemy bullets at the sword's height of y 1, 0.3 to either side of z 0, both heading
        // at 180 degrees, and only the first is marked sword hittable.
        var hittable = (ProjectileBase)gun.CreateBullet("DefaultBullet", new Vector3(0f, 1f, 0.3f), 180f);
        hittable.isSwordHittable = true;
        var other = (ProjectileBase)gun.CreateBullet("DefaultBullet", new Vector3(0f, 1f, -0.3f), 180f);

        // One throw hurts the enemy, flags its HP as hit, and deactivates only the marked bullet.
        sword_.ThrowSword();

        Assert.Equal(3f, enemy.Health);
        Assert.True(enemy.HP.IsHit);
        Assert.False(hittable.gameObject.activeSelf);
        Assert.True(other.gameObject.activeSelf);
    }

    [Fact]
    public void DestructiveObjectBreaksWhenBulletsAndTheSwordUseUpItsHealth()
    {
        // A barrel on the object layer at x 0.8, within reach of both the hero's bullet from x 3
        // and the sword.
        var barrel = Body("Barrel", Layers.ObjectLayer, new Vector3(0.8f, 0f, 0f)).AddComponent<DestructiveObject>();
        int breakdowns = 0;
        barrel.OnBreakdown += () => ++breakdowns;
        sword_.damage = 2f;

        Fire(Gun(HeroLayer, new Vector3(3f, 0f, 0f), Vector3.left, hero_.gameObject), 1f);
        // One bullet of damage 1 leaves it standing, and the sword's 2 then breaks it, raising
        // OnBreakdown exactly once and deactivating it.
        Assert.True(barrel.gameObject.activeSelf);
        sword_.ThrowSword();

        Assert.Equal(1, breakdowns);
        Assert.False(barrel.gameObject.activeSelf);
    }

    [Fact]
    public void EnemySleepsUntilWokenAndStopHaltsItsTreeAndMotion()
    {
        var enemy = Enemy(new Vector3(3f, 0f, 0f), 1f);
        // The tree only sets invincible, so the flag shows whether the tree has ticked.
        enemy.BTree.ExternalBehavior = SceneObjects.Tree(new SetInvincible());
        // Hidden in its phase it is not counted.
        enemy.gameObject.SetActive(false);
        Assert.Empty(enemies_.enemies);
        enemy.gameObject.SetActive(true);
        EngineLoop.Step();
        // Active again but not woken, the tree has not run.
        Assert.False(enemy.invincible);

        enemy.WakeUp();
        EngineLoop.Step();
        Assert.True(enemy.invincible);
        // WakeUp starts the tree and puts the enemy in the manager's list.
        Assert.Equal(new[] { enemy }, enemies_.enemies);

        enemy.invincible = false;
        enemy.SetVehicleEnable(true);
        // The vehicle and a knockback are set going so that StopEnemies has motion to halt.
        enemy.Knockback(Vector3.right);
        enemies_.StopEnemies();
        EngineLoop.Step();
        // After the stop the tree no longer sets invincible, the vehicle is off and the knockback
        // velocity is zero.
        Assert.False(enemy.invincible);
        Assert.False(enemy.GetComponent<Pathfinding.Vehicle>().enabled);
        Assert.Equal(Vector3.zero, enemy.Motor.knockbackVelocity);
    }

    [Fact]
    public void FloatTweenerTasksMoveANamedValueAndWaitForIt()
    {
        var tweener = new GameObject("Boss").AddComponent<FloatTweener>();
        tweener.name = "speed";
        // The task finds the tweener by its name, speed, and with waiting set it reports Running
        // until the tween is done.
        var task = new SetFloatTweener { name = "speed", value = 2f, duration = 0.5f, waiting = true, GameObject = tweener.gameObject };
        task.OnAwake();
        task.OnStart();
        Assert.Equal(TaskStatus.Running, task.OnUpdate());

        EngineLoop.Step(13);
        // Thirteen steps reach about half of the 0.5 s tween, so the value is 1 to one decimal
        // place.
        Assert.Equal(1f, tweener.value, 1);
        Assert.Equal(TaskStatus.Running, task.OnUpdate());
        EngineLoop.Step(13);
        // Twenty-six steps outlast the tween, so the value is exactly 2 and the task succeeds.
        Assert.Equal(2f, tweener.value);
        Assert.Equal(TaskStatus.Success, task.OnUpdate());
    }

    [Fact]
    public void BombUIShowsOneIconPerBombAndPopsInNewOnes()
    {
        var ui = new GameObject("BombUI");
        var icon = new GameObject("Icon");
        icon.transform.SetParent(ui.transform, false);
        var array = ui.AddComponent<GameObjectArray>();
        array.Set("template", icon);
        ui.AddComponent<BombUI>().Set("objectArray", array);
        // After one step the UI shows one icon per bomb in the hero's bag, two here, with the
        // second at localPosition equal to interval.
        EngineLoop.Step();
        Assert.Equal(2, Icons(ui));
        Assert.Equal(array[1].transform.localPosition, array.interval);

        var bag = hero_.GetHeroComponent<HeroBag>();
        // A new bomb adds an icon at scale zero, which grows to full size within 20 steps.
        bag.IncreaseBomb();
        Assert.Equal(3, Icons(ui));
        Assert.Equal(Vector3.zero, array[2].transform.localScale);
        EngineLoop.Step(20);
        Assert.Equal(Vector3.one, array[2].transform.localScale);

        // Spending two bombs hides two icons.
        bag.ConsumeBomb(2);
        Assert.Equal(1, Icons(ui));
    }

    static int Icons(GameObject ui)
    {
        // Only active children are counted, so hidden icons drop out.
        int count = 0;
        foreach (Transform child in ui.transform)
            count += child.gameObject.activeSelf ? 1 : 0;
        return count;
    }
}
