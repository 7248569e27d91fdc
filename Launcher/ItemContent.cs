using System.Collections.Generic;
using Outliner;
using UnityEngine;
using UnityEngine.Events;
using static SceneObjects;

// What the game's item assets would hold, in their plainest form: the item assets (the consumables, every gun
// with its prefab, every powerup named as its class), the pools of the bullets the guns fire, and the level's
// reward sets with the chest and the gold sprinkler they place.
public static class ItemContent
{
    // Powerups by class; a chest drops an item of its class, the shop prices by class.
    static readonly (ItemClass, string[])[] Powerups = {
        (ItemClass.A, new[] { nameof(BulletMagnifierPowerup), nameof(HeartPendantPowerup), nameof(StimpackPowerup) }),
        (ItemClass.B, new[] { nameof(EmptyHeartPendantPowerup), nameof(ImprovedBulletPowerup), nameof(JudoUniformPowerup), nameof(MetalDetectorPowerup) }),
        (ItemClass.C, new[] { nameof(ExtendedMagazinePowerup), nameof(EyeOfHwakPowerup), nameof(RollerSkatePowerup), nameof(WorkGlovesPowerup) }) };

    // The scene's ItemManager with every item asset.
    public static ItemManager Build()
    {
        var items = New<ItemManager>("ItemManager");
        foreach (var name in new[] { "Heart", "Key", "Bomb", "BeatCoin" })
            items.itemResources.Add(Item<ItemResource>(name, ItemClass.CONSUMABLE, name + "ItemAction"));
        foreach (var (itemClass, names) in Powerups)
            foreach (var name in names)
                items.itemResources.Add(Item<ItemResource>(name, itemClass, "PowerupItemAction"));
        // Class, shots a pull, spread (degrees), bullet speed, damage, magazine, reserve (endless when negative).
        items.itemResources.AddRange(new[] {
            Gun<DefaultGun>(ItemClass.D, 1, 0f, 3f, 1f, 10, -1),
            Gun<OldRevolver>(ItemClass.C, 1, 0f, 4f, 2f, 6, 60),
            Gun<PesticideSpray>(ItemClass.C, 5, 30f, 2f, 0.5f, 20, 160),
            Gun<OldShotgun>(ItemClass.B, 6, 40f, 3f, 1f, 2, 40),
            Gun<Crossbow>(ItemClass.B, 1, 0f, 5f, 3f, 1, 30),
            Gun<HolyShotgun>(ItemClass.A, 8, 30f, 3f, 1.5f, 4, 60),
            Gun<BeerLauncherGun>(ItemClass.A, 1, 10f, 2f, 1f, 30, 240) });

        foreach (var name in new[] { "DefaultBullet", "CrossbowBullet", "PesticideSprayBullet" })
            Bullet<DefaultBullet>(name);
        var beer = Bullet<BeerBullet>("BeerBullet");
        beer.viewTr = New<MeshRenderer>("View", beer.transform).transform;
        return items;
    }

    // A gun's prefab: its class, the barrel's end with the flash particle, the barrel light and its sound (the
    // default gun plays its own AudioSource with the DefaultGunShot clip, the others a SoundPlayer); its asset is
    // named as the prefab.
    static GunResource Gun<T>(ItemClass itemClass, int shootCount, float spread, float speed, float damage, int magazine, int maxBullets) where T : GunBase
    {
        var prefab = Prefab(typeof(T).Name, typeof(Light));
        var barrelEnd = New<ParticleSystem>("BarrelEnd", prefab.transform);
        // Within the hero's body, so that a shot at a wall the hero stands against starts outside the wall.
        barrelEnd.transform.localPosition = new Vector3(0f, 0f, 0.15f);
        var gun = prefab.AddComponent<T>().Set("barrelParticle", barrelEnd).Set("barrelLight", prefab.GetComponent<Light>()).Set("shootCount", shootCount)
            .Set("shotRange_degree", spread).Set("magazine", magazine).Set("maxBullets", maxBullets);
        if (gun is DefaultGun)
        {
            // The shot the sound resources hold, played on each shot only.
            var source = prefab.AddComponent<AudioSource>();
            source.clip = Resources.LoadAll<AudioClip>("Sound/DefaultGunShot")[0];
            source.playOnAwake = false;
            gun.Set("shotAudioSource", source);
        }
        else
            gun.Set("soundPlayer", prefab.AddComponent<SoundPlayer>());
        gun.barrelEnd = barrelEnd.transform;
        gun.bulletSpeed = speed;
        gun.damage = damage;
        var resource = Item<GunResource>(typeof(T).Name, itemClass, "GunItemAction");
        resource.gunPrefab = prefab;
        return resource;
    }

