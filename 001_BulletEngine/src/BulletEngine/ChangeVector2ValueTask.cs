/*
 * Vector2 form of the value-change task: it creates a Vector2 tween instance over the stored
 * duration and gets the end vector by evaluating endValue_ in the context.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
	abstract public class ChangeVector2ValueTask<S> : ChangeValueTask<S, Vector2Value, UnityEngine.Vector2> where S : Task
	{
		public ChangeVector2ValueTask(Vector2Value endValue, NumericValue duration, ActionEngine.EasingFunc easingFunc)
			: base(endValue, duration, easingFunc)
		{
		}

		override protected TweenTaskInstance<UnityEngine.Vector2> CreateTweenTaskInstance(TaskContext context)
		{
			return new Vector2TweenTaskInstance(context, duration_);
		}

		override protected UnityEngine.Vector2 EndValueGetter(TaskContext context)
		{
			return endValue_.GetValue(context);
		}
	}
}
