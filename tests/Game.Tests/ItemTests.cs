/*
 * Builds a minimal item world by hand: an ItemManager with four resources, a hero with its
 * components, the registered services and the pools. It then exercises item actions one by one:
 * heart, key, powerup, gun, chest, gold, shop, random selection and NPC speech. The constructor's
 * order is required: layers first, services registered and pools made, then the ItemManager
 * initialized before the hero. Interact stands in for the hero's input by running its behaviour
 * task directly.
 */
using System.Collections.Generic;
using BehaviorTasks.Actions;
using ObjectPool;
using Outliner;
using TMPro;
using UnityEngine;
using Xunit;
using static TestScene;

public class ItemTests
{
    readonly ItemManager items_;
    readonly Hero hero_;
    readonly HeroBag bag_;

    // A hero as Hero.Initialize expects it (bag, picker, powerups, HP 4 of 5, move speed; a shooter with its
    // timers and bullet sequencer), the services the item code resolves, and the pooled prefabs.
    public ItemTests()
    {
        EngineLoop.Reset();
        // Layers are initialized first because the chest test reads Layers.ObjectLayer.
        new GameObject("Layers").AddComponent<Layers>().Initialize();
        items_ = new GameObject("Items").AddComponent<ItemManager>();
        // The gun resource gets an inactive prefab carrying DefaultGun for the shooter to use once
        // picked up.
        var gun = Resource<GunResource>("Pistol", ItemClass.A, "GunItemAction");
        gun.gunPrefab = new GameObject("Pistol", typeof(DefaultGun));
        gun.gunPrefab.SetActive(false);
        items_.itemResources.AddRange(new ItemResource[] {
            Resource<ItemResource>("Heart", ItemClass.CONSUMABLE, "HeartItemAction"),
            Resource<ItemResource>("Key", ItemClass.CONSUMABLE, "KeyItemAction"),
            Resource<ItemResource>("RollerSkatePowerup", ItemClass.B, "PowerupItemAction"),
            gun,
        });
        hero_ = new GameObject("Hero").AddComponent<Hero>();
        var content = new GameObject("Content").AddComponent<ContentDataManager>();
        // The content data supplies values such as shop prices, including the class-B price of 20
        // used below.
        content.defaultData = DataFiles.Load("ContentData.json");
        content.Initialize();
        Register(hero_, items_, content, new GameObject("Camera").AddComponent<ActionCamera>(),
            new GameObject("Spawner").AddComponent<ObjectSpawner>(), new GameObject("Sounds").AddComponent<SoundResourceManager>(),
            new GameObject("Bullets").AddComponent<BulletSpawnerManager>(), new GameObject("Bubbles").AddComponent<SpeechBubbleSystem>());

        // HP starts at 4 so a heart can heal once, up to the maximum of 5.
        hero_.gameObject.AddComponent<HealthPoint>().Point = 4f;
        // The StatPoint's name "MoveSpeed" is what hero_.MoveSpeed is read through in the tests.
        hero_.gameObject.AddComponent<StatPoint>().name = "MoveSpeed";
        bag_ = hero_.gameObject.AddComponent<HeroBag>();
        hero_.gameObject.AddComponent<HeroPicker>();
        hero_.gameObject.AddComponent<HeroPowerup>();
        var shooter = new GameObject("Shooter", typeof(BulletSequencer));
        shooter.transform.SetParent(hero_.transform, false);
        // The two timers are told apart only by their names, "Shoot" and "Reload".
        shooter.AddComponent<CoolTimer>().name = "Shoot";
        shooter.AddComponent<CoolTimer>().name = "Reload";
        shooter.AddComponent<HeroShooter>();

        GameScene.Pools();

        // The item manager is initialized before the hero.
        items_.Initialize();
        hero_.Initialize();
    }

    static T Resource<T>(string name, ItemClass itemClass, string actionName) where T : ItemResource
    {
        var resource = ScriptableObject.CreateInstance<T>();
        resource.name = name;
        resource.itemClass = itemClass;
        resource.actionName = actionName;
        // The mesh is named after the item, so tests can identify a shown model by its mesh name.
        resource.itemModel = new Mesh { name = name };
        return resource;
    }

