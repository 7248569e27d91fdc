/*
 * Changes a bullet's DeltaPosition vector toward a target Vector2Value, optionally over a duration
 * with easing. The generic ChangeVector2ValueTask base drives the change, reading and writing
 * context.bullet.DeltaPosition through ValueGetter and ValueSetter.
 */
using UnityEngine;

namespace BulletEngine
{
    public sealed class ChangeDeltaPositionTask : ChangeVector2ValueTask<ChangeDeltaPositionTask>
    {
        public ChangeDeltaPositionTask(
            Vector2Value deltaPosition,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base(
            deltaPosition,
            duration,
            easingFunc
        ) {
        }

        protected override Vector2 ValueGetter(TaskContext context) {
            return context.bullet.DeltaPosition;
        }

        protected override void ValueSetter(TaskContext context, Vector2 value) {
            context.bullet.DeltaPosition = value;
        }
    }
}
