/*
 * Changes a bullet's OrbitalDistance toward a target value, optionally over a duration with
 * easing. ChangeNumericValueTask drives the change and reads and writes
 * context.bullet.OrbitalDistance through the two overrides.
 */
namespace BulletEngine
{
    public sealed class ChangeOrbitalDistanceTask : ChangeNumericValueTask<ChangeOrbitalDistanceTask>
    {
        public ChangeOrbitalDistanceTask(
            NumericValue orbitalDistance,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base (
            orbitalDistance,
            duration,
            easingFunc
        ) {
        }

        protected override float ValueGetter(TaskContext context) {
            return context.bullet.OrbitalDistance;
        }

        protected override void ValueSetter(TaskContext context, float value) {
            context.bullet.OrbitalDistance = value;
        }
    }
}
