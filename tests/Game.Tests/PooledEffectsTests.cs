/*
 * Tests two pooled effects. SpawnParticle, run as a task with its Transform set, takes a pooled
 * Dust particle and parents it under a child found by a path relative to that Transform; the
 * particle goes inactive once it finishes. SpeechBubbleSystem hands out SpeechBubble objects that
 * scale in on Speak, hide after a delay and return to the pool on Kill.
 */
using BehaviorTasks.Actions;
using ObjectPool;
using TMPro;
using UnityEngine;
using Xunit;

public class PooledEffectsTests
{
    public PooledEffectsTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void SpawnedParticleSitsUnderItsParentAndGoesBackToThePoolWhenItStops()
    {
        var prefab = new GameObject("Dust");
        var particle = prefab.AddComponent<ParticleSystem>();
        particle.loop = false;
        particle.duration = 0.2f;
        Pool.Register("Dust", prefab);
        var hero = new GameObject("Hero").transform;
        hero.position = new Vector3(5f, 0f, 0f);
        var muzzle = new GameObject("Muzzle").transform;
        muzzle.SetParent(hero, false);
        muzzle.localPosition = new Vector3(0f, 0f, 1f);
        // The "./" path is resolved from the task's Transform, reaching the Muzzle child of the
        // hero.
        var task = new SpawnParticle { name = "Dust", position = Vector3.up, rotation = Vector3.zero, parentPath = "./Muzzle" };
        task.Transform = hero;

        task.OnUpdate();
        var dust = muzzle.GetChild(0).gameObject;
        // The position is local to the muzzle: its world point (5, 0, 1) plus up gives (5, 1, 1).
        Assert.Equal(new Vector3(5f, 1f, 1f), dust.transform.position);
        Assert.True(dust.GetComponent<ParticleSystem>().isPlaying);
        EngineLoop.Step(11);
        // The non-looping 0.2-second system has stopped and been deactivated within 11 steps.
        Assert.False(dust.activeSelf);
        // Its rotation is local to a turned parent: pitched up, then turned with the muzzle.
        muzzle.localRotation = Quaternion.Euler(0f, 90f, 0f);
        task.rotation = new Vector3(-90f, 0f, 0f);
        task.OnUpdate();
        Assert.Same(dust, muzzle.GetChild(0).gameObject);
        Assert.True(dust.activeSelf);
        Assert.True(Vector3.Distance(Vector3.up, dust.transform.forward) < 1e-4f);
        // Pitch -90 sends local forward to up and local up to back; the muzzle's 90 degree turn
        // about y then keeps forward pointing up and takes back to left.
        Assert.True(Vector3.Distance(Vector3.left, dust.transform.rotation * Vector3.up) < 1e-4f);
    }

    [Fact]
    public void BubblePopsInHidesAfterItsDelayAndIsReusedAfterKill()
    {
        var prefab = new GameObject("SpeechBubble", typeof(RectTransform));
        var text = new GameObject("Text", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(prefab.transform, false);
        prefab.AddComponent<SpeechBubble>().Set("speechText", text);
        Pool.Register("SpeechBubble", prefab);
        var system = new GameObject("Bubbles").AddComponent<SpeechBubbleSystem>();

        var bubble = system.Create(null, Vector3.zero);
        Assert.False(bubble.gameObject.activeSelf);
        bubble.Speak("Hello");
        // Speak starts the pop-in at a tenth of full size; 25 steps later the scale is 1.
        Assert.Equal(0.1f, bubble.transform.localScale.x, 3);
        Assert.Equal("Hello", bubble.GetComponentInChildren<TextMeshProUGUI>().text);
        EngineLoop.Step(25);
        Assert.Equal(1f, bubble.transform.localScale.x, 3);

        // A new line cancels a hide in progress.
        bubble.Hide(0.2f);
        EngineLoop.Step(5);
        bubble.Speak("Again");
        EngineLoop.Step(10);
        Assert.True(bubble.gameObject.activeSelf);
        bubble.Hide();
        EngineLoop.Step();
        Assert.False(bubble.gameObject.activeSelf);

        bubble.Kill();
        Assert.Same(bubble, system.Create(null, Vector3.zero));
    }
}
