/*
 * Changes a bullet's OrbitalSpeed toward a target value, optionally over a duration with easing.
 * ChangeNumericValueTask drives the change and reads and writes context.bullet.OrbitalSpeed
 * through the two overrides.
 */
namespace BulletEngine
{
    public sealed class ChangeOrbitalSpeedTask : ChangeNumericValueTask<ChangeOrbitalSpeedTask>
    {
        public ChangeOrbitalSpeedTask(
            NumericValue orbitalSpeed,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base (
            orbitalSpeed,
            duration,
            easingFunc
        ) {
        }

        protected override float ValueGetter(TaskContext context) {
            return context.bullet.OrbitalSpeed;
        }

        protected override void ValueSetter(TaskContext context, float value) {
            context.bullet.OrbitalSpeed = value;
        }
    }
}
