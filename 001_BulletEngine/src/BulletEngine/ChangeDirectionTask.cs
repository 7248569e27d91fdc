/*
 * Supplies the hooks a numeric-change task uses to steer a bullet: the current direction, a setter
 * for it, and a target direction computed from the direction type.
 */
using UnityEngine;
using ActionEngine;

namespace BulletEngine
{
	public sealed class ChangeDirectionTask : ChangeNumericValueTask<ChangeDirectionTask>
	{
		DirectionType directionType_ = DirectionType.Relative;

		public ChangeDirectionTask(
			DirectionType directionType,
			NumericValue direction,
			NumericValue duration = null,
			EasingFunc easingFunc = null) : base(
				direction,
				duration,
				easingFunc)
		{
			directionType_ = directionType;
		}

		protected override float ValueGetter(TaskContext context)
		{
			return context.bullet.Direction;
		}

		protected override void ValueSetter(TaskContext context, float value)
		{
			context.bullet.Direction = value;
			// Each write also updates the context's LastDirection, keeping it equal to the
			// bullet's direction.
			context.LastDirection = value;
		}

		protected sealed override float EndValueGetter(TaskContext context)
		{
			return context.ComputeDirection(directionType_, endValue_.GetValue(context));
		}
	}
}