    // The hero's interact input, through its tree's task.
    void Interact()
    {
        // A frame first lets the picker see nearby items. OnAwake must run before OnUpdate so the
        // task has its components.
        EngineLoop.Step();
        var task = new InteractWithPicker { GameObject = hero_.gameObject };
        task.OnAwake();
        task.OnUpdate();
    }

    [Fact]
    public void TouchingAHeartHealsOnlyBelowMaxHealth()
    {
        var heart = items_.SpawnItemObject("Heart");
        Assert.NotNull(heart.GetComponent<AutoItem>());
        EngineLoop.Step();
        // The first heart heals from 4 to the maximum of 5 and is used up.
        Assert.Equal(5f, hero_.Health);
        Assert.False(heart.activeSelf);

        heart = items_.SpawnItemObject("Heart");
        EngineLoop.Step(10);
        Assert.Equal(5f, hero_.Health);
        // At full health the second heart is left active.
        Assert.True(heart.activeSelf);
    }

    [Fact]
    public void TouchingAKeyPutsItInTheBagAndPopsItsModelAboveTheHero()
    {
        items_.SpawnItemObject("Key");
        EngineLoop.Step();
        Assert.Equal(1, bag_.keys.Value);
        var effect = hero_.GetComponentInChildren<AutoItemEffect>();
        Assert.Equal("Key", effect.GetComponentInChildren<MeshFilter>().sharedMesh.name);
        EngineLoop.Step(70);
        // The key effect above the hero is gone within 70 frames.
        Assert.False(effect.gameObject.activeSelf);
    }

