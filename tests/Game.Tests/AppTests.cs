/*
 * Tests of the game's services: the service injector, GameInput's hand-off of the pad to its
 * newest listener, the dialogue system, HasMessage, localized strings and content data. Each test
 * starts from a reset engine loop with axes and buttons 1 and 5 of player 0 released. The tests
 * press the pad through pad_, step the loop and read logs filled by listeners and message
 * receivers. InputAndMessages points the dialogue open and close receivers at log_, the same log
 * the dialogue choices write to, so the order of its entries shows the order of calls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorTasks.Conditionals;
using Rewired;
using TMPro;
using UnityEngine;
using Xunit;
using static TestScene;

public class AppTests
{
    /// <summary>
    /// Taken from the static ReInput, so the constructor clears the controls the tests use before
    /// each test.
    /// </summary>
    readonly Player pad_ = ReInput.players.GetPlayer(0);
    readonly List<string> log_ = new List<string>();

    public AppTests()
    {
        EngineLoop.Reset();
        foreach (var id in new[] { 1, 5 })
        {
            pad_.SetAxis(id, 0f);
            pad_.SetButton(id, false);
        }
        // One step after clearing, so the released state is the previous frame's and a press set
        // by a test reads as newly down on its next step.
        EngineLoop.Step();
    }

    // A listener that notes the frames it is given input on and whether button 5 went down then.
    sealed class Listener : IGameInputListener
    {
        public readonly List<string> log = new List<string>();
        public bool OnInputUpdate(Player player)
        {
            log.Add(player.GetButtonDown(5) ? "down" : "-");
            return true;
        }
    }

    (GameInput, MessageCenter) InputAndMessages()
    {
        var gameInput = new GameObject("GameInput").AddComponent<GameInput>();
        var messageCenter = new GameObject("MessageCenter").AddComponent<MessageCenter>();
        Register(gameInput, messageCenter);
        messageCenter.AddReceiver(Message.DIALOGUE_OPEN, () => log_.Add("open"));
        messageCenter.AddReceiver(Message.DIALOGUE_CLOSE, () => log_.Add("close"));
        return (gameInput, messageCenter);
    }

    [Fact]
    public void TheScenesInjectorRegistersActiveRegistriesOnly()
    {
        // A registry on an inactive object never wakes, so the scene's injector leaves it out.
        var inactive = new GameObject("Inactive");
        inactive.SetActive(false);
        inactive.AddComponent<Backpack.MonoServiceRegistry>().Set("services", new MonoBehaviour[] { inactive.AddComponent<GameInput>() });
        var active = new GameObject("Active").AddComponent<Backpack.MonoServiceRegistry>();
        active.Set("services", new MonoBehaviour[] { active.gameObject.AddComponent<MessageCenter>() });
        new GameObject("Injector").AddComponent<Backpack.MonoServiceInjector>();
        // Resolving a type that only the inactive registry listed throws KeyNotFoundException; the
        // active registry's service resolves to the very component it listed.
        Assert.Throws<KeyNotFoundException>(() => Backpack.Locator.Resolve<GameInput>());
        Assert.Same(active.GetComponent<MessageCenter>(), Backpack.Locator.Resolve<MessageCenter>());
    }

    [Fact]
    public void GameInputGivesInputToTheNewestListenerOnlyAndAPressForOneFrame()
    {
        var gameInput = new GameObject("GameInput").AddComponent<GameInput>();
        Listener older = new Listener(), newer = new Listener();
        gameInput.AddInputListener(older);
        gameInput.AddInputListener(newer);

        pad_.SetButton(5, true);
        // Button 5 stays held for both steps, so only the first reads as down; the older listener
        // gets nothing while the newer one is registered.
        EngineLoop.Step(2);
        Assert.Equal(new[] { "down", "-" }, newer.log);
        Assert.Empty(older.log);

        gameInput.RemoveInputListener(newer);
        // With the newer listener removed, input goes back to the older one; the button is still
        // held, so it reads "-".
        EngineLoop.Step();
        Assert.Equal(new[] { "-" }, older.log);
    }

    [Fact]
    public void DialogueTakesTheGamePadUntilAChoiceIsMadeThenClosesAndRunsIt()
    {
        var (gameInput, _) = InputAndMessages();
        var play = new Listener();
        gameInput.AddInputListener(play);
        var text = new GameObject("Choices").AddComponent<TextMeshProUGUI>();
        // Its text is set before it wakes, as the scene holds it.
        var go = new GameObject("DialogueSystem");
        go.SetActive(false);
        var dialogue = go.AddComponent<DialogueSystem>();
        dialogue.choicesText = text;
        go.SetActive(true);
        // Once awake, the dialogue hides its choices text until a dialogue is opened.
        Assert.False(text.gameObject.activeSelf);

        dialogue.Open(new[] {
            new DialogueSelector("Restart", () => log_.Add("Restart")),
            new DialogueSelector("Quit", () => log_.Add("Quit")) });
        // Open sends DIALOGUE_OPEN at once and shows the text with the cursor on the first choice.
        Assert.Equal(new[] { "open" }, log_);
        Assert.True(text.gameObject.activeSelf);
        Assert.StartsWith("> Restart", text.text);

        // Down twice: the cursor stops at the last choice.
        for (int i = 0; i < 2; ++i)
        {
            // The axis goes back to 0 between pushes, so each push counts as a new move; a
            // negative value on axis 1 moves from Restart towards Quit.
            pad_.SetAxis(1, -1f);
            EngineLoop.Step();
            pad_.SetAxis(1, 0f);
            EngineLoop.Step();
        }
        Assert.Contains("> Quit", text.text);
        pad_.SetButton(5, true);
        EngineLoop.Step(2);

        // The close message comes before the chosen action runs. The play listener logged only one
        // frame: it got nothing while the dialogue held the pad, then got the step after the
        // choice, when button 5 was still held and so not newly down.
        Assert.Equal(new[] { "open", "close", "Quit" }, log_);
        Assert.False(text.gameObject.activeSelf);
        Assert.Equal(new[] { "-" }, play.log);
    }

    [Fact]
    public void HasMessageSucceedsOncePerMessageOfItsKind()
    {
        var (_, messageCenter) = InputAndMessages();
        var hasMessage = new HasMessage { message = Message.DIALOGUE_OPEN };
        hasMessage.OnAwake();
        // One tick as a behaviour tree runs the task: start, update, end.
        Func<TaskStatus> tick = () =>
        {
            hasMessage.OnStart();
            var status = hasMessage.OnUpdate();
            hasMessage.OnEnd();
            return status;
        };

        // With no message yet, and with a close message, which is of another kind, the tick fails;
        // each open message gives exactly one success.
        Assert.Equal(TaskStatus.Failure, tick());
        messageCenter.Send(Message.DIALOGUE_CLOSE);
        Assert.Equal(TaskStatus.Failure, tick());
        messageCenter.Send(Message.DIALOGUE_OPEN);
        Assert.Equal(TaskStatus.Success, tick());
        Assert.Equal(TaskStatus.Failure, tick());
        messageCenter.Send(Message.DIALOGUE_OPEN);
        Assert.Equal(TaskStatus.Success, tick());

        // After OnBehaviorComplete, a message sent no longer makes the task succeed.
        hasMessage.OnBehaviorComplete();
        messageCenter.Send(Message.DIALOGUE_OPEN);
        Assert.Equal(TaskStatus.Failure, hasMessage.OnUpdate());
    }

    [Fact]
    public void LocalizedStringsGiveTheShippedTextOrOneOfItsVariants()
    {
        var strings = new GameObject("LocalizedStrings").AddComponent<LocalizedStrings>().Set("jsonAsset", DataFiles.Load("LocalizedStrings.json"));
        // Initialize loads the strings; after it, both the static Get and the instance's indexer
        // answer.
        strings.Initialize();

        Assert.Equal("Roller Skate", LocalizedStrings.Get("powerup.RollerSkatePowerup.name"));
        // A missing key gives the text "not-found" rather than throwing.
        Assert.Equal("not-found", strings["powerup.Nothing.name"]);
        var picked = new HashSet<string>();
        // Fifty draws of a key with three variants: the set must hold all three and nothing else.
        for (int i = 0; i < 50; ++i)
            picked.Add(LocalizedStrings.Get("npc.shop.greeting"));
        Assert.Equal(new HashSet<string> { "Welcome!", "Take a look around.", "Gold first, goods later." }, picked);
        // Every powerup the hero can get has its name and description.
        foreach (var type in typeof(PowerupBase).Assembly.GetTypes())
            if (type.IsSubclassOf(typeof(PowerupBase)))
                foreach (var part in new[] { "name", "desc" })
                    Assert.NotEqual("not-found", LocalizedStrings.Get("powerup." + type.Name + "." + part));
    }

    [Fact]
    public void ContentDataGivesEnemyGoldAndItemPrices()
    {
        var manager = new GameObject("ContentDataManager").AddComponent<ContentDataManager>();
        manager.defaultData = DataFiles.Load("ContentData.json");
        manager.Initialize();

        var data = manager.GetContentData();
        // Gold is drawn at random, so only its range is checked; the prices by item class are
        // fixed values from ContentData.json.
        Assert.InRange(data.enemyGroupData.GetRandomGold("AnyEnemy"), 1, 3);
        Assert.Equal(40, data.itemGroupData.GetPriceByClass(ItemClass.S));
        Assert.Equal(10, data.itemGroupData.GetPriceByClass(ItemClass.CONSUMABLE));
    }
}
