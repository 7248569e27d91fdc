using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Actions;
using BehaviorTasks.Conditionals;
using UnityEngine;
using static SceneObjects;

// The hero as its prefab would hold it: body, motor, health, the named timers and stats, input, bag, picker,
// powerups, HUD and wind; a shooter child with its bullet sequencer, timers and the default gun; a sword child.
// Its behaviour tree asset, built from the project's own tasks. Its default gun is one of the item assets.
public static class HeroContent
{
    public static Hero Build(ItemManager items)
    {
        int layer = LayerMask.NameToLayer("Hero");
        var go = new GameObject("Hero");
        go.layer = layer;
        var collider = New<BoxCollider>("Collider", go.transform);
        collider.gameObject.layer = layer;
        collider.center = new Vector3(0f, 0.5f, 0f);
        collider.size = new Vector3(0.8f, 1f, 0.8f);
        var model = New<MeshRenderer>("Model", go.transform).transform;
        go.AddComponent<CharacterMotor>();
        go.AddComponent<HealthPoint>();
        // The roll's cool-down, from its start (the hero's RollCoolTimer), and the roll's own length.
        Timer(go, "Roll", 0.8f);
        Timer(go, "Rolling", 0.3f);
        Timer(go, "Bomb", 1f);
        Timer(go, "InvincibleByHit", 1f);
        Stat(go, "MoveSpeed", 6f);
        Stat(go, "RollSpeed", 14f);
        Stat(go, "GoldFind", 1f);
        go.AddComponent<InputSituation>();
        var effects = go.AddComponent<CharacterEffects>().Set("rendererParent", model);
        foreach (var type in new[] { typeof(HeroBody), typeof(HeroBag), typeof(HeroPicker), typeof(HeroPowerup), typeof(HeroWindZoneController) })
            go.AddComponent(type);
        go.AddComponent<HeroHUD>().reloadingBar = New<RectTransform>("ReloadingBar", go.transform);
        var hero = go.AddComponent<Hero>().Set("characterEffects", effects).Set("modelTr", model).Set("colliderGo", collider.gameObject);

        var shooter = New<BulletSequencer>("Shooter", go.transform).Set("owner", go);
        shooter.bulletLayer = 1 << layer;
        Timer(shooter.gameObject, "Shoot", 0.3f);
        Timer(shooter.gameObject, "Reload", 1f);
        var gunPivot = new GameObject("GunPivot").transform;
        gunPivot.SetParent(shooter.transform, false);
        gunPivot.localPosition = new Vector3(0.25f, 0.6f, 0f);
        shooter.gameObject.AddComponent<HeroShooter>().Set("defaultGun", items.itemResources.Find(r => r.name == "DefaultGun")).Set("gunPivot", gunPivot);

        var sword = New<HeroSword>("Sword", go.transform);
        sword.transform.localPosition = new Vector3(0f, 0.5f, 0.6f);
        Timer(sword.gameObject, "Melee", 0.3f);
        sword.meleePivot = sword.transform;
        sword.melee = Prefab("Melee");

        go.AddComponent<BehaviorTree>().ExternalBehavior = SceneObjects.Tree(Tree());
        return hero;
    }

    public static void Timer(GameObject go, string name, float cooltime)
    {
        var timer = go.AddComponent<CoolTimer>();
        timer.name = name;
        timer.cooltime = timer.elapsedTime = cooltime;
    }

    static void Stat(GameObject go, string name, float point)
    {
        go.AddComponent<StatPoint>().Set("name", name).Set("point", point).Set("maxPoint", point);
    }

