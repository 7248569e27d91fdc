using System.Linq;
using BehaviorDesigner.Runtime;
using Backpack;
using UnityEngine;
using Xunit;

// Friends, the boss's entrance, NPC speech and lamps in the start program's GameScene, from seed 1: north of the
// start room lie a battle room, the boss lobby and the boss room; the shop is in the south.
public class FriendTests : PlayedGame
{
    // Walks north into the battle room, clears it, and shoots its cage open.
    Friend FreeFriend()
    {
        var room = Walk(1f, RoomType.BATTLE);
        while (!room.HasCleared())
        {
            Locator.Resolve<EnemyManager>().KillActiveEnemies();
            EngineLoop.Step();
        }
        var cage = Object.FindObjectsOfType<FriendCage>().Single(c => c.GetComponentInParent<Room>() == room);
        pad_.SetButton(2, true);
        for (int i = 0; i < 300 && cage.gameObject.activeSelf; ++i)
        {
            var aim = cage.transform.position - hero_.transform.position;
            pad_.SetAxis(10, aim.x);
            pad_.SetAxis(11, aim.z);
            EngineLoop.Step();
        }
        pad_.SetButton(2, false);
        Assert.False(cage.gameObject.activeSelf);
        return Object.FindObjectsOfType<Friend>().OrderBy(f => (f.transform.position - cage.transform.position).sqrMagnitude).First();
    }

    static string Bubble()
    {
        return Object.FindObjectOfType<SpeechBubble>().GetComponentInChildren<TMPro.TMP_Text>().text;
    }

    [Fact]
    public void AFriendShotFreeFromItsCageFollowsTheHeroIntoTheNextRoom()
    {
        var friend = FreeFriend();
        Assert.True(Locator.Resolve<FriendManager>().IsPrimary(friend));
        Assert.Contains(Bubble(), new[] { "Thanks for saving me!", "I'll follow you." });

        var lobby = Walk(1f, RoomType.BOSS_LOBBY);
        EngineLoop.Step(50);
        var position = friend.transform.position;
        Assert.True(lobby.Bounds.Contains(new Vector3(position.x, 0f, position.z)), position.ToString());
        Assert.InRange((position - hero_.transform.position).magnitude, 0f, 3f);
        // Near the hero, who stands still, it stands still.
        EngineLoop.Step(10);
        Assert.Equal(position, friend.transform.position);
    }

    [Fact]
    public void ThePrimaryFriendChargesTheHerosAttackerAndExplodes()
    {
        var friend = FreeFriend();
        EngineLoop.Step(50);
        var start = friend.transform.position;
        var attacker = new GameObject("Attacker");
        attacker.transform.position = start + new Vector3(6f, 0f, 0f);
        hero_.MakeDamage(attacker, 1f, Vector3.right);
        EngineLoop.Step(10);
        Assert.True(friend.transform.position.x > start.x + 2f);
        // It blows up against the wall behind: the screen ripples, and it is spent, no longer the one that answers.
        EngineLoop.Step(30);
        Assert.True(Locator.Resolve<ScreenRipple>().enabled);
        Assert.False(Locator.Resolve<FriendManager>().IsPrimary(friend));
    }

    [Fact]
    public void TheBossesEntrancePausesPlayAndTheFriendsUntilTheSkipButton()
    {
        var friend = FreeFriend();
        var room = Walk(1f, RoomType.BOSS);
        Assert.IsType<GameDirectionState>(game_.CurrentState);
        var entrance = room.GetComponentInChildren<Slate.Cutscene>();
        Assert.True(entrance.isActive);
        // The links its asset kept as paths: the wave the boss came in.
        Assert.Same(room.Bosses[0].transform.parent.gameObject, entrance.groups[0].actor);
        Assert.False(friend.GetComponent<BehaviorTree>().enabled);
        var position = hero_.transform.position;
        pad_.SetAxis(0, 1f);
        EngineLoop.Step(10);
        Assert.Equal(position, hero_.transform.position);

        Press(5);
        Assert.IsType<GamePlayState>(game_.CurrentState);
        Assert.False(entrance.isActive);
        Assert.True(friend.GetComponent<BehaviorTree>().enabled);
        EngineLoop.Step(10);
        Assert.True(hero_.transform.position.x > position.x + 0.5f);
    }

    [Fact]
    public void TheShopkeeperGreetsTheHeroInItsSpeechBubble()
    {
        var shop = rooms_.Rooms.Single(r => r.RoomEdit.type == RoomType.SHOP);
        hero_.transform.position = shop.FindCenterFloorWorldPos();
        EngineLoop.Step(20);
        Assert.Contains(Bubble(), new[] { "Welcome!", "Take a look around.", "Gold first, goods later." });
        // It hides the line after its time.
        var bubble = Object.FindObjectOfType<SpeechBubble>();
        EngineLoop.Step(150);
        Assert.False(bubble.gameObject.activeSelf);
    }

    [Fact]
    public void ALampLoadedFromItsSavedSettingsFlickers()
    {
        var lamp = Object.FindObjectsOfType<LampLight>().Single(l => l.GetComponentInParent<Room>() == rooms_.GetActiveRoom());
        Assert.Equal(new Color(1f, 0.8f, 0.5f, 1f), lamp.targetLight.color);
        Assert.Same(Object.FindObjectOfType<ObjectPoolForCustomSerialize>().GetObj<Flare>("LampFlare"), lamp.targetLight.flare);
        var seen = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 50; ++i)
        {
            EngineLoop.Step();
            seen.Add(lamp.targetLight.intensity);
            Assert.InRange(lamp.targetLight.intensity, 0.8f, 2.2f);
        }
        Assert.True(seen.Count > 30);
    }
}
