/*
 * Moves a bullet's Position toward a target Vector2Value, optionally over a duration with easing.
 * ChangeVector2ValueTask drives the change and reads and writes context.bullet.Position through
 * the two overrides.
 */
using UnityEngine;

namespace BulletEngine
{
    public sealed class ChangePositionTask : ChangeVector2ValueTask<ChangePositionTask>
    {
        public ChangePositionTask(
            Vector2Value position,
            NumericValue duration        = null,
            ActionEngine.EasingFunc easingFunc = null
        ) : base(
            position,
            duration,
            easingFunc
        ) {
        }

        protected override Vector2 ValueGetter(TaskContext context) {
            return context.bullet.Position;
        }

        protected override void ValueSetter(TaskContext context, Vector2 value) {
            context.bullet.Position = value;
        }
    }
}
