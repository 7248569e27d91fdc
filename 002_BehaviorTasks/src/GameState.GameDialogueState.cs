/*
 * Holds play while a dialogue is open. It hides the powerup and gun panels, enables looking on the
 * play input controller, and listens for DIALOGUE_CLOSE to return to GamePlayState. OnExit undoes
 * each of these steps, so the panels and the receiver are restored however the state is left.
 */
using MonoState;
using Rewired;
using UnityEngine;
public sealed class GameDialogueState : GameStateBase
{
    MessageCenter messageCenter_ = null;
    PlayInputController playInputController_ = null;
    protected override void OnInitialize()
    {
        messageCenter_ = Backpack.Locator.Resolve<MessageCenter>();
        playInputController_ = Backpack.Locator.Resolve<PlayInputController>();
    }
    protected override void OnEnter(object arg)
    {
        UIPanel.FindPanel<PowerupStatus>().Hide(true);
        UIPanel.FindPanel<GunStatus>().Hide(true);
        // The dialogue closing is the only way out of this state defined here.
        messageCenter_.AddReceiver(Message.DIALOGUE_CLOSE, _OnDialogueClose);
        playInputController_.enableLooking = true;
    }
    protected override void OnExit()
    {
        UIPanel.FindPanel<PowerupStatus>().Show(true);
        UIPanel.FindPanel<GunStatus>().Show(true);
        messageCenter_.RemoveReceiver(Message.DIALOGUE_CLOSE, _OnDialogueClose);
        playInputController_.enableLooking = false;
    }
    void _OnDialogueClose()
    {
        // Switching state runs OnExit, which removes this receiver again.
        Context.SetState<GamePlayState>(null);
    }
}
