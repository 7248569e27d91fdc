/*
 * Changes a bullet's OrbitalAngle toward a target value, optionally over a duration with easing.
 * ChangeNumericValueTask drives the change and reads and writes context.bullet.OrbitalAngle
 * through the two overrides.
 */
namespace BulletEngine
{
    public sealed class ChangeOrbitalAngleTask : ChangeNumericValueTask<ChangeOrbitalAngleTask>
    {
        public ChangeOrbitalAngleTask(
            NumericValue orbitalAngle,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base (
            orbitalAngle,
            duration,
            easingFunc
        ) {
        }

        protected override float ValueGetter(TaskContext context) {
            return context.bullet.OrbitalAngle;
        }

        protected override void ValueSetter(TaskContext context, float value) {
            context.bullet.OrbitalAngle = value;
        }
    }
}
