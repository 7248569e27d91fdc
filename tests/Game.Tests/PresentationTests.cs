/*
 * Checks three presentation helpers run through the engine loop: Billboard turning to match the
 * main camera, Benchmark03 spawning labelled text objects of one of two kinds, and
 * AnimatorEventHelper forwarding named events to its onEvent listeners.
 */
using System.Collections.Generic;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

public class PresentationTests
{
    public PresentationTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void BillboardFacesAlongTheMainCamerasViewRay()
    {
        new GameObject("Other", typeof(Camera)).transform.position = new Vector3(50, 0, 0);
        var off = new GameObject("Off", typeof(Camera)) { tag = "MainCamera" };
        off.GetComponent<Camera>().enabled = false;
        // Of the three cameras, only this one is both enabled and tagged MainCamera; the others
        // are an untagged one and a disabled tagged one.
        var main = new GameObject("Main", typeof(Camera)) { tag = "MainCamera" };
        main.transform.position = new Vector3(0, 10, -10);
        var board = new GameObject("Board");
        board.transform.position = new Vector3(0, 0, 0);
        board.AddComponent<Billboard>();

        EngineLoop.Step();
        // With the camera at (0, 10, -10) and the board at the origin, the ray from camera to
        // board is (0, -10, 10), so the board faces away from the camera along it.
        var expected = new Vector3(0, -10, 10).normalized;
        Assert.True((board.transform.forward - expected).magnitude < 1e-4f, board.transform.forward.ToString());
    }

    [Fact]
    public void BenchmarkSpawnsCentredYellowTexts()
    {
        var bench = new GameObject("Bench").AddComponent<Benchmark03>();
        bench.NumberOfNPC = 3;
        EngineLoop.Step();
        var texts = Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(3, texts.Length);
        foreach (var text in texts)
            Assert.Equal("@ Center 96 RGBA(1.000, 1.000, 0.000, 1.000)", text.text + " " + text.alignment + " " + text.fontSize + " " + text.color);

        // The other kind draws with the font's material.
        var font = new Font { material = new Material((Shader)null) };
        var meshBench = new GameObject("Bench").AddComponent<Benchmark03>();
        // SpawnType 1 makes TextMesh objects instead of TextMeshPro ones.
        meshBench.SpawnType = 1;
        meshBench.NumberOfNPC = 1;
        meshBench.TheFont = font;
        EngineLoop.Step();
        var mesh = Object.FindObjectOfType<TextMesh>();
        Assert.Equal("@ MiddleCenter 96", mesh.text + " " + mesh.anchor + " " + mesh.fontSize);
        Assert.Same(font.material, mesh.GetComponent<Renderer>().sharedMaterial);
    }

    [Fact]
    public void AnimatorEventReachesTheListenersOfTheHelper()
    {
        var helper = new GameObject("Body").AddComponent<AnimatorEventHelper>();
        var received = new List<string>();
        helper.onEvent.AddListener(received.Add);
        helper.SendEvent("Footstep");
        Assert.Equal(new[] { "Footstep" }, received);
        // A copy has its own event, without the runtime listeners.
        Object.Instantiate(helper).SendEvent("Copied");
        Assert.Single(received);
    }
}
