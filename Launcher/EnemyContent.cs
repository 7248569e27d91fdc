using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Actions;
using BehaviorTasks.Conditionals;
using Pathfinding;
using UnityEngine;
using static SceneObjects;

// What the enemies' assets would hold: two kinds in the room config's enemy set, which battle rooms are filled
// from, and the boss, placed by the boss room's enemy map through a boss room config whose set lists it alone;
// each a prefab with its animator controller and its behaviour tree built from the project's own tasks. Built
// once per level asset, as the assets are loaded once; the enemies' bullets, which the hero's sword breaks, and the
// homing bullet the boss fires are pools of the scene.
public static class EnemyContent
{
    static LevelData level_;

    public static void Build(LevelData level)
    {
        Bullet<DefaultBullet>("EnemyBullet").isSwordHittable = true;
        Bullet<DefaultBullet>("HomingBullet").isSwordHittable = true;
        if (level_ == level)
            return;
        level_ = level;

        var config = level.battleRooms[0].config;
        config.enemySet.Add(Info(Skeleton()));
        config.enemySet.Add(Info(WhiteBird()));
        var boss = level.bossRooms[0];
        boss.config = Object.Instantiate(config);
        boss.config.enemySet = ScriptableObject.CreateInstance<EnemySet>();
        boss.config.enemySet.Add(Info(SkeletonKing()));
        var phase = new RoomEdit.SerializablePlacableMapSet.EnemyMap();
        var placed = LevelContent.New<Enemy_forRoomEdit_serializable>();
        placed.name = "SkeletonKing";
        // In the middle of the room, two tiles further from its door on the bottom side.
        var range = boss.ComputeRange();
        phase.Set((int)range.center.x, (int)range.center.y + 2, placed);
        boss.placableMapSet.enemyMaps.Add(phase);
    }

    static EnemyInfo_forRoomEdit Info(Enemy enemy)
    {
        var info = LevelContent.New<EnemyInfo_forRoomEdit>();
        info.template = enemy.gameObject;
        return info;
    }

    // A chaser: walks at the hero and, near it and in sight, turns and fires one bullet whenever its gun has cooled;
    // flinches when hit.
    static Enemy Skeleton()
    {
        var tree = new Selector { children = {
            Flinch(Play("Hit", true)),
            new Sequence { children = { new IsCloserToHero { closeDistance = 6f }, Ready(), new LookAtHero(), Play("Attack", false), Shoot("DefaultBulletPattern"), Cooltime() } },
            new Sequence { children = { Play("Walk", false), new FollowHero { movingSpeed = 2.5f, closeDistance = 4f, duration = 1f } } } } };
        return Make("Skeleton", 2f, 1f, 3f, tree, false);
    }

    // A shooter: turns and fires a ring of eight whenever its gun has cooled; between shots it dodges round the hero,
    // keeping its distance; a hit makes it flinch, invincible for the while.
    static Enemy WhiteBird()
    {
        var tree = new Selector { children = {
            Flinch(new SetInvincible { invincible = true }, Play("Hit", true), new SetInvincible { invincible = false }),
            new Sequence { children = { Ready(), new LookAtHero(), Play("Attack", true), Shoot("WhiteBirdBulletPattern"), Cooltime() } },
            // The dodge lasts while the gun cools: after the wait the timer no longer runs, so the check fails,
            // and with it the parallel, which ends the dodge.
            new ReturnSuccess { children = { new Parallel { children = { new AvoidBullet(),
                new Sequence { children = { new CheckCooltime { name = "Shoot", waiting = true }, new CheckCooltime { name = "Shoot", checkValue = true } } } } } } } } };
        var bird = Make("WhiteBird", 2f, 0.8f, 4f, tree, false);
        bird.gameObject.AddComponent<FleeingSteering>().maxDistance = 4f;
        bird.gameObject.AddComponent<BulletAvoidanceSteering>().enabled = false;
        // No faster than its steerings' speed (2): the dodge pushes it sideways by that much each step, which alone
        // would build up to the vehicle's top speed.
        bird.GetComponent<Vehicle>().maxSpeed = 2f;
        return bird;
    }

