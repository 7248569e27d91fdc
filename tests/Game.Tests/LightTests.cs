/*
 * Checks two light components: PlacableLight's Save turns a Light's settings into a string
 * dictionary that Load writes onto another Light, and LampLight varies a child Light's intensity
 * each step within bounds set around its starting value.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LightTests
{
    public LightTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void PlacedLightSettingsAreSavedAndLoadedIntoAnotherLight()
    {
        // The test creates this pool object before saving, so Save and Load run with one present
        // in the scene.
        new GameObject("Pool").AddComponent<ObjectPoolForCustomSerialize>();
        var saved = new GameObject("Lamp", typeof(Light), typeof(PlacableLight));
        var light = saved.GetComponent<Light>();
        light.color = new Color(0.2f, 0.4f, 0.6f, 1f);
        light.intensity = 2.5f;
        light.type = LightType.Spot;
        light.shadows = LightShadows.Soft;
        light.shadowResolution = UnityEngine.Rendering.LightShadowResolution.High;
        light.flare = new Flare { name = "Glow" };
        Dictionary<string, string> data = saved.GetComponent<PlacableLight>().Save();

        var loaded = new GameObject("Copy", typeof(Light), typeof(PlacableLight));
        loaded.GetComponent<PlacableLight>().Load(data);
        var copy = loaded.GetComponent<Light>();
        Assert.Equal(light.color, copy.color);
        Assert.Equal(2.5f, copy.intensity);
        Assert.Equal(LightType.Spot, copy.type);
        Assert.Equal(LightShadows.Soft, copy.shadows);
        Assert.Equal(UnityEngine.Rendering.LightShadowResolution.High, copy.shadowResolution);
        // The flare comes back as the very same Flare object, not an equal copy.
        Assert.Same(light.flare, copy.flare);
        // Range is never set, so this checks that its default value survives the round trip.
        Assert.Equal(light.range, copy.range);
    }

    [Fact]
    public void LampFlickersAroundItsStartingIntensity()
    {
        var go = new GameObject("Lamp");
        new GameObject("Bulb", typeof(Light)).transform.SetParent(go.transform);
        go.GetComponentInChildren<Light>().intensity = 2f;
        var lamp = go.AddComponent<LampLight>();
        lamp.frequency = 1f;
        lamp.vibrance = 0.5f;
        var seen = new HashSet<float>();
        for (int i = 0; i < 30; ++i)
        {
            EngineLoop.Step();
            seen.Add(lamp.targetLight.intensity);
            // The bounds are the starting 2 plus or minus half of it, in line with vibrance 0.5.
            Assert.InRange(lamp.targetLight.intensity, 1f, 3f);
        }
        // More than 20 distinct values in 30 steps means the intensity changes on nearly every
        // step.
        Assert.True(seen.Count > 20);
    }
}