    [Fact]
    public void APowerupIsHighlightedAndRaisesItsStatWhenTheHeroInteracts()
    {
        var item = items_.SpawnItemObject("RollerSkatePowerup");
        Assert.NotNull(item.GetComponent<InteractableItem>());
        EngineLoop.Step();
        // After a frame near the hero the powerup is outlined, and the stat is still unchanged.
        Assert.True(item.GetComponent<OutlineObject>().enabled);
        Assert.Equal(1f, hero_.MoveSpeed.Scale);

        Interact();
        Assert.Equal(1.2f, hero_.MoveSpeed.Scale, 4);
        Assert.Single(hero_.GetHeroComponent<HeroPowerup>().ActivePowerups);
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void APickedUpGunIsEquippedLoaded()
    {
        var shooter = hero_.GetHeroComponent<HeroShooter>();
        Assert.Null(shooter.CurrentGun);
        items_.SpawnItemObject("Pistol");
        Interact();
        Assert.Equal("Pistol", shooter.CurrentGun.name);
        Assert.Equal(1, shooter.AcquiredGunCount);
        // A freshly equipped pistol holds 10 loaded bullets.
        Assert.Equal(10f, shooter.LoadedBullets);
    }

    [Fact]
    public void AChestOpensOnlyWithItsKeyAndDropsAnItemOfItsClassInTheHerosRoom()
    {
        var room = new GameObject("ChestRoom").AddComponent<Room>();
        // The child named "Objects" is what GetObjectParent is expected to return.
        new GameObject("Objects").transform.SetParent(room.transform, false);
        var rooms = new GameObject("Rooms").AddComponent<RoomManager>();
        Register(rooms);
        // The hero stands in that room.
        rooms.Set("activeRoom_", room);
        var chest = new GameObject("Chest", typeof(DestructiveObject));
        chest.layer = Layers.ObjectLayer;
        var controller = new RuntimeAnimatorController();
        controller.states.Add(new AnimatorState { name = "Closed", loop = true });
        controller.states.Add(new AnimatorState { name = "Open" });
        // The Open state raises ShowKey at 30% of its time and OnOpen at 90%.
        controller.states[1].events.Add(new AnimatorStateEvent { normalizedTime = 0.3f, functionName = "OnEvent", stringParameter = "ShowKey" });
        controller.states[1].events.Add(new AnimatorStateEvent { normalizedTime = 0.9f, functionName = "OnEvent", stringParameter = "OnOpen" });
        var animator = chest.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        var key = new GameObject("KeyModel");
        key.transform.SetParent(chest.transform, false);
        // The values pair with the field names by index, so both arrays must keep the same order.
        var serialized = new object[] { chest.AddComponent<BoxCollider>(), animator, key, chest.GetComponent<DestructiveObject>() };
        var fields = new[] { "viewCollider", "animator", "keyModel", "destructiveObject" };
        var component = chest.AddComponent<Chest>();
        for (int i = 0; i < fields.Length; ++i)
            component.Set(fields[i], serialized[i]);
        component.requiredKeys = 1;

        Interact();
        EngineLoop.Step(60);
        // With no key, nothing happens: the key model stays hidden and no item drops.
        Assert.False(key.activeSelf);
        Assert.Null(room.GetObjectParent().GetComponentInChildren<InteractableItem>());

        bag_.IncreaseKey(1);
        Interact();
        Assert.Equal(0, bag_.keys.Value);
        EngineLoop.Step(60);
        Assert.True(key.activeSelf);
        var item = room.GetObjectParent().GetComponentInChildren<InteractableItem>();
        Assert.Equal("RollerSkatePowerup", item.itemName);
        // The drop is placed 4 units from the chest's collider centre, checked to 3 decimals.
        Assert.Equal(4f, Vector3.Distance(item.transform.position, chest.GetComponent<Collider>().bounds.center), 3);
    }

    [Fact]
    public void SprinkledGoldFliesToTheHeroAndFillsTheBag()
    {
        // Three gold are sprinkled 2 units off on x and z, and 40 frames let all three reach the
        // hero.
        GoldSprinkler.SprinkleGold(hero_.transform.position + new Vector3(2f, 0f, 2f), 3, 5f);
        EngineLoop.Step(40);
        Assert.Equal(3, bag_.golds.Value);
    }

    [Fact]
    public void AShopItemIsBoughtOnlyWithItsPriceInGold()
    {
        var item = items_.SpawnShopItemObject("RollerSkatePowerup");
        bag_.IncreaseGold(15);
        Interact();
        // 15 gold is below the price of 20, so nothing is bought and no gold is taken.
        Assert.Equal(15, bag_.golds.Value);
        Assert.Empty(hero_.GetHeroComponent<HeroPowerup>().ActivePowerups);

        // Class B costs 20 (ContentData.json).
        bag_.IncreaseGold(10);
        Interact();
        // 15 + 10 = 25 gold, minus 20, leaves 5.
        Assert.Equal(5, bag_.golds.Value);
        Assert.Single(hero_.GetHeroComponent<HeroPowerup>().ActivePowerups);
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void ARandomItemIsOfTheClassAskedForWithConsumablesOnlyWhenAsked()
    {
        for (int i = 0; i < 20; ++i)
            Assert.Equal("RollerSkatePowerup", items_.SelectRandomItemName(ItemClass.B, false));
        // No resource is of class S, so the result is null.
        Assert.Null(items_.SelectRandomItemName(ItemClass.S, false));
        var names = new HashSet<string>();
        for (int i = 0; i < 50; ++i)
            names.Add(items_.SelectRandomItemName(ItemClass.B, true));
        Assert.Equal(new[] { "Heart", "Key", "RollerSkatePowerup" }, new SortedSet<string>(names));
    }

    [Fact]
    public void AnNPCSaysALocalizedLineInItsBubbleForTheGivenTime()
    {
        var strings = new GameObject("Strings").AddComponent<LocalizedStrings>().Set("jsonAsset", DataFiles.Load("LocalizedStrings.json"));
        strings.Initialize();
        var npc = new GameObject("Shopkeeper", typeof(NPC));
        // The NPCSpeak task is run directly, as a behaviour tree would: OnAwake, then OnStart.
        var speak = new NPCSpeak { GameObject = npc, textId = "npc.shop.thanks", duration_sec = 1f };
        speak.OnAwake();
        speak.OnStart();
        var bubble = UnityEngine.Object.FindObjectOfType<SpeechBubble>();
        Assert.Equal("Thank you!", bubble.GetComponentInChildren<TextMeshProUGUI>().text);
        EngineLoop.Step(45);
        Assert.True(bubble.gameObject.activeSelf);
        // The bubble is still shown after 45 frames and gone by 65 frames, which brackets the
        // 1-second duration.
        EngineLoop.Step(20);
        Assert.False(bubble.gameObject.activeSelf);
    }
}
