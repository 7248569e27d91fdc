// Replacement for the missing ActionEngine tween library: easing functions (t in 0..1 -> eased 0..1).
// Fields of the delegate type, as callers store them in `var` locals (BulletPatterns.cs).
namespace ActionEngine
{
    public delegate float EasingFunc(float t);

    public static class Easings
    {
        const float BackOvershoot = 1.70158f;

        public static readonly EasingFunc Linear = t => t;
        public static readonly EasingFunc QuadIn = t => t * t;
        public static readonly EasingFunc QuadOut = t => t * (2f - t);
        public static readonly EasingFunc QuartIn = t => t * t * t * t;
        public static readonly EasingFunc QuartOut = t => 1f - QuartIn(1f - t);
        public static readonly EasingFunc BackIn = t => t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
        public static readonly EasingFunc BackOut = t => 1f - BackIn(1f - t);
    }
}
