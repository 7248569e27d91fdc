/*
 * Checks the timing of visual effects by counting engine steps: the hit flash and blink of
 * CharacterEffects, the screen ripple switching itself off, and two scripted effects played
 * through AE. The step counts here fit a step of 0.02 s, so 50 steps make one second.
 */
using ActionEngine;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    public EffectsTests()
    {
        EngineLoop.Reset();
    }

    static CharacterEffects Character(out Renderer body)
    {
        var go = new GameObject("Enemy");
        var effects = go.AddComponent<CharacterEffects>();
        body = go.AddComponent<MeshRenderer>();
        // The renderer is added to the effects so that the blink acts on it.
        effects.AddRenderer(body);
        return effects;
    }

    [Fact]
    public void HitFlashesTheOverlayForSixHundredthsOfASecond()
    {
        var effects = Character(out _);
        effects.PlayHitEffect();
        Assert.Equal(1f, effects.overlayRatio);
        // Three steps are 0.06 s, so the overlay holds through two steps and is cleared on the
        // third.
        EngineLoop.Step(2);
        Assert.Equal(1f, effects.overlayRatio);
        EngineLoop.Step();
        Assert.Equal(0f, effects.overlayRatio);
    }

    [Fact]
    public void BlinkHidesAndShowsTheBodyUntilItsDurationEnds()
    {
        var effects = Character(out var body);
        // Interval 0.3 s: hidden 0.18 s, shown 0.12 s; stopped at 0.5 s.
        effects.PlayBlinkEffectWithDuration(0.5f);
        // Hidden at once; 9 steps, 0.18 s, shown again; 6 more, 0.30 s, hidden; 19 more, 0.68 s
        // and past the 0.5 s stop, left shown.
        foreach (var (frames, shown) in new[] { (0, false), (9, true), (6, false), (19, true) })
        {
            EngineLoop.Step(frames);
            Assert.Equal(shown, body.enabled);
        }
    }

    [Fact]
    public void RippleSwitchesItselfOffWhenItHasGrownAndARestartDelaysThat()
    {
        var ripple = new GameObject("Camera", typeof(Camera)).AddComponent<ScreenRipple>();
        // The ripple stays off until it is played.
        Assert.False(ripple.enabled);
        ripple.PlayRipple(Vector3.forward * 10f);
        EngineLoop.Step(20);
        // Restarted at 20 steps, it is still on 30 steps later, though 50 have passed since the
        // first start, and off 10 steps after that.
        ripple.PlayRipple(Vector3.forward * 10f);
        EngineLoop.Step(30);
        Assert.True(ripple.enabled);
        EngineLoop.Step(10);
        Assert.False(ripple.enabled);
    }

    [Fact]
    public void AwakeningEnemyGrowsInAfterItsBirthParticle()
    {
        var enemy = new GameObject("Enemy");
        var effects = enemy.AddComponent<CharacterEffects>();
        enemy.SetActive(false);
        var birth = new GameObject("Birth").AddComponent<ParticleSystem>();
        AE.Play(AwakeEnemyAEX.Create(new AEScriptContext().Set("$enemy_go", enemy).Set("$birth_par", birth)));
        Assert.True(birth.isPlaying);
        // No delay in the context: one second.
        EngineLoop.Step(49);
        Assert.False(enemy.activeSelf);
        EngineLoop.Step();
        Assert.True(enemy.activeSelf);
        // Appearing at 0.2 scale, it grows to full size in 25 steps, 0.5 s, with no overlay left.
        Assert.Equal(0.2f, enemy.transform.localScale.x, 3);
        EngineLoop.Step(25);
        Assert.Equal(1f, enemy.transform.localScale.x, 3);
        Assert.Equal(0f, effects.overlayRatio);
    }

    [Fact]
    public void ItemEffectPopsTwiceSpinsTwoTurnsFromWhereItWasAndShrinks()
    {
        var pivot = new GameObject("Pivot").transform;
        pivot.localEulerAngles = new Vector3(0f, 90f, 0f);
        AE.Play(AutoItemEffectAEX.Create(new AEScriptContext().Set("$effect_pivot_tr", pivot)));
        EngineLoop.Step(15);
        Assert.Equal(1.5f, pivot.localScale.x, 3);
        // The second pop starts where the first ended: 1.5 → 1.25 over 0.15 s.
        EngineLoop.Step(3);
        // 1.5 - 0.25 × (0.06 / 0.15) = 1.4 after three steps.
        Assert.Equal(1.4f, pivot.localScale.x, 3);
        EngineLoop.Step(27);
        // By 45 steps, 0.9 s, two whole turns bring y back to 90 and the second pop has ended at
        // 1.25, then ten more steps shrink it to 0.25.
        Assert.Equal(90f, pivot.localEulerAngles.y, 1);
        Assert.Equal(1.25f, pivot.localScale.x, 3);
        EngineLoop.Step(10);
        Assert.Equal(0.25f, pivot.localScale.x, 3);
    }
}
