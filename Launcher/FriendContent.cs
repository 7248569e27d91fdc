using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Actions;
using BehaviorTasks.Conditionals;
using FluidRendering;
using ObjectPool;
using Pathfinding;
using Slate;
using Slate.ActionClips;
using UnityEngine;
using static HeroContent;
using static SceneObjects;

// What the game's assets hold for friends, cutscenes and the rest: the cage the level puts in battle rooms and
// the friend it holds, with the friend's tree; the hero's game-over cutscene; the camera's fluid effect; the
// lamps, puddle, shopkeeper and boss's entrance the rooms place as free placables, and the scene's pool of the
// objects their saved settings name.
public static class FriendContent
{
    const string FRIEND = "Friend";

    public static void Build(Hero hero, Camera camera)
    {
        Pool.Register("FriendCage", Cage());
        Pool.Register(FRIEND, Friend());
        Pool.Register("FriendAppearParticle", Prefab("FriendAppearParticle", typeof(ParticleSystem)));

        // The hero's own cutscene, a child of its prefab, looking at the hero.
        var gameOver = new GameObject("GameOverCutscene");
        gameOver.transform.SetParent(hero.transform, false);
        hero.gameOverCutscene = Cutscene(gameOver, 2f);
        hero.gameOverCutscene.groups[0].actor = hero.gameObject;
        ((LookAt)hero.gameOverCutscene.groups[0].tracks[0].actions[0]).targetPosition.transform = hero.transform;

        var fluid = camera.gameObject.AddComponent<FluidRenderingEffect>();
        foreach (var field in new[] { "depthMaterial", "blendMaterial", "objectMaterial" })
            fluid.Set(field, new Material((Shader)null) { name = field });

        New<ObjectPoolForCustomSerialize>("ObjectPoolForCustomSerialize").Set("objList", new List<Object> { new Flare { name = "LampFlare" } });
        Furnish(LevelContent.Level);
    }

    // Breaks under five hits of the hero's bullets or sword, freeing the friend it holds. Placed in a room's
    // objects, it is sized in model units (16 a tile): a tile square, one and a half high.
    static GameObject Cage()
    {
        var go = Prefab("FriendCage", typeof(Rigidbody), typeof(BoxCollider), typeof(CharacterEffects));
        go.layer = LayerMask.NameToLayer("Object");
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<BoxCollider>().center = new Vector3(0f, 12f, 0f);
        go.GetComponent<BoxCollider>().size = new Vector3(16f, 24f, 16f);
        var effects = go.GetComponent<CharacterEffects>().Set("rendererParent", New<MeshRenderer>("Model", go.transform).transform);
        go.AddComponent<FriendCage>().Set("effects", effects).friendName = FRIEND;
        return go;
    }

    // It hovers (its model bobbing), clear of the floor. On the hero's layer: the hero's bullets pass through
    // it, and it through the hero.
    static GameObject Friend()
    {
        var go = Prefab(FRIEND, typeof(CharacterMotor), typeof(Vehicle), typeof(FollowSteering), typeof(PathSteering), typeof(NPC));
        go.layer = LayerMask.NameToLayer("Hero");
        go.GetComponent<Rigidbody>().useGravity = false;
        var collider = New<BoxCollider>("Collider", go.transform);
        collider.gameObject.layer = go.layer;
        collider.center = new Vector3(0f, 0.5f, 0f);
        collider.size = new Vector3(0.6f, 0.8f, 0.6f);
        go.GetComponent<FollowSteering>().speed = go.GetComponent<PathSteering>().movingSpeed = 6f;
        Timer(go, "Speak", 60f);
        go.AddComponent<BehaviorTree>().ExternalBehavior = Tree(FriendTree());
        go.AddComponent<Friend>().modelTr = New<MeshRenderer>("Model", go.transform).transform;
        return go;
    }

    // Freed, it thanks the hero. The primary friend answers a hit on the hero by rolling into the attacker and
    // blowing up, and is spent (the next friend becomes primary). Left far behind, it appears beside the hero.
    static Task FriendTree()
    {
        var master = new SharedVector3();
        return Sequence(
            Branch(Ready("Speak"), new NPCSpeak { textId = "npc.friend.rescued" }, Start("Speak")),
            Branch(new IsPrimaryFriend(), new IsHeroHit(), new RollAndExplode { explosionRadius = 2f }, new ShakeCamera { shakeLevel = ActionCameraShakeLevel.Strong },
                new PlayRipple { relativePosition = Vector3.zero }, new UnregisterFriend(), new SetCharacterMotorVelocity { direction = Vector2.zero, moveSpeed = 0f }),
            Branch(new CheckDistanceFromMaster { op = ComparisonOpUtil.OpType.GREATER, checkValue = 8f }, new SetByMasterPosition { targetVariable = master },
                new SpawnParticle { name = "FriendAppearParticle", position = master, rotation = Vector3.zero, coordType = SpawnParticle.CoordType.ABSOLUTE }, new TeleportToMaster()));
    }

