// Stand-in for Unity's engine: Light, Flare, WindZone and ParticleSystem. Nothing is lit, blown or emitted; each keeps
// what is set on it.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2,
        Area = 3
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public enum LightRenderMode
    {
        Auto = 0,
        ForcePixel = 1,
        ForceVertex = 2
    }

    public sealed class Flare : Object
    {
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float bounceIntensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public int cullingMask = -1;
        public Texture cookie;
        public float cookieSize = 10f;
        public Flare flare;
        public LightRenderMode renderMode;
        public LightShadows shadows;
        public Rendering.LightShadowResolution shadowResolution = Rendering.LightShadowResolution.FromQualitySettings;
        public int shadowCustomResolution = -1;
        public float shadowStrength = 1f;
        public float shadowBias = 0.05f;
        public float shadowNormalBias = 0.4f;
        public float shadowNearPlane = 0.2f;
        public int bakedIndex;
    }

    public sealed class WindZone : Component
    {
        public float windMain = 1f;
    }

    // A system that does not loop stops by itself when its duration has passed (Unity's defaults: 5 s, looping).
    public sealed class ParticleSystem : Component
    {
        bool playing_;
        float end_;

        [field: SerializeField] public float duration { get; set; } = 5f;
        [field: SerializeField] public bool loop { get; set; } = true;
        public bool isPlaying { get { return playing_ && (loop || Time.time < end_); } }

        public void Play()
        {
            playing_ = true;
            end_ = Time.time + duration;
        }

        public void Stop() { playing_ = false; }
    }
}

namespace UnityEngine.Rendering
{
    public enum LightShadowResolution
    {
        FromQualitySettings = -1,
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }
}
