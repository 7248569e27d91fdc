/*
 * Runs the victory sequence. It hides all UI, clears enemy bullets and stops enemies. It then
 * plays the first boss's death cutscene with the hero and boss frozen, the boss turned and a
 * particle effect attached to it. OnUpdate moves to GameClearState once the cutscene has no
 * remaining time, or at once if there is no cutscene. A press of the listened button jumps the
 * cutscene to just before its end. Rooms with no bosses go straight to GameClearState.
 */
using Rewired;
using UnityEngine;

public sealed class GameClearDirectionState : GameStateBase, IGameInputListener
{
    GameInput gameInput_ = null;
    DialogueSystem dialogueSystem_ = null;
    SpeechBubbleSystem speechBubbleSystem_ = null;
    RoomManager roomManager_ = null;
    EnemyManager enemyManager_ = null;
    BulletSpawnerManager bulletSpawnerManager_ = null;
    Hero hero_ = null;
    Slate.Cutscene gameClearCutscene_ = null;
    protected override void OnInitialize()
    {
        gameInput_ = Backpack.Locator.Resolve<GameInput>();
        roomManager_ = Backpack.Locator.Resolve<RoomManager>();
        enemyManager_ = Backpack.Locator.Resolve<EnemyManager>();
        bulletSpawnerManager_ = Backpack.Locator.Resolve<BulletSpawnerManager>();
        hero_ = Backpack.Locator.Resolve<Hero>();
    }
    protected override void OnEnter(object arg)
    {
        gameInput_.AddInputListener(this);
        UIPanel.HideAll();
        _ClearEnemyBullets();
        _StopEnemies();
        var room = roomManager_.GetActiveRoom();
        // An active room is required here, since it is used without a null check.
        if (room.Bosses.Count > 0)
        {
            var boss = room.Bosses[0];
            gameClearCutscene_ = boss.dieCutscene;
            // If the boss has no death cutscene, nothing is frozen, and the next OnUpdate moves on
            // because gameClearCutscene_ is null.
            if (gameClearCutscene_ != null)
            {
                hero_.BTree.enabled = false;
                hero_.Motor.SetAllVelocityByZero();
                hero_.CharacterEffects.StopAllActions();
                boss.BTree.enabled = false;
                boss.Motor.SetAllVelocityByZero();
                boss.CharacterEffects.StopAllActions();
                // Turns the boss to face the opposite way from its last damage direction.
                boss.transform.forward = -boss.LastDamageDir;

                // The effect spawns 0.15 above the boss and is parented to it, so it follows the
                // boss during the cutscene.
                var effect = ObjectPool.ParticleUtility.Spawn("BombParticle", boss.transform.position + Vector3.up * .15f);
                effect.transform.parent = boss.transform;

                gameClearCutscene_.gameObject.SetActive(true);
                gameClearCutscene_.Play();
            }
        }
        else
        {
            Context.SetState<GameClearState>(null);
        }
    }
    protected override void OnExit()
    {
        gameInput_.RemoveInputListener(this);
    }
    public override void OnUpdate()
    {
        if (gameClearCutscene_ == null || gameClearCutscene_.remainingTime <= 0f)
        {
            Context.SetState<GameClearState>(null);
        }
    }
    bool IGameInputListener.OnInputUpdate(Player player)
    {
        if (player.GetButtonDown(5))
        {
            _StopCutscene();
            // Returning true consumes the press, so listeners registered earlier do not receive it
            // this frame.
            return true;
        }
        return false;
    }
    void _StopCutscene()
    {
        if (gameClearCutscene_ != null)
        {
            // Moves playback to 0.1 before playTimeEnd instead of stopping the cutscene. The state
            // change still comes from OnUpdate's remainingTime check.
            gameClearCutscene_.currentTime = gameClearCutscene_.playTimeEnd - .1f;
        }
    }
    void _ClearEnemyBullets()
    {
        var bulletSpawner = bulletSpawnerManager_.GetBulletSpawner(Layers.EnemyLayer);
        bulletSpawner.ClearBullets();
    }
    void _StopEnemies()
    {
        enemyManager_.StopEnemies();
    }
}