    // The level's reward sets: the chest that takes the chest room's dummy's place, of class A, B or C alike; the
    // shop's goods; a cleared battle room's reward, gold or an item. A zero chance takes what the others leave.
    public static void Rewards(LevelData level)
    {
        level.chestSet = Rewards((Chest(ItemClass.A), 0f), (Chest(ItemClass.B), 0f), (Chest(ItemClass.C), 0f));
        level.shopItemSet = Rewards(("Heart", 0f), ("Key", 0.2f), ("Bomb", 0.1f), (nameof(RollerSkatePowerup), 0.05f), (nameof(WorkGlovesPowerup), 0.05f),
            (nameof(MetalDetectorPowerup), 0.05f), ("OldRevolver", 0.05f), ("PesticideSpray", 0.05f), (nameof(ExtendedMagazinePowerup), 0.05f),
            (nameof(EyeOfHwakPowerup), 0.05f), (nameof(BulletMagnifierPowerup), 0.05f), (nameof(HeartPendantPowerup), 0.05f), (nameof(StimpackPowerup), 0.05f),
            ("HolyShotgun", 0.05f), ("BeerLauncherGun", 0.05f));
        var gold = Prefab("GoldSprinkler").AddComponent<GoldSprinkler>();
        gold.countMin = 5;
        gold.countMax = 10;
        level.battleRoomClearRewardSet = Rewards((gold.gameObject, 0.4f), ("Key", 0.2f), ("Bomb", 0.1f), ("OldRevolver", 0.1f),
            ("PesticideSpray", 0.1f), ("Heart", 0f));
    }

    // Each reward an item name or a prefab, listed as the asset lists them.
    static RewardSet Rewards(params (object, float)[] rewards)
    {
        var set = ScriptableObject.CreateInstance<RewardSet>();
        foreach (var (reward, chance) in rewards)
            set.rewardInfos.Add(new RewardSet.RewardInfo(reward as string ?? "", reward as GameObject, null, chance));
        return set;
    }

    // In model units, as the dummy it replaces: one key opens it, and its animator's "Open" state shows the key,
    // then has the chest drop an item of its class, through AnimatorEventHelper; shots or the sword break it.
    static GameObject Chest(ItemClass itemClass)
    {
        var go = Prefab("Chest", typeof(BoxCollider), typeof(Rigidbody), typeof(DestructiveObject), typeof(OutlineObject), typeof(AnimatorEventHelper));
        go.layer = LayerMask.NameToLayer("Object");
        var box = go.GetComponent<BoxCollider>();
        // Tall enough to stop the bullets, which fly one unit (16 model units) above the floor.
        box.size = new Vector3(12f, 24f, 12f);
        box.center = new Vector3(0f, 12f, 0f);
        go.GetComponent<Rigidbody>().isKinematic = true;
        var controller = new RuntimeAnimatorController();
        controller.states.Add(new AnimatorState { name = "Closed", loop = true });
        controller.states.Add(new AnimatorState { name = "Open", events = {
            new AnimatorStateEvent { normalizedTime = 0.3f, functionName = "SendEvent", stringParameter = "ShowKey" },
            new AnimatorStateEvent { normalizedTime = 0.9f, functionName = "SendEvent", stringParameter = "OnOpen" } } });
        var animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = controller;
        var chest = go.AddComponent<Chest>().Set("viewCollider", box).Set("animator", animator).Set("destructiveObject", go.GetComponent<DestructiveObject>())
            .Set("keyModel", New<MeshRenderer>("KeyModel", go.transform).gameObject);
        chest.requiredKeys = 1;
        chest.itemClass = itemClass;
        go.GetComponent<AnimatorEventHelper>().onEvent.Set("persistentCalls", new List<PersistentCall> { new PersistentCall { target = chest, methodName = "OnEvent" } });
        return go;
    }
}
