/*
 * Keeps a static set of enabled FluidObject components, which FluidRenderingEffect walks on every
 * frame it renders. Each object hides its own renderer when enabled, so it appears only in that
 * effect's separate camera pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FluidRendering
{
    public static class FluidObjectRegistry
    {
        public static HashSet<FluidObject> Objects => objects_;

        private static readonly HashSet<FluidObject> objects_ = new HashSet<FluidObject>();
    }


    [RequireComponent(typeof(Renderer))]
    public sealed class FluidObject : MonoBehaviour
    {
        /// <summary>
        /// Holds the object's layer while the effect moves it onto its render layer; it is written
        /// and read back within a single render.
        /// </summary>
        [System.NonSerialized]
        public int originalLayer = 0;

        public Renderer Renderer { get; private set; }


        private void OnEnable()
        {
            FluidObjectRegistry.Objects.Add(this);

            Renderer = GetComponent<Renderer>();
            Renderer.enabled = false;
        }


        private void OnDisable()
        {
            FluidObjectRegistry.Objects.Remove(this);
        }
    }
}