    // A cutscene on go: the camera looking at its one group's actor.
    static Cutscene Cutscene(GameObject go, float length)
    {
        var cutscene = go.AddComponent<Cutscene>();
        cutscene.length = length;
        var group = New<CutsceneGroup>("Actor", go.transform);
        var track = New<CutsceneTrack>("Camera", group.transform);
        cutscene.groups.Add(group);
        group.tracks.Add(track);
        track.actions.Add(New<LookAt>("LookAt", track.transform));
        return cutscene;
    }

    // The boss's entrance, placed in its room: a cutscene started when the wave the boss comes in appears, the
    // camera on that wave. Its links into the room are kept as paths from the cutscene, restored when it loads.
    static FreePlacableBase BossEntrance()
    {
        const string WAVE = "./../../Enemies/Phase 0";
        var go = Prefab("BossEntrance");
        var cutscene = Cutscene(go, 2f);
        var linker = go.AddComponent<CutsceneObjectLinker>();
        linker.cutscene = cutscene;
        linker.Set("cutsceneGroupActorLinkers_", new List<CutsceneObjectLinker.CutsceneGroupActorLinker> { new CutsceneObjectLinker.CutsceneGroupActorLinker(0, WAVE) });
        linker.Set("actionClipLinkers_", new List<CutsceneObjectLinker.ActionClipLinker> {
            new CutsceneObjectLinker.ActionClipLinker(typeof(LookAt).FullName, new CutsceneObjectLinker.ActionClipIndexInfo(0, 0, 0), WAVE) });
        var starter = go.AddComponent<CutsceneStarter>();
        starter.cutscene = cutscene;
        starter.startType = CutsceneStarter.StartType.ON_ACTIVE;
        starter.target.Set("targetPath_", WAVE);
        return go.AddComponent<SimpleFreePlacable>();
    }

    // The rooms' free placables (once for each level asset): flickering lamps as the level editor set and saved
    // them, a puddle drawn by the fluid effect, the shopkeeper who greets the hero, the boss's entrance.
    static void Furnish(LevelData level)
    {
        var set = level.startRooms[0].config.freePlacableSet;
        if (set.FindPlacableInfo("Lamp") != null)
            return;
        // A lamp flickers about its prefab's intensity (it wakes before its saved settings load).
        var lamp = Prefab("Lamp", typeof(Light)).AddComponent<PlacableLight>();
        lamp.GetComponent<Light>().intensity = 1.5f;
        lamp.gameObject.AddComponent<LampLight>().frequency = 0.3f;
        set.Add(new FreePlacableInfo(lamp));
        var puddle = Prefab("Puddle", typeof(MeshRenderer), typeof(FluidObject)).AddComponent<SimpleFreePlacable>();
        puddle.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(new Shader { name = "Water" }) { name = "Water" } };
        set.Add(new FreePlacableInfo(puddle));
        var keeper = Prefab("Shopkeeper", typeof(NPC)).AddComponent<SimpleFreePlacable>();
        Timer(keeper.gameObject, "Speak", 5f);
        keeper.gameObject.AddComponent<BehaviorTree>().ExternalBehavior = Tree(Branch(new IsCloserToHero { closeDistance = 4f, checkSight = false }, Ready("Speak"),
            new NPCSpeak { textId = "npc.shop.greeting" }, Start("Speak")));
        set.Add(new FreePlacableInfo(keeper));

        var start = level.startRooms[0].placableMapSet.freePlacables;
        start.Add(Placed(lamp, new Vector3(2f, 2f, 9f), light => { light.color = new Color(1f, 0.8f, 0.5f, 1f); light.flare = ObjectPoolForCustomSerialize.instance.GetObj<Flare>("LampFlare"); }));
        start.Add(Placed(puddle, new Vector3(8f, 0f, 3f), null));
        level.shopRooms[0].placableMapSet.freePlacables.Add(Placed(lamp, new Vector3(2f, 2f, 9f), light => light.color = new Color(0.6f, 0.8f, 1f, 1f)));
        level.shopRooms[0].placableMapSet.freePlacables.Add(Placed(keeper, new Vector3(7.5f, 0f, 9f), null));
        var entrance = BossEntrance();
        level.bossRooms[0].config.freePlacableSet.Add(new FreePlacableInfo(entrance));
        level.bossRooms[0].placableMapSet.freePlacables.Add(Placed(entrance, new Vector3(12f, 0f, 10f), null));
    }

    // A piece as the level editor left it in a room: placed, set, and saved with the room.
    static FreePlacable_serializable Placed(FreePlacableBase template, Vector3 localPos, System.Action<Light> setLight)
    {
        // Under an inactive holder, as in the editor: the piece does not wake.
        var editor = new GameObject("Editor");
        editor.SetActive(false);
        var placed = Object.Instantiate(template, editor.transform);
        placed.name = template.name;
        placed.transform.localPosition = localPos;
        if (setLight != null)
            setLight(placed.GetComponent<Light>());
        var saved = new FreePlacable_serializable(placed);
        Object.DestroyImmediate(editor);
        return saved;
    }
}
