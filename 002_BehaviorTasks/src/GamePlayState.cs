/*
 * Main play state that, while active, ties hero health, dialogue messages and room changes to
 * state transitions and drives room combat. OnEnter subscribes the callbacks and enables input,
 * and OnExit unsubscribes them and stops input, so the two must stay paired. Each frame, a queued
 * game action switches to GameActionState. Each fixed step, WatchRoomClear advances the active
 * room's enemy phases, and once the last phase is cleared it opens the doors and grants rewards.
 * clearedRooms_ records finished rooms so they are not locked or rewarded again.
 */
using System.Collections.Generic;
using UnityEngine;
using ActionEngine;

public sealed class GamePlayState : GameStateBase {
    Hero hero_ = null;
    RoomManager roomManager_ = null;
    MessageCenter messageCenter_ = null;
    PlayInputController playInputController_ = null;
    GameActionQueue actionQueue_ = null;

    readonly HashSet<Room> clearedRooms_ = new HashSet<Room>(); 

    public GamePlayState() {
    }
  
    protected override void OnInitialize() {
        hero_ = Backpack.Locator.Resolve<Hero>();
        roomManager_ = Backpack.Locator.Resolve<RoomManager>();
        messageCenter_ = Backpack.Locator.Resolve<MessageCenter>();
        playInputController_ = Backpack.Locator.Resolve<PlayInputController>();
        actionQueue_ = Context.ActionQueue;
    }

    protected override void OnEnter(object arg) {

        hero_.HP.AddCallback_OnUpdate(Hero_OnHealthUpdate);
        messageCenter_.AddReceiver(Message.DIALOGUE_OPEN, _OnDialogueOpen);
       
        roomManager_.OnActiveRoomChanged += UpdateActiveRoom;
        // Called directly so the room the hero is already in gets handled without waiting for a
        // change event.
        UpdateActiveRoom();

        playInputController_.enableHeroControl = true;
        playInputController_.enableLooking = true;
    }

    protected override void OnExit() {
        hero_.HP.RemoveCallback_OnUpdate(Hero_OnHealthUpdate);
        messageCenter_.RemoveReceiver(Message.DIALOGUE_OPEN, _OnDialogueOpen);

        roomManager_.OnActiveRoomChanged -= UpdateActiveRoom;
        playInputController_.StopAll();
        playInputController_.enableHeroControl = false;
        playInputController_.enableLooking = false;
    }

    void _OnDialogueOpen() {
        Context.SetState<GameDialogueState>();
    }

    public override void PlayCutscene(Slate.Cutscene cutscene) {
        Context.SetState<GameDirectionState>(cutscene);
    }

    /// <summary>
    /// This is a field kept across exit and re-entry of this instance, so returning to the same
    /// room skips the setup in UpdateActiveRoom.
    /// </summary>
    Room oldActiveRoom_ = null;
    void UpdateActiveRoom() {

        Room activeRoom = roomManager_.GetActiveRoom();

        // equals or null
        if (activeRoom == oldActiveRoom_ || activeRoom == null) {
            return;
        }

        bool isCleared = clearedRooms_.Contains(activeRoom);
        // Only rooms not yet in clearedRooms_ wake their first enemies. Doors close only if the
        // room does not already report itself cleared.
        if (!isCleared) {
            activeRoom.AwakeFirstEnemies();
            if (!activeRoom.HasCleared()) {
                // Close the doors
                activeRoom.CloseDoors();
            }
        }

        Vector3 heroPos = hero_.transform.position;
        activeRoom.MakeBright(heroPos);
        if (oldActiveRoom_ != null) {
            // The previous room is darkened relative to the new one, after the new room has been
            // lit.
            oldActiveRoom_.MakeDark(heroPos, activeRoom);
        }

        oldActiveRoom_ = activeRoom;
    }

    void Hero_OnHealthUpdate() {
        if (hero_.Health <= 0) {
            MakeGameOver();
        }
    }

    void MakeGameOver() {
        Context.SetState<GameOverDirectionState>();
    }

    public override void OnUpdate() {
        bool hasAction = actionQueue_.HasItem();
        if (hasAction) {
            Context.SetState<GameActionState>();
        }
    }

    public override void OnFixedUpdate() {
        WatchRoomClear();
    }

    void WatchRoomClear() {
        if (oldActiveRoom_ == null) {
            return;
        }

        bool isCleared = clearedRooms_.Contains(oldActiveRoom_);
        if (isCleared) {
            return;
        }

        bool isCurPhaseCleared = oldActiveRoom_.IsCurPhaseCleared();
        if (!isCurPhaseCleared) {
            return;
        }

        bool hasNextPhase = oldActiveRoom_.HasNextPhase();
        if (hasNextPhase) {
            // Later phases are woken with their awake effect; doors stay shut until the last phase.
            oldActiveRoom_.AwakeNextPhaseEnemies(withEffect: true);
        } else {
            oldActiveRoom_.OpenDoors();
            clearedRooms_.Add(oldActiveRoom_);

            // Battle rooms roll one reward from the level's reward set; a null roll places
            // nothing.
            if (oldActiveRoom_.RoomEdit.type == RoomType.BATTLE) {
                RewardSet.RewardInfo selectedRewardInfo = roomManager_.Level.data.battleRoomClearRewardSet.GetRandomReward();
                if (selectedRewardInfo != null) {
                    oldActiveRoom_.PlaceReward(selectedRewardInfo);
                }
            }

            // Only the first boss's die cutscene is checked. If that boss has one, the state moves
            // to GameClearDirectionState.
            if (oldActiveRoom_.RoomEdit.type == RoomType.BOSS && oldActiveRoom_.Bosses.Count > 0) {
				Enemy boss = oldActiveRoom_.Bosses[0];
				Slate.Cutscene bossDieCutscene = boss.dieCutscene;
				if (bossDieCutscene != null) {
					Context.SetState<GameClearDirectionState>();
				}
			}
        }
    }
}