    // The boss: whenever its gun has cooled, turns to the hero, takes one of its patterns at random and attacks, the
    // animation's event firing it; between attacks it walks at the hero. Its death plays its cutscene.
    static Enemy SkeletonKing()
    {
        var patterns = new SharedObject[] { Pattern("SkeletonKing_BulletPattern_Circle"), Pattern("SkeletonKing_BulletPattern_BigCircle"),
            Pattern("SkeletonKing_BulletPattern_Homing"), Pattern("SkeletonKing_BulletPattern_Orb") };
        var tree = new Selector { children = {
            new Sequence { children = { new IsDead(), Play("Die", true) } },
            new Sequence { children = { Ready(), new LookAtHero(), new SetBulletPattern { patterns = patterns }, Play("Attack", true), Cooltime() } },
            new Sequence { children = { Play("Walk", false), new FollowHero { movingSpeed = 2f, closeDistance = 5f, duration = 1f } } } } };
        var boss = Make("SkeletonKing", 20f, 1.6f, 2.5f, tree, true);
        boss.classType = Enemy.ClassType.BOSS;
        boss.GetComponentInChildren<BulletSequencer>(true).gameObject.AddComponent<BulletPatternPlayer>();
        boss.dieCutscene = New<Slate.Cutscene>("DieCutscene", boss.transform);
        boss.dieCutscene.length = 3f;
        boss.dieCutscene.gameObject.SetActive(false);
        return boss;
    }

    // The prefab: a body on the Enemy layer (its box on a child), motor, health, hit effects, a sight blocked by
    // walls, the vehicle and path steering (off until a task turns them on), the "Shoot" timer, and the model
    // with the animator and the bullet sequencer firing the enemies' bullets along the enemy's facing from a
    // muzzle at its front.
    static Enemy Make(string name, float health, float size, float shootCooltime, Task tree, bool attackEvent)
    {
        int layer = LayerMask.NameToLayer("Enemy");
        var go = Prefab(name, typeof(CharacterMotor), typeof(HealthPoint), typeof(Vehicle), typeof(PathSteering), typeof(Sight));
        go.layer = layer;
        var collider = New<BoxCollider>("Collider", go.transform);
        collider.gameObject.layer = layer;
        // Up to twice its size high, above the height bullets fly at (1).
        collider.center = new Vector3(0f, size, 0f);
        collider.size = new Vector3(size * 0.8f, size * 2f, size * 0.8f);
        go.GetComponent<HealthPoint>().Set("point", health).Set("maxPoint", health);
        go.GetComponent<Vehicle>().enabled = go.GetComponent<PathSteering>().enabled = false;
        var sight = go.GetComponent<Sight>();
        sight.origin = collider.center;
        sight.extents = Vector3.one * 0.2f;
        sight.mask = 1 << LayerMask.NameToLayer("Wall");
        var timer = go.AddComponent<CoolTimer>();
        timer.name = "Shoot";
        timer.cooltime = shootCooltime;
        timer.elapsedTime = 0f;

        var model = New<MeshRenderer>("Model", go.transform).transform;
        model.gameObject.AddComponent<Animator>().runtimeAnimatorController = Controller(attackEvent);
        var shooter = model.gameObject.AddComponent<BulletSequencer>().Set("owner", go);
        shooter.bulletLayer = 1 << layer;
        shooter.defaultBullet = "EnemyBullet";
        var muzzle = new GameObject("Muzzle").transform;
        muzzle.SetParent(model, false);
        muzzle.localPosition = new Vector3(0f, 1f, size * 0.5f);
        shooter.Set("defaultEmitter", muzzle).Set("defaultForward", Vector3.forward).emitters.Add(new EmitterInfo { transform = muzzle });
        go.AddComponent<CharacterEffects>().Set("rendererParent", model);
        go.AddComponent<BehaviorTree>().ExternalBehavior = Tree(tree);
        return go.AddComponent<Enemy>();
    }

    // Idle first; the attack, when it has the event, fires the boss's pattern halfway (BulletPatternPlayer.ShootBullet).
    static RuntimeAnimatorController Controller(bool attackEvent)
    {
        var controller = new RuntimeAnimatorController();
        foreach (var (state, length, loop) in new[] { ("Idle", 1f, true), ("Walk", 0.5f, true), ("Attack", 0.6f, false), ("Hit", 0.3f, false), ("Die", 1f, false) })
            controller.states.Add(new AnimatorState { name = state, length = length, loop = loop });
        if (attackEvent)
            controller.states[2].events.Add(new AnimatorStateEvent { normalizedTime = 0.5f, functionName = "ShootBullet" });
        return controller;
    }

    // On a hit, the actions given: the tree's first branch, a hit aborting whichever later branch runs.
    static Task Flinch(params Task[] actions)
    {
        var flinch = new Sequence { abortType = AbortType.LowerPriority, children = { new IsHit { ignoreAnimatorStates = new List<SharedString>() } } };
        flinch.children.AddRange(actions);
        return flinch;
    }

    static Task Play(string state, bool waiting) { return new PlayAnimator { stateName = state, waiting = waiting }; }
    static Task Ready() { return new CheckCooltime { name = "Shoot" }; }
    static Task Cooltime() { return new StartCooltime { name = "Shoot" }; }
    static Task Shoot(string pattern) { return new ShootBullet { emitter = "Muzzle", bulletPattern = Pattern(pattern) }; }

    // A pattern script asset: named as its class.
    static SharedObject Pattern(string className) { return new TextAsset("") { name = className }; }
}
