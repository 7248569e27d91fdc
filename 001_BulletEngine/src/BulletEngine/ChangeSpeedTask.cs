/*
 * Changes a bullet's Speed toward a target value, optionally over a duration with easing, reading
 * and writing context.bullet.Speed for the ChangeNumericValueTask base.
 */
namespace BulletEngine
{
    public sealed class ChangeSpeedTask : ChangeNumericValueTask<ChangeSpeedTask>
    {
        public ChangeSpeedTask(
            NumericValue speed,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base(
            speed,
            duration,
            easingFunc
        ) {
        }

        protected override float ValueGetter(TaskContext context) {
            return context.bullet.Speed;
        }

        protected override void ValueSetter(TaskContext context, float value) {
            context.bullet.Speed = value;
        }

        /// <summary>
        /// Answers false, as ChangeSizeTask does; the acceleration and orbital tasks keep the base
        /// class's answer.
        /// </summary>
        protected override bool IsTransformValue() { return false; }
    }
}
