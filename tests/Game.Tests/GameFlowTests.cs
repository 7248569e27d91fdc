/*
 * Plays the started game frame by frame through EngineLoop and a virtual pad, using the game_,
 * hero_, rooms_ and pad_ members that PlayedGame provides. It checks game-state transitions
 * (ready, play, dialogue, game over, restart) and what the hero and UI look like in each state.
 * The tests read state after a set number of steps, so changing frame timings can break them.
 */
using Backpack;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game as the start program plays it: IntroScene loaded, a button pressed, GameScene running.
public class GameFlowTests : PlayedGame
{
    [Fact]
    public void ReadyLeadsToPlayWithTheHeroStandingOnTheStartRoomsCentreFloor()
    {
        // 50 frames let the Ready state hand over to play.
        EngineLoop.Step(50);

        Assert.IsType<GamePlayState>(game_.CurrentState);
        // Ready had the camera follow the hero and the music play.
        Assert.Same(hero_.transform, Locator.Resolve<ActionCamera>().focusTarget);
        Assert.Equal("Test", BGMPlayer.Current.GetComponent<AudioSource>().clip.name);
        var start = rooms_.GetActiveRoom();
        Assert.Equal(RoomType.START, start.RoomEdit.type);
        // Placed when the level was made, before the rooms were initialized: on the floor tile at the room's middle.
        var position = hero_.transform.position;
        // The hero must be at floor height and within half a tile of the room centre on x and z.
        Assert.Equal(0f, position.y);
        Assert.InRange(position.x - start.Bounds.center.x, -0.5f, 0.5f);
        Assert.InRange(position.z - start.Bounds.center.z, -0.5f, 0.5f);
    }

    [Fact]
    public void TheActiveRoomIsTheOneTheHeroWalksInto()
    {
        var start = rooms_.GetActiveRoom();
        var door = start.Doors[0];
        // The door's placement rotation turns the tile offset (0, -1) into world tile directions,
        // and its x and y drive stick axes 0 and 1.
        var outward = RoomEdit.GetRotatedTilePos(0, -1, RoomEdit.GetPlacableRotation(door.transform));
        pad_.SetAxis(0, outward.x);
        pad_.SetAxis(1, outward.y);

        // The loop stops as soon as the active room changes, and gives up after 150 frames.
        for (int i = 0; i < 150 && rooms_.GetActiveRoom() == start; ++i)
            EngineLoop.Step();

        var entered = rooms_.GetActiveRoom();
        // The room entered must be one of the start room's neighbours, not just any room.
        Assert.Contains(start.NeighborRooms, n => n.room == entered);
        var position = hero_.transform.position;
        Assert.True(entered.Bounds.Contains(new Vector3(position.x, 0f, position.z)));
    }

    [Fact]
    public void AnOpenDialoguePausesPlayUntilItCloses()
    {
        var gunStatus = UIPanel.FindPanel<GunStatus>().GetComponent<RectTransform>();
        bool chosen = false;

        // The dialogue has a single choice, whose callback records that it was picked.
        Locator.Resolve<DialogueSystem>().Open(new[] { new DialogueSelector("OK", () => chosen = true) });
        EngineLoop.Step(30);
        Assert.IsType<GameDialogueState>(game_.CurrentState);
        Assert.Equal(new Vector2(0f, -200f), gunStatus.anchoredPosition);

        Press(5);
        Assert.True(chosen);
        Assert.IsType<GamePlayState>(game_.CurrentState);
        EngineLoop.Step(30);
        Assert.Equal(Vector2.zero, gunStatus.anchoredPosition);
    }

    [Fact]
    public void HeldRollEndsLettingBulletsHitAgainAndCoolsDownBeforeTheNext()
    {
        var body = hero_.GetHeroComponent<HeroBody>();
        pad_.SetAxis(0, 1f);
        pad_.SetButton(9, true);
        var passing = new System.Text.StringBuilder();
        for (int i = 0; i < 60; ++i)
        {
            EngineLoop.Step();
            // One character per frame: 'r' while bullets pass through the hero, '.' otherwise.
            passing.Append(body.passBullets ? 'r' : '.');
        }

        // Rolls of 0.3 s every 0.8 s while the button is held.
        Assert.Matches("^r{16}\\.{25}r{16}\\.{3}$", passing.ToString());
    }

    [Fact]
    public void DyingEndsTheGameAndRestartGoesBackToIntroScene()
    {
        // Damage equal to the current health is enough to kill.
        hero_.MakeDamage(null, hero_.Health, Vector3.forward);
        Assert.IsType<GameOverDirectionState>(game_.CurrentState);
        // The hero's cutscene plays, its hero still, until the skip button takes it to its last 0.1 s.
        Assert.True(hero_.gameOverCutscene.gameObject.activeSelf && hero_.gameOverCutscene.isActive);
        Assert.False(hero_.BTree.enabled);
        // After 20 frames the cutscene still holds the state, so only the skip button moves things
        // on.
        EngineLoop.Step(20);
        Assert.IsType<GameOverDirectionState>(game_.CurrentState);

        Press(5);
        EngineLoop.Step(5);
        Assert.IsType<GameOverState>(game_.CurrentState);
        Assert.Equal("Sorry, you're dead", Object.FindObjectOfType<SpeechBubble>().GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.StartsWith("> Restart", Locator.Resolve<DialogueSystem>().choicesText.text);

        Press(5);
        EngineLoop.Step(3);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<GameLoader>());
        // Exactly one ApplicationScopedContext must exist after the reload, not a second copy.
        Assert.Single(Object.FindObjectsOfType<ApplicationScopedContext>());
    }
}
