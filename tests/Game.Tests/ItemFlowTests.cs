/*
 * Plays item scenarios in the seed-1 game through the pad and the hero's bag: chest opening and
 * breaking, gun and powerup pickups, shop purchases and battle-room rewards. The constructor waits
 * out the opening frames so every test starts in play. Walking tests depend on frame counts that
 * carry the hero into the intended room.
 */
using System.Linq;
using Backpack;
using UnityEngine;
using Xunit;

// The items as the start program's GameScene holds them, from seed 1: the chest room to the right of the start
// room, a battle room below it and the shop below that.
public class ItemFlowTests : PlayedGame
{
    /// <summary>
    /// The hero's bag, read for the key and gold counts.
    /// </summary>
    readonly HeroBag bag_;

    /// <summary>
    /// Waits 50 frames so each test begins in the play state, and caches the bag.
    /// </summary>
    public ItemFlowTests()
    {
        EngineLoop.Step(50);
        bag_ = hero_.GetHeroComponent<HeroBag>();
    }

    // The stick held right for the frames.
    void WalkRight(int frames)
    {
        pad_.SetAxis(0, 1f);
        EngineLoop.Step(frames);
        // Releasing the stick and stepping once more lets the hero come to rest before the next
        // check.
        pad_.SetAxis(0, 0f);
        EngineLoop.Step();
    }

    Room Room(RoomType type)
    {
        // Takes the first room of that type the scene returns.
        return Object.FindObjectsOfType<Room>().First(r => r.RoomEdit.type == type);
    }

    // The item dropped at the hero's feet, then the interact button.
    void PickUp(string itemName)
    {
        Locator.Resolve<ItemManager>().SpawnItemObject(itemName).transform.position = hero_.transform.position;
        // One frame lets the hero notice the item before the button is pressed.
        EngineLoop.Step();
        Press(5);
    }