    // Each tick every branch runs in turn; a branch is its conditions, then its actions.
    static Task Tree()
    {
        SharedVector2 move = new SharedVector2(), aim = new SharedVector2();
        SharedFloat speed = new SharedFloat(), gunChange = new SharedFloat();
        return Sequence(
            // Hit: invincible and blinking while InvincibleByHit runs.
            Branch(new IsHeroHit(), Body(SetHeroBodyValue_bool.VariableType.INVINCIBLE, true), new MakeBlink { controlType = MakeBlink.ControllType.PLAY }, Start("InvincibleByHit")),
            Branch(Ended("InvincibleByHit"), Body(SetHeroBodyValue_bool.VariableType.INVINCIBLE, false), new MakeBlink { controlType = MakeBlink.ControllType.STOP }),
            // Roll: fast along the move direction, passing bullets, while Rolling runs; the next once Roll has cooled.
            Branch(Pressed(CheckInputValue_bool.VariableType.ROLL), Ready("Roll"), Move(move, "RollSpeed", speed), Body(SetHeroBodyValue_bool.VariableType.PASS_BULLETS, true),
                Start("Rolling"), Start("Roll")),
            Branch(Ended("Rolling"), Body(SetHeroBodyValue_bool.VariableType.PASS_BULLETS, false)),
            Branch(Ready("Rolling"), Move(move, "MoveSpeed", speed)),
            Branch(new SetByInputValue_Vector2 { variable = SetByInputValue_Vector2.VariableType.AIM_DIRECTION, targetVariable = aim }, new MoveCharacterMotorRotation { direction = aim }),
            Branch(Pressed(CheckInputValue_bool.VariableType.FIRE), Ready("Shoot"), Ready("Reload"), new CheckMagazine { variable = CheckMagazine.StateType.IS_EMPTY, checkValue = false },
                new ShootByShooter { aimDirection = aim }, Start("Shoot")),
            // Reload on an empty magazine or the reload button.
            Branch(new Selector { children = { new CheckMagazine { variable = CheckMagazine.StateType.IS_EMPTY }, Pressed(CheckInputValue_bool.VariableType.RELOAD) } }, new ReloadGun()),
            Branch(Pressed(CheckInputValue_bool.VariableType.MELEE), Ready("Melee"), new SetActiveSword { value = true }, new ThrowSword(), Start("Melee")),
            Branch(Ended("Melee"), new SetActiveSword { value = false }),
            Branch(Pressed(CheckInputValue_bool.VariableType.INTERACT), new InteractWithPicker()),
            // Bomb: one from the bag, blowing up the enemies around.
            Branch(Pressed(CheckInputValue_bool.VariableType.BOMB), Ready("Bomb"), new CheckBag { variable = CheckBag.VariableType.BOMB, op = ComparisonOpUtil.OpType.GREATER, checkValue = 0 },
                new ChangeBag { variable = ChangeBag.VariableType.BOMB, op = ChangeBag.OpType.ADD, value = -1 },
                new SpawnParticle { name = "BombParticle", position = Vector3.zero, rotation = Vector3.zero, coordType = SpawnParticle.CoordType.RELATIVE },
                new AffectExplosion { relativePosition = Vector3.zero, radius = 4f, damage = 10f }, Start("Bomb")),
            // Gun change: once each time the axis is pushed.
            Branch(new CheckInputChanged { variable = CheckInputChanged.VariableType.GUN_CHANGE },
                new CheckInputValue_float { variable = CheckInputValue_float.VariableType.GUN_CHANGE, op = ComparisonOpUtil.OpType.NOT_EQUAL, checkValue = 0f },
                new SetByInputValue_float { targetVariable = gunChange }, new ChangeGun { changeValue = gunChange }));
    }

    public static Task Sequence(params Task[] tasks) { return new Sequence { children = new List<Task>(tasks) }; }
    public static Task Branch(params Task[] tasks) { return new ReturnSuccess { children = { Sequence(tasks) } }; }
    static Task Pressed(CheckInputValue_bool.VariableType input) { return new CheckInputValue_bool { variable = input, checkValue = true }; }
    public static Task Ready(string timer) { return new CheckCooltime { name = timer }; }
    public static Task Start(string timer) { return new StartCooltime { name = timer }; }
    // The frame the timer has run out.
    static Task Ended(string timer) { return Sequence(new CheckCooltimeChanged { name = timer }, Ready(timer)); }
    static Task Body(SetHeroBodyValue_bool.VariableType variable, bool value) { return new SetHeroBodyValue_bool { variable = variable, value = value }; }

    static Task Move(SharedVector2 move, string stat, SharedFloat speed)
    {
        return Sequence(new SetByInputValue_Vector2 { variable = SetByInputValue_Vector2.VariableType.MOVE_DIRECTION, targetVariable = move },
            new SetByStatPoint { statName = stat, dstVariable = speed }, new SetCharacterMotorVelocity { direction = move, moveSpeed = speed });
    }
}
