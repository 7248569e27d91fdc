/*
 * Image effect for the camera it sits on. It draws every registered fluid object with one shared
 * material into an offscreen buffer through a hidden second camera. It then runs two
 * blend-material passes over that buffer and draws it over the unchanged scene. Layers and
 * materials are swapped in before the pass and restored afterwards in the same iteration order, so
 * the registry must not change between the two loops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FluidRendering
{
    [RequireComponent(typeof(Camera))]
    public sealed class FluidRenderingEffect : MonoBehaviour
    {
        /// <summary>
        /// Fluid objects are moved to this layer so the temp camera's culling mask sees only them.
        /// </summary>
        const int EFFECT_LAYER = 1;


        [SerializeField]
        private Material depthMaterial = null;
        [SerializeField]
        private Material blendMaterial = null;
        [SerializeField]
        private Material objectMaterial = null;


        private Camera attachedCamera_ = null;
        private GameObject tempCameraGo_ = null;
        private Camera tempCamera_ = null;

        private int sid_DepthTexture = 0;


        /// <summary>
        /// Every fluid object's materials, flattened in iteration order, so the restore loop can
        /// read them back with one running index.
        /// </summary>
        private readonly List<Material> originalMaterials_ = new List<Material>(256);


        private void Awake()
        {
            attachedCamera_ = GetComponent<Camera>();
            // Makes the main camera render a depth texture.
            attachedCamera_.depthTextureMode = DepthTextureMode.Depth;

            sid_DepthTexture = Shader.PropertyToID("_DepthTexture");

            PrepareTempCamera();
        }


        private void PrepareTempCamera()
        {
            tempCameraGo_ = new GameObject("FluidCamera");
            tempCamera_ = tempCameraGo_.AddComponent<Camera>();
            // Kept disabled so it draws only when Render() is called from OnRenderImage.
            tempCamera_.enabled = false;
        }


        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // 深度バッファの用意

            int width = source.width << 2;
            // Shifting left by 2 multiplies each side by four: a 1920x1080 source gives 7680x4320
            // buffers for all three temporaries.
            int height = source.height << 2;
            var depthTexture = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGBHalf);
            Graphics.Blit(source, depthTexture, depthMaterial);


            // 流体物体をレンダリング

            originalMaterials_.Clear();
            var fluidObjects = FluidObjectRegistry.Objects;
            foreach (var fo in fluidObjects)
            {
                var go = fo.gameObject;
                fo.originalLayer = go.layer;
                go.layer = EFFECT_LAYER;

                var renderer = fo.Renderer;
                // sharedMaterials returns a copy of the array, so the edited array has to be
                // assigned back for the swap to take effect.
                var materials = renderer.sharedMaterials;
                for (int i = 0; i < materials.Length; ++i)
                {
                    originalMaterials_.Add(materials[i]);
                    materials[i] = objectMaterial;
                }
                renderer.sharedMaterials = materials;

                // Enabled only for this render; the restore loop disables it again.
                renderer.enabled = true;
            }

            // Unlike the other temporaries, it has a depth buffer because it is the camera's
            // render target.
            var fluidObjectSurface = RenderTexture.GetTemporary(width, height, 8, RenderTextureFormat.ARGB32);
            fluidObjectSurface.filterMode = FilterMode.Bilinear;

            // CopyFrom runs first so the overrides below stick: same view as the main camera, but
            // clears to transparent black and draws only the effect layer.
            tempCamera_.CopyFrom(attachedCamera_);
            tempCamera_.clearFlags = CameraClearFlags.SolidColor;
            tempCamera_.backgroundColor = new Color(0, 0, 0, 0);
            tempCamera_.cullingMask = 1 << EFFECT_LAYER;
            tempCamera_.targetTexture = fluidObjectSurface;
            tempCamera_.renderingPath = RenderingPath.Forward;

            // The depth texture is bound only around this Render call and unbound before it is
            // released.
            objectMaterial.SetTexture(sid_DepthTexture, depthTexture);
            tempCamera_.Render();

            objectMaterial.SetTexture(sid_DepthTexture, null);

            // Must visit the set in the same order as the swap loop, because matIdx advances
            // across objects exactly as the Add calls did.
            int matIdx = 0;
            foreach (var fo in fluidObjects)
            {
                var go = fo.gameObject;
                go.layer = fo.originalLayer;

                var renderer = fo.Renderer;
                var materials = renderer.sharedMaterials;
                for (int i = 0; i < materials.Length; ++i)
                {
                    materials[i] = originalMaterials_[matIdx++];
                }
                renderer.sharedMaterials = materials;

                renderer.enabled = false;
            }


            // 流体物体のブラーレンダリング

            var blurRt = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGBHalf);
            blurRt.filterMode = FilterMode.Bilinear;

            // Pass 0 writes the surface into blurRt and pass 1 writes back into the surface, so
            // the final result ends up in fluidObjectSurface.
            RenderTexture.active = blurRt;
            GL.Clear(true, true, Color.clear);
            Graphics.Blit(fluidObjectSurface, blurRt, blendMaterial, 0);

            RenderTexture.active = fluidObjectSurface;
            GL.Clear(true, true, Color.clear);
            Graphics.Blit(blurRt, fluidObjectSurface, blendMaterial, 1);


            // Resets the active target so later rendering does not go to a temporary that is about
            // to be released.
            RenderTexture.active = null;

            // Copies the scene first, then pass 2 draws the processed fluid surface on top of it.
            Graphics.Blit(source, destination);
            Graphics.Blit(fluidObjectSurface, destination, blendMaterial, 2);


            // All three temporaries are released every frame.
            RenderTexture.ReleaseTemporary(fluidObjectSurface);
            RenderTexture.ReleaseTemporary(depthTexture);
            RenderTexture.ReleaseTemporary(blurRt);
        }
    }
}