    [Fact]
    public void TheKeyOpensTheChestRoomsChestWhoseOpenStateDropsAnItem()
    {
        var room = Room(RoomType.CHEST);
        var chest = room.GetComponentInChildren<Chest>();
        // The chest comes from a prefab instance, not a hand-built object.
        Assert.Equal("Chest(Clone)", chest.name);
        bag_.IncreaseKey(1);

        // 160 frames to the right carry the hero from the start room into the chest room, close
        // enough to interact.
        WalkRight(160);
        Assert.Same(room, rooms_.GetActiveRoom());
        Press(5);
        // Opening spends the one key: 1 becomes 0.
        Assert.Equal(0, bag_.keys.Value);
        Assert.True(chest.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Open"));
        // 60 frames let the Open state run its events.
        EngineLoop.Step(60);

        Assert.True(chest.transform.Find("KeyModel").gameObject.activeSelf);
        var item = room.GetObjectParent().GetComponentInChildren<InteractableItem>();
        // The dropped item's class must match the class the chest is set to give.
        Assert.Equal(chest.itemClass, Locator.Resolve<ItemManager>().GetItemResource(item.itemName).itemClass);
    }

    [Fact]
    public void ShotsBreakTheUnopenedChestIntoABeatCoin()
    {
        var room = Room(RoomType.CHEST);
        WalkRight(140);
        Assert.Same(room, rooms_.GetActiveRoom());
        // Axis 10 aims right, at the chest. Three shots are fired 30 frames apart.
        pad_.SetAxis(10, 1f);
        for (int i = 0; i < 3; ++i)
        {
            Press(2);
            EngineLoop.Step(30);
        }

        // The includeInactive lookup still finds the chest once it is deactivated.
        Assert.False(room.GetComponentInChildren<Chest>(true).gameObject.activeInHierarchy);
        Assert.Equal("BeatCoin", room.GetObjectParent().GetComponentInChildren<AutoItem>().itemName);
    }

    [Theory]
    [InlineData("OldRevolver", "DefaultBullet", 1)]
    [InlineData("OldShotgun", "DefaultBullet", 6)]
    [InlineData("HolyShotgun", "DefaultBullet", 8)]
    [InlineData("Crossbow", "CrossbowBullet", 1)]
    [InlineData("BeerLauncherGun", "BeerBullet", 1)]
    [InlineData("PesticideSpray", "PesticideSprayBullet", 5)]
    public void APickedUpGunBecomesTheHerosGunAndFiresItsOwnBullets(string gun, string bullet, int count)
    {
        // count is the number of projectiles one press of fire spawns, for example 6 for
        // OldShotgun.
        PickUp(gun);
        Assert.Equal(gun, hero_.HeroShooter.CurrentGun.name);
        // The count is 2: the gun the hero starts with plus the one picked up.
        Assert.Equal(2, hero_.HeroShooter.AcquiredGunCount);

        pad_.SetAxis(11, 1f);
        Press(2);
        // Every projectile in the scene is counted, so nothing else may have fired.
        var bullets = Object.FindObjectsOfType<ProjectileBase>();
        Assert.Equal(count, bullets.Length);
        Assert.All(bullets, b => Assert.Equal(bullet + "(Clone)", b.name));
    }

    [Fact]
    public void EachTypedGunCommandChangesTheGunOnce()
    {
        PickUp("OldRevolver");
        PickUp("Crossbow");
        var shooter = hero_.HeroShooter;
        // Starting from slot 0, two "gun 1" commands must leave slot 1 selected, not move past it.
        shooter.Equip(0);

        Program.Command(new[] { "gun", "1" }, System.IO.TextWriter.Null);
        Program.Command(new[] { "gun", "1" }, System.IO.TextWriter.Null);
        Assert.Equal("Crossbow", shooter.CurrentGun.name);
    }

    [Fact]
    public void APickedUpPowerupChangesItsStatAndShowsInThePowerupStatus()
    {
        PickUp("RollerSkatePowerup");

        // Compared to 4 decimal places, since 1.2 is a float product.
        Assert.Equal(1.2f, hero_.MoveSpeed.Scale, 4);
        var shown = Assert.Single(Object.FindObjectsOfType<PowerupStatusItem>());
        Assert.Equal("RollerSkatePowerup", shown.ItemResource.name);
        Assert.Equal("RollerSkatePowerup", shown.GetComponentInChildren<MeshFilter>().sharedMesh.name);
    }

    [Fact]
    public void AnItemOfTheShopsAreaIsBoughtWithItsPriceInGold()
    {
        var shop = Room(RoomType.SHOP).GetComponentsInChildren<ShopItem>();
        Assert.Equal(6, shop.Length);
        // The hero before the key on sale, facing it.
        var key = shop.First(s => s.item.itemName == "Key");
        Assert.Equal(10, key.price);
        // The body and the transform are both set so they agree on the new spot. Axis 11 at -1
        // then faces the hero back toward the key.
        hero_.GetComponent<Rigidbody>().position = hero_.transform.position = key.transform.position + Vector3.forward;
        pad_.SetAxis(11, -1f);
        // 12 gold minus the price of 10 leaves the 2 checked below.
        bag_.IncreaseGold(12);
        EngineLoop.Step(2);

        Press(5);
        Assert.Equal(2, bag_.golds.Value);
        Assert.Equal(1, bag_.keys.Value);
        Assert.False(key.gameObject.activeSelf);
    }

    // The class A items and the two rarest powerups, which the shops of seeds 1, 2 and 13 offer between them.
    [Fact]
    public void TheShopsOfAFewSeedsSellTheItemsOfClassAAndTheRarestPowerups()
    {
        var wanted = new[] { "HolyShotgun", "BeerLauncherGun", "BulletMagnifierPowerup", "HeartPendantPowerup", "StimpackPowerup", "ExtendedMagazinePowerup", "EyeOfHwakPowerup" };
        var bought = new System.Collections.Generic.HashSet<string>();
        foreach (var seed in new[] { 1, 2, 13 })
        {
            // Each seed starts from a fresh engine. 130 frames and a press get the game into play.
            EngineLoop.Reset();
            Program.Start(seed);
            EngineLoop.Step(130);
            Press(5);
            var hero = Locator.Resolve<Hero>();
            // Items already bought under an earlier seed are skipped, so repeats across shops are
            // not bought twice.
            foreach (var item in Object.FindObjectsOfType<ShopItem>().Where(s => wanted.Contains(s.item.itemName) && !bought.Contains(s.item.itemName)))
            {
                var name = item.item.itemName;
                hero.GetComponent<Rigidbody>().position = hero.transform.position = item.transform.position + Vector3.forward;
                pad_.SetAxis(11, -1f);
                // Exactly the price is granted, so a purchase succeeds only if it costs that much.
                hero.GetHeroComponent<HeroBag>().IncreaseGold(item.price);
                EngineLoop.Step(2);
                Press(5);
                // A bought gun shows as the current gun, and a powerup shows by its type name.
                Assert.True(hero.HeroShooter.CurrentGun.name == name || hero.GetHeroComponent<HeroPowerup>().ActivePowerups.Any(u => u.GetType().Name == name), name);
                bought.Add(name);
            }
        }
        // Sorting makes purchase order irrelevant, and equality proves each wanted item was on
        // sale in one of the three shops.
        Assert.Equal(wanted.OrderBy(n => n), bought.OrderBy(n => n));
    }

    [Fact]
    public void AClearedBattleRoomPlacesItsRewardOnItsMiddleFloor()
    {
        var room = Walk(-1f, RoomType.BATTLE);
        // The object children are listed beforehand, so the reward is whatever appears after
        // clearing.
        var before = room.GetObjectParent().Cast<Transform>().ToList();
        room.ClearEnemies();
        EngineLoop.Step(2);

        // Exactly one new child must appear, and it must sit on the room's centre floor.
        var reward = Assert.Single(room.GetObjectParent().Cast<Transform>().Except(before));
        Assert.Equal(room.FindCenterFloorWorldPos(), reward.position);
    }
}
