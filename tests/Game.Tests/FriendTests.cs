using System.Linq;
using BehaviorDesigner.Runtime;
using Rewired;
using UnityEngine;
using Xunit;

// Friends, cutscenes, NPC speech and lamps in the start program's GameScene, from seed 1: the start room at
// the top, battle room %1 (a cage at (11, -14)) below it, the shop below that, all on one line along x = 6.
public class FriendTests
{
    readonly Player pad_ = ReInput.players.GetPlayer(0);
    Hero hero_;

    public FriendTests()
    {
        EngineLoop.Reset();
    }

    // The player started, any button on the intro screen, the GameScene on.
    void EnterGame()
    {
        Program.Start(1);
        EngineLoop.Step(150);
        Press(5);
        EngineLoop.Step(3);
        hero_ = Backpack.Locator.Resolve<Hero>();
    }

    void Press(int button)
    {
        pad_.SetButton(button, true);
        EngineLoop.Step();
        pad_.SetButton(button, false);
        EngineLoop.Step();
    }

    void Move(float x, float y, int frames)
    {
        pad_.SetAxis(0, x);
        pad_.SetAxis(1, y);
        EngineLoop.Step(frames);
        pad_.SetAxis(0, 0f);
        pad_.SetAxis(1, 0f);
        EngineLoop.Step();
    }

    static string State()
    {
        return Object.FindObjectOfType<GameContext>().CurrentState.GetType().Name;
    }

    static Room ActiveRoom()
    {
        return Backpack.Locator.Resolve<RoomManager>().GetActiveRoom();
    }

    // Skips the intro, walks into the battle room and shoots its cage open.
    Friend FreeFriend()
    {
        EnterGame();
        Press(5);
        Move(0f, -1f, 150);
        var cage = Object.FindObjectsOfType<FriendCage>().Single(c => c.GetComponentInParent<Room>() == ActiveRoom());
        var aim = cage.transform.position - hero_.transform.position;
        pad_.SetAxis(10, aim.x);
        pad_.SetAxis(11, aim.z);
        pad_.SetButton(2, true);
        EngineLoop.Step(150);
        pad_.SetButton(2, false);
        Assert.False(cage.gameObject.activeSelf);
        return Object.FindObjectsOfType<Friend>().OrderBy(f => (f.transform.position - cage.transform.position).sqrMagnitude).First();
    }

    [Fact]
    public void AFriendShotFreeFromItsCageFollowsTheHeroIntoTheNextRoom()
    {
        var friend = FreeFriend();
        Assert.True(Backpack.Locator.Resolve<FriendManager>().IsPrimary(friend));
        Assert.Contains(Object.FindObjectOfType<SpeechBubble>().GetComponentInChildren<TMPro.TMP_Text>().text, new[] { "Thanks for saving me!", "I'll follow you." });

        Move(0f, 1f, 160);
        Assert.Equal(RoomType.START, ActiveRoom().RoomEdit.type);
        EngineLoop.Step(50);
        var position = friend.transform.position;
        Assert.True(ActiveRoom().Bounds.Contains(new Vector3(position.x, 0f, position.z)), position.ToString());
        Assert.InRange((position - hero_.transform.position).magnitude, 0f, 8f);
    }

    [Fact]
    public void ThePrimaryFriendChargesTheHerosAttackerAndExplodes()
    {
        var friend = FreeFriend();
        var start = friend.transform.position;
        var attacker = new GameObject("Attacker");
        attacker.transform.position = start + new Vector3(6f, 0f, 0f);
        hero_.MakeDamage(attacker, 1f, Vector3.right);
        EngineLoop.Step(10);
        Assert.True(friend.transform.position.x > start.x + 2f);
        // It blows up against the wall behind: the screen ripples, and it is spent, no longer the one that answers.
        EngineLoop.Step(30);
        Assert.True(Backpack.Locator.Resolve<ScreenRipple>().enabled);
        Assert.False(Backpack.Locator.Resolve<FriendManager>().IsPrimary(friend));
    }

    [Fact]
    public void TheIntroCutscenePausesPlayUntilTheSkipButton()
    {
        EnterGame();
        var intro = Object.FindObjectOfType<CutsceneStarter>().cutscene;
        Assert.Equal("GameDirectionState", State());
        Assert.True(intro.isActive);
        // The linker has given the cutscene back its links to the hero.
        Assert.Same(hero_.gameObject, intro.groups[0].actor);
        var start = hero_.transform.position;
        Move(1f, 0f, 20);
        Assert.Equal(start, hero_.transform.position);
        Assert.All(Object.FindObjectsOfType<Friend>(), f => Assert.False(f.GetComponent<BehaviorTree>().enabled));

        Press(5);
        Assert.Equal("GamePlayState", State());
        Assert.False(intro.isActive);
        Move(1f, 0f, 20);
        Assert.True(hero_.transform.position.x > start.x + 1f);
    }

    [Fact]
    public void TheHerosGameOverCutscenePlaysAndTheSkipButtonEndsIt()
    {
        EnterGame();
        Press(5);
        hero_.MakeDamage(null, hero_.Health, Vector3.forward);
        EngineLoop.Step();
        Assert.Equal("GameOverDirectionState", State());
        Assert.True(hero_.gameOverCutscene.gameObject.activeSelf && hero_.gameOverCutscene.isActive);

        Press(5);
        EngineLoop.Step(5);
        Assert.Equal("GameOverState", State());
    }

    [Fact]
    public void TheShopkeeperGreetsTheHeroInItsSpeechBubble()
    {
        EnterGame();
        Press(5);
        var shop = Backpack.Locator.Resolve<RoomManager>().Rooms.Single(r => !r.IsCorridor && r.RoomEdit.type == RoomType.SHOP);
        hero_.transform.position = shop.FindCenterFloorWorldPos();
        EngineLoop.Step(20);
        var bubble = Object.FindObjectOfType<SpeechBubble>();
        Assert.Contains(bubble.GetComponentInChildren<TMPro.TMP_Text>().text, new[] { "Welcome!", "Take a look around.", "Gold first, goods later." });
        // It hides the line after its time.
        EngineLoop.Step(150);
        Assert.False(bubble.gameObject.activeSelf);
    }

    [Fact]
    public void ALampLoadedFromItsSavedSettingsFlickers()
    {
        EnterGame();
        var lamp = Object.FindObjectsOfType<LampLight>().Single(l => l.GetComponentInParent<Room>() == ActiveRoom());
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
