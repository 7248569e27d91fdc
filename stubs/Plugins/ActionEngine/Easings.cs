// Replacement for the missing ActionEngine tween library: easing functions (t in 0..1 -> eased 0..1).
using UnityEngine;

namespace ActionEngine
{
    public delegate float EasingFunc(float t);

    public static class Easings
    {
        const float BackOvershoot = 1.70158f;

        public static float Linear(float t) { return t; }
        public static float QuadIn(float t) { return t * t; }
        public static float QuadOut(float t) { return t * (2f - t); }
        public static float QuartIn(float t) { return t * t * t * t; }
        public static float QuartOut(float t) { return 1f - QuartIn(1f - t); }
        public static float BackIn(float t) { return t * t * ((BackOvershoot + 1f) * t - BackOvershoot); }
        public static float BackOut(float t) { return 1f - BackIn(1f - t); }
    }
}
