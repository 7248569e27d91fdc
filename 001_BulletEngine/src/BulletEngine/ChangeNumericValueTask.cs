/*
 * Numeric form of the value-change task: it builds a float tween instance over the stored duration
 * and gets the end value by evaluating endValue_ in the context.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
	abstract public class ChangeNumericValueTask<S> : ChangeValueTask<S, NumericValue, float> where S : Task
	{
		public ChangeNumericValueTask(NumericValue endValue, NumericValue duration, ActionEngine.EasingFunc easingFunc)
			: base(endValue, duration, easingFunc)
		{
		}

		override protected TweenTaskInstance<float> CreateTweenTaskInstance(TaskContext context)
		{
			return new FloatTweenTaskInstance(context, duration_);
		}

		override protected float EndValueGetter(TaskContext context)
		{
			return endValue_.GetValue(context);
		}
	}
}
