/*
 * Changes a bullet's Size toward a target value, optionally over a duration with easing, reading
 * and writing context.bullet.Size for the ChangeNumericValueTask base.
 */
namespace BulletEngine
{
    public sealed class ChangeSizeTask : ChangeNumericValueTask<ChangeSizeTask>
    {
        public ChangeSizeTask(
            NumericValue size,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base (
            size,
            duration,
            easingFunc
        ) {
        }

        protected override float ValueGetter(TaskContext context) {
            return context.bullet.Size;
        }

        protected override void ValueSetter(TaskContext context, float value) {
            context.bullet.Size = value;
        }

        /// <summary>
        /// Answers false, as ChangeSpeedTask does; the acceleration and orbital tasks keep the base
        /// class's answer.
        /// </summary>
        protected override bool IsTransformValue() { return false; }
    }
}
