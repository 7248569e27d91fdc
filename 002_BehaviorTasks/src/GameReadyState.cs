/*
 * One-shot setup: on entry it points the camera at the hero and snaps it there, restores hero
 * health, starts the looping "Test" music track and switches straight to GamePlayState.
 */
using UnityEngine;

/// <summary>
/// 游戏开始时的准备，用于搭建基本环境
/// </summary>
public sealed class GameReadyState : GameStateBase {
    ActionCamera actionCam_ = null;
    Hero hero_ = null;

    public GameReadyState() {
    }

    protected override void OnInitialize() {
        actionCam_ = Backpack.Locator.Resolve<ActionCamera>();
        hero_ = Backpack.Locator.Resolve<Hero>();
    }

    protected override void OnEnter(object arg) {
        actionCam_.focusTarget = hero_.transform;
        actionCam_.UpdateCameraPositionNow();

        hero_.ResetHealth();

        BGMPlayer.Current.Play("Test", 1f, true);

        Context.SetState<GamePlayState>();
    }
}
