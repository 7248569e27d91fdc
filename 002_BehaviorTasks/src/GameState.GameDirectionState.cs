/*
 * Plays the cutscene passed in as the state argument and pauses every registered friend's behavior
 * tree while it runs. It returns to GamePlayState once the cutscene has no remaining time. The
 * listened button skips the cutscene through Stop in Skip mode. Friends' trees are switched back
 * on in OnExit, whichever way the state ends.
 */
using MonoState;
using Rewired;
using UnityEngine;

public sealed class GameDirectionState : GameStateBase, IGameInputListener
{
    Slate.Cutscene cutscene_ = null;
    GameInput gameInput_ = null;
    FriendManager friendManager_ = null;
    Hero hero_ = null;

    protected override void OnInitialize()
    {
        gameInput_ = Backpack.Locator.Resolve<GameInput>();
        friendManager_ = Backpack.Locator.Resolve<FriendManager>();
        hero_ = Backpack.Locator.Resolve<Hero>();
    }
    protected override void OnEnter(object arg)
    {
        // The argument must be a non-null Slate.Cutscene. Another type throws InvalidCastException
        // at the cast, and null fails on Play.
        cutscene_ = (Slate.Cutscene)arg;
        cutscene_.Play();
        gameInput_.AddInputListener(this);
        friendManager_.SetEnableBTrees(false);
    }
    protected override void OnExit()
    {
        gameInput_.RemoveInputListener(this);
        friendManager_.SetEnableBTrees(true);
    }
    public override void OnUpdate()
    {
        if (cutscene_.remainingTime <= 0f)
        {
            Context.SetState<GamePlayState>(null);
        }
    }
    bool IGameInputListener.OnInputUpdate(Player player)
    {
        if (player.GetButtonDown(5))
        {
            StopCutscene();
            // Consumes the press so earlier listeners do not also act on it.
            return true;
        }
        return false;
    }
    void StopCutscene()
    {
        if (cutscene_ != null)
        {
            cutscene_.Stop(Slate.Cutscene.StopMode.Skip);
        }
    }
}
