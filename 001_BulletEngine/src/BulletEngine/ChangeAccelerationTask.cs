/*
 * Changes a bullet's Acceleration toward a target value, optionally over a duration with easing.
 * The generic ChangeNumericValueTask base drives the change and uses ValueGetter and ValueSetter
 * to read and write context.bullet.Acceleration.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    public sealed class ChangeAccelerationTask : ChangeNumericValueTask<ChangeAccelerationTask>
    {
        public ChangeAccelerationTask(
            NumericValue acceleration,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base (
            acceleration,
            duration,
            easingFunc
        ) {
        }

        protected override float ValueGetter(TaskContext context) {
            return context.bullet.Acceleration;
        }

        protected override void ValueSetter(TaskContext context, float value) {
            context.bullet.Acceleration = value;
        }
    }
}
