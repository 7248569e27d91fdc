/*
 * Final state after a win. It shows a speech bubble above the hero and opens a dialogue with two
 * choices. Restart reloads through SceneLoader.LoadIntroScene, and Quit calls Application.Quit.
 * This state makes no transition of its own.
 */
using UnityEngine;

public sealed class GameClearState : GameStateBase
{
    DialogueSystem dialogueSystem_ = null;
    ActionCamera actionCamera_ = null;
    SpeechBubbleSystem speechBubbleSystem_ = null;
    protected override void OnInitialize()
    {
        dialogueSystem_ = Backpack.Locator.Resolve<DialogueSystem>();
        actionCamera_ = Backpack.Locator.Resolve<ActionCamera>();
        speechBubbleSystem_ = Backpack.Locator.Resolve<SpeechBubbleSystem>();
    }
    protected override void OnEnter(object arg)
    {
        _Speech();
        _AskRetry();
    }
    void _Speech()
    {
        var hero = Backpack.Locator.Resolve<Hero>();
        // The bubble is anchored to the hero's transform, 3 units above it.
        var speechBubble = speechBubbleSystem_.Create(hero.transform, new Vector3(0f, 3f), null);
        speechBubble.Speak("Congrats!! You win");
    }
    void _AskRetry()
    {
        dialogueSystem_.Open(new DialogueSelector[]{
            new DialogueSelector("Restart", _RestartGame),
            new DialogueSelector("Quit", ()=>{
                // Application.Quit has no effect inside the Unity editor, so Quit only closes a
                // built player.
                Application.Quit();
            }),
        });
    }
    void _RestartGame()
    {
        SceneLoader.LoadIntroScene();
    }
}
