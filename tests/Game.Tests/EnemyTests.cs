using System;
using System.Linq;
using Backpack;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The enemies and the boss as the start program's GameScene holds them, from seed 1: north of the start room
// lies a battle room of two phases, then the boss lobby and the boss room.
public class EnemyTests : PlayedGame
{
    readonly EnemyManager enemies_;

    public EnemyTests()
    {
        enemies_ = Locator.Resolve<EnemyManager>();
    }

    // The aiming stick toward the target (the pad's auto-aim takes it from there) and the fire button held,
    // until it dies.
    void ShootAt(Enemy target)
    {
        pad_.SetButton(2, true);
        for (int i = 0; i < 300 && !target.IsDead; ++i)
        {
            var aim = (target.transform.position - hero_.transform.position).ToVector2Position().normalized;
            pad_.SetAxis(10, aim.x);
            pad_.SetAxis(11, aim.y);
            EngineLoop.Step();
        }
        pad_.SetButton(2, false);
    }

    // North through the battle room, cleared, and the boss lobby.
    Room WalkToTheBossRoom()
    {
        var battle = Walk(1f, RoomType.BATTLE);
        while (!battle.HasCleared())
        {
            enemies_.KillActiveEnemies();
            EngineLoop.Step();
        }
        EngineLoop.Step(30);
        return Walk(1f, RoomType.BOSS);
    }

    static int EnemyBullets()
    {
        return Object.FindObjectsOfType<ProjectileBase>().Count(b => b.gameObject.layer == Layers.EnemyLayer);
    }

    // Every frame up to the state the game ends in (at most 200): no enemy bullet alive and the hero's HP as it was.
    void FiresNoMoreUntil<TEnd>(float health)
    {
        for (int i = 0; i < 200 && !(game_.CurrentState is TEnd); ++i)
        {
            EngineLoop.Step();
            Assert.Equal(0, EnemyBullets());
        }
        Assert.IsType<TEnd>(game_.CurrentState);
        Assert.Equal(health, hero_.Health);
    }

    // The hero kept from harm until the moment comes (at most the frames).
    void InvincibleUntil(Func<bool> moment, int frames)
    {
        var body = hero_.GetHeroComponent<HeroBody>();
        body.invincible = true;
        for (int i = 0; i < frames && !moment(); ++i)
            EngineLoop.Step();
        body.invincible = false;
    }

    static bool Awake(Enemy enemy)
    {
        return enemy.gameObject.activeInHierarchy && enemy.BTree.enabled;
    }

    [Fact]
    public void EnteringABattleRoomWakesItsFirstPhaseAndLocksItsDoors()
    {
        var room = Walk(1f, RoomType.BATTLE);

        var phase = room.GetEnemiesOfCurPhase();
        Assert.Equal(new[] { "Skeleton", "WhiteBird" }, phase.Select(e => e.name).Distinct().OrderBy(n => n));
        Assert.All(phase, e => Assert.True(Awake(e)));
        Assert.Equal(phase.Count, enemies_.enemies.Count);
        Assert.True(room.HasNextPhase());
        // The way back is shut.
        EngineLoop.Step(30);
        pad_.SetAxis(1, -1f);
        EngineLoop.Step(60);
        Assert.Same(room, rooms_.GetActiveRoom());
    }

    [Fact]
    public void EnemiesShootTheirPatternsAndHurtTheHero()
    {
        Walk(1f, RoomType.BATTLE);

        int most = 0;
        for (int i = 0; i < 300; ++i)
        {
            EngineLoop.Step();
            most = Math.Max(most, EnemyBullets());
        }
        Assert.True(hero_.Health < hero_.MaxHealth);
        // A white bird's ring of eight.
        Assert.True(most >= 8, most + " bullets");
    }

    [Fact]
    public void TheHerosBulletsKillAnEnemyWhoseGoldThePickerCollects()
    {
        Walk(1f, RoomType.BATTLE);
        var target = enemies_.FindClosestEnemy(hero_.transform.position);

        ShootAt(target);
        Assert.True(target.IsDead);
        Assert.False(target.gameObject.activeSelf);
        Assert.DoesNotContain(target, enemies_.enemies);
        Assert.NotEmpty(Object.FindObjectsOfType<GoldItem>());
        EngineLoop.Step(100);
        Assert.True(hero_.GetHeroComponent<HeroBag>().golds.Value >= 2);
    }

    [Fact]
    public void ClearingAPhaseWakesTheNextAndClearingTheLastOpensTheDoorsAndPlacesTheReward()
    {
        var room = Walk(1f, RoomType.BATTLE);
        var first = room.GetEnemiesOfCurPhase();

        enemies_.KillActiveEnemies();
        EngineLoop.Step();
        var second = room.GetEnemiesOfCurPhase();
        Assert.NotSame(first, second);
        // Each appears through its awake effect, the last within 1.2 s.
        Assert.NotNull(Object.FindObjectOfType<EnemyAwakeEffect>());
        EngineLoop.Step(60);
        Assert.All(second, e => Assert.True(Awake(e)));

        var before = room.GetObjectParent().Cast<Transform>().ToList();
        enemies_.KillActiveEnemies();
        EngineLoop.Step(30);
        Assert.True(room.HasCleared());
        var reward = Assert.Single(room.GetObjectParent().Cast<Transform>().Except(before));
        Assert.Equal(room.FindCenterFloorWorldPos().ToVector2Position(), reward.position.ToVector2Position());
        Walk(-1f, RoomType.START);
        Assert.Equal(RoomType.START, rooms_.GetActiveRoom().RoomEdit.type);
    }

