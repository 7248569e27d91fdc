/*
 * Drives FluidRenderingEffect through one frame in the test engine and checks what it does to the
 * fluid objects. A probe is added to the effect's own "FluidCamera" and records that camera's
 * settings and the fluids' state while it renders. The test then checks that the fluids come back
 * with their own layers and materials, that the depth texture binding is cleared, and that the
 * texture count stays flat over further frames.
 */
using System.Collections.Generic;
using FluidRendering;
using UnityEngine;
using Xunit;

public class FluidRenderingTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public FluidRenderingTests()
    {
        EngineLoop.Reset();
    }

    // Sits on the effect's private camera and notes what that camera is given to draw.
    sealed class RenderProbe : MonoBehaviour
    {
        /// <summary>
        /// Each OnRenderImage adds one camera summary line, then one Describe line for each fluid
        /// material slot, so the order within a frame is kept.
        /// </summary>
        public readonly List<string> seen = new List<string>();
        /// <summary>
        /// The test fills both fields after AddComponent. They are read only at render time.
        /// </summary>
        public List<FluidObject> fluids;
        public Material objectMaterial;

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            var camera = GetComponent<Camera>();
            var depth = (RenderTexture)objectMaterial.GetTexture("_DepthTexture");
            seen.Add("mask " + camera.cullingMask + ", target " + camera.targetTexture.width + ", depth " + depth.width + ", " + camera.clearFlags);
            seen.AddRange(Describe(fluids));
        }
    }

    /// <summary>
    /// With a null shader the material carries only its name, which Describe prints to show which
    /// material sits in each slot.
    /// </summary>
    static Material Named(string name)
    {
        return new Material((Shader)null) { name = name };
    }

    [Fact]
    public void FluidObjectsAreDrawnAloneWithTheObjectMaterialThenPutBackHidden()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, -10);
        var effect = camera.gameObject.AddComponent<FluidRenderingEffect>();
        var objectMaterial = Named("object");
        // Only objectMaterial is kept, because the probe and the assertions read it. The other two
        // materials only need to exist.
        foreach (var field in new[] { "depthMaterial", "blendMaterial", "objectMaterial" })
            effect.Set(field, field == "objectMaterial" ? objectMaterial : Named(field));

        var fluids = new List<FluidObject>();
        // There are two blobs, one with materials a and b and one with c. That makes three slots,
        // which is why the probe expects three "object" lines.
        foreach (var materials in new[] { new[] { Named("a"), Named("b") }, new[] { Named("c") } })
        {
            var go = new GameObject("Blob", typeof(MeshRenderer));
            // The blob layer of 5 shows whether the layer is restored after the pass, which
            // renders them on layer 1.
            go.layer = 5;
            go.GetComponent<Renderer>().sharedMaterials = materials;
            fluids.Add(go.AddComponent<FluidObject>());
        }
        // The effect's camera already exists right after AddComponent, so it can be found by name.
        var probe = GameObject.Find("FluidCamera").AddComponent<RenderProbe>();
        probe.fluids = fluids;
        probe.objectMaterial = objectMaterial;

        Assert.False(fluids[0].Renderer.enabled);
        EngineLoop.Step();
        Assert.Equal(DepthTextureMode.Depth, camera.depthTextureMode);
        // During the draw, every slot shows layer 1, an enabled renderer and the object material.
        Assert.Equal(new[] { "mask 2, target 7680, depth 7680, SolidColor", "1 True object", "1 True object", "1 True object" }, probe.seen);
        // The fluid camera is expected at the main camera's position after the frame.
        Assert.Equal(camera.transform.position, probe.transform.position);
        // Afterwards each object has its own layer and materials, in their order, and is hidden again.
        Assert.Equal(new[] { "5 False a", "5 False b", "5 False c" }, Describe(fluids));
        Assert.Null(objectMaterial.GetTexture("_DepthTexture"));

        // The temporary textures go back to the pool each frame.
        int textures = Resources.FindObjectsOfTypeAll<RenderTexture>().Length;
        // The count is taken after the first frame, so three more frames must leave it unchanged
        // if each frame releases what it takes.
        EngineLoop.Step(3);
        Assert.Equal(textures, Resources.FindObjectsOfTypeAll<RenderTexture>().Length);
    }

    /// <summary>
    /// Returns one "layer enabled material" line per material slot, in renderer order and in list
    /// order.
    /// </summary>
    static List<string> Describe(List<FluidObject> fluids)
    {
        var result = new List<string>();
        foreach (var fluid in fluids)
            foreach (var material in fluid.Renderer.sharedMaterials)
                result.Add(fluid.gameObject.layer + " " + fluid.Renderer.enabled + " " + material.name);
        return result;
    }
}
