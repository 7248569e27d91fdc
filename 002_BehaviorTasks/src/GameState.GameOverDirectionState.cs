/*
 * Runs the defeat sequence. It hides all UI, clears enemy bullets and stops enemies. If the hero
 * has a game-over cutscene, it freezes the hero, turns it, attaches an explosion particle and
 * plays the cutscene. OnUpdate moves to GameOverState once that cutscene has run out, or
 * immediately when there is none. The listened button jumps the cutscene close to its end.
 */
using Rewired;
using UnityEngine;

public sealed class GameOverDirectionState : GameStateBase, IGameInputListener
{
    GameInput gameInput_ = null;
    DialogueSystem dialogueSystem_ = null;
    SpeechBubbleSystem speechBubbleSystem_ = null;
    RoomManager roomManager_ = null;
    EnemyManager enemyManager_ = null;
    BulletSpawnerManager bulletSpawnerManager_ = null;
    Hero hero_ = null;
    Slate.Cutscene gameOverCutscene_ = null;
    protected override void OnInitialize()
    {
        gameInput_ = Backpack.Locator.Resolve<GameInput>();
        enemyManager_ = Backpack.Locator.Resolve<EnemyManager>();
        bulletSpawnerManager_ = Backpack.Locator.Resolve<BulletSpawnerManager>();
        hero_ = Backpack.Locator.Resolve<Hero>();
        // The cutscene reference is read once at initialisation, so later changes to
        // hero_.gameOverCutscene are not picked up.
        gameOverCutscene_ = hero_.gameOverCutscene;
    }
    protected override void OnEnter(object arg)
    {
        gameInput_.AddInputListener(this);
        UIPanel.HideAll();
        _ClearEnemyBullets();
        _StopEnemies();
        if (gameOverCutscene_ != null)
        {
            // Disabling the tree, zeroing velocity and stopping actions together keep the hero
            // still for the cutscene.
            hero_.BTree.enabled = false;
            hero_.Motor.SetAllVelocityByZero();
            hero_.CharacterEffects.StopAllActions();
            // Turns the hero to face opposite its last damage direction.
            hero_.transform.forward = -hero_.LastDamageDir;

            var effect = ObjectPool.ParticleUtility.Spawn("BombParticle", hero_.transform.position + Vector3.up * .15f);
            effect.transform.parent = hero_.transform;

            gameOverCutscene_.gameObject.SetActive(true);
            gameOverCutscene_.Play();
        }
    }
    protected override void OnExit()
    {
        gameInput_.RemoveInputListener(this);
    }
    public override void OnUpdate()
    {
        // With no cutscene this moves to GameOverState on the first update after entering.
        if (gameOverCutscene_ == null || gameOverCutscene_.remainingTime <= 0f)
        {
            Context.SetState<GameOverState>(null);
        }
    }
    bool IGameInputListener.OnInputUpdate(Player player)
    {
        if (player.GetButtonDown(5))
        {
            _StopCutscene();
            return true;
        }
        return false;
    }
    void _StopCutscene()
    {
        if (gameOverCutscene_ != null)
        {
            // Sets currentTime 0.1 before playTimeEnd rather than stopping; OnUpdate's
            // remainingTime check then makes the transition.
            gameOverCutscene_.currentTime = gameOverCutscene_.playTimeEnd - .1f;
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