    [Fact]
    public void TheSwordBreaksAnEnemysBulletBeforeItHitsTheHero()
    {
        Walk(1f, RoomType.BATTLE);
        var enemy = enemies_.enemies[0];
        // Held still, its sequencer turned back on for the one bullet fired here.
        enemy.Stop();
        var shooter = enemy.GetComponentInChildren<BulletSequencer>();
        shooter.enabled = true;
        var sword = hero_.GetComponentInChildren<HeroSword>().transform.position;
        var bullet = (ProjectileBase)shooter.CreateBullet(null, new Vector3(sword.x, 1f, sword.z), 180f);

        Press(4);
        Assert.False(bullet.gameObject.activeSelf);
        EngineLoop.Step(20);
        Assert.Equal(hero_.MaxHealth, hero_.Health);
    }

    [Fact]
    public void AWhiteBirdDodgesAtItsSteeringsSpeedAndFlinchesWhenHit()
    {
        Walk(1f, RoomType.BATTLE);
        var bird = enemies_.enemies.First(e => e.name == "WhiteBird");
        var vehicle = bird.GetComponent<Pathfinding.Vehicle>();
        float fastest = 0f;
        // The sides it circles the hero on, as its steering picks them anew.
        var sides = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 100; ++i)
        {
            EngineLoop.Step();
            fastest = Math.Max(fastest, vehicle.Velocity.magnitude);
            if (vehicle.Velocity.magnitude > 1f)
                sides.Add(Mathf.Sign(Vector3.Cross(hero_.transform.position - bird.transform.position, vehicle.Velocity).y));
        }
        Assert.InRange(fastest, 1f, 2.01f);
        Assert.Equal(2, sides.Count);

        // A hit mid-dodge.
        Assert.True(vehicle.enabled);
        bird.MakeDamage(0.1f, Vector3.forward);
        EngineLoop.Step();
        Assert.True(bird.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hit"));
        Assert.True(bird.invincible);
    }

    [Fact]
    public void TheBossKilledMidAttackFiresNoMoreThroughItsCutscene()
    {
        var boss = Assert.Single(WalkToTheBossRoom().Bosses);
        var animator = boss.GetComponentInChildren<Animator>();
        InvincibleUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Attack") && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.3f, 600);
        var health = hero_.Health;

        // Before its attack's shot: the bullets alive are cleared as the win cutscene starts, and none come after.
        boss.MakeDamage(boss.Health, Vector3.forward);
        EngineLoop.Step(2);
        Assert.IsType<GameClearDirectionState>(game_.CurrentState);
        FiresNoMoreUntil<GameClearState>(health);
    }

    [Fact]
    public void TheBossStoppedMidPatternAtTheGameOverFiresNoMore()
    {
        var boss = Assert.Single(WalkToTheBossRoom().Bosses);
        var player = boss.GetComponentInChildren<BulletPatternPlayer>();
        // Its first ring of seven.
        InvincibleUntil(() => player.patternScript?.name == "SkeletonKing_BulletPattern_BigCircle" && EnemyBullets() > 0, 3000);
        Assert.Equal(24, EnemyBullets());

        hero_.MakeDamage(boss.gameObject, hero_.Health, Vector3.forward);
        Assert.IsType<GameOverDirectionState>(game_.CurrentState);
        var health = hero_.Health;
        FiresNoMoreUntil<GameOverState>(health);
    }

    [Fact]
    public void TheBossDyingPlaysItsCutsceneAndClearsTheGame()
    {
        var room = WalkToTheBossRoom();
        EngineLoop.Step(10);
        var boss = Assert.Single(room.Bosses);
        Assert.True(Awake(boss));
        var status = UIPanel.FindPanel<BossStatus>();
        Assert.Equal(Vector2.zero, status.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("SkeletonKing", status.GetComponentInChildren<TMPro.TMP_Text>().text);
        var gauge = status.GetComponentInChildren<UnityEngine.UI.Image>();
        Assert.Equal(1f, gauge.fillAmount);

        // A long fight otherwise: one hit left.
        boss.HP.Point = 1f;
        Assert.Equal(0.05f, gauge.fillAmount, 3);
        ShootAt(boss);
        EngineLoop.Step();
        Assert.Equal(0f, gauge.fillAmount);
        Assert.IsType<GameClearDirectionState>(game_.CurrentState);
        Assert.True(boss.dieCutscene.isActive);
        // The explosion goes off on the dying boss.
        Assert.Contains(boss.GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("BombParticle"));
        Assert.DoesNotContain(hero_.GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("BombParticle"));
        // Skipped: its last 0.1 s play.
        Press(5);
        EngineLoop.Step(5);
        Assert.IsType<GameClearState>(game_.CurrentState);
        Assert.Equal("Congrats!! You win", Object.FindObjectOfType<SpeechBubble>().GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.StartsWith("> Restart", Locator.Resolve<DialogueSystem>().choicesText.text);
    }
}
