/*
 * Base for tasks that tween a value toward an end value. CreateTaskInstance builds a typed tween
 * instance through the subclass factory, then wires the subclass's getter, setter, end-value
 * getter and instant setter into it, along with easing and the relative flag. Subclasses choose
 * the value type R and how it is read from and written to the bullet.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
	abstract public class ChangeValueTask<S, V, R> : Task where S : Task
	{
		protected V endValue_ = default(V);
		protected NumericValue duration_ = null;
		protected ActionEngine.EasingFunc easingFunc_ = null;

		protected bool isRelative_ = false;

		public ChangeValueTask(V endValue, NumericValue duration, ActionEngine.EasingFunc easingFunc)
		{
			if(duration == null)
			{
				// A null duration becomes 0, which the tween instance treats as an instant set on
				// its first update.
				duration = 0.0f;
			}
			endValue_ = endValue;
			duration_ = duration;
			easingFunc_ = easingFunc;
		}

		public S SetRelative(bool relative = true)
		{
			isRelative_ = relative;
			// The cast to S lets calls be chained; `as` yields null when this object is not an S.
			return this as S;
		}

		sealed public override TaskInstance CreateTaskInstance(TaskContext context)
		{
			TweenTaskInstance<R> instance = CreateTweenTaskInstance(context);
			instance.SetGetter(ValueGetter);
			instance.SetSetter(ValueSetter);
			instance.SetEndValueGetter(EndValueGetter);
			instance.SetInstantSetter(InstantSetter);
			instance.SetEasingFunc(easingFunc_);
			instance.SetRelative(isRelative_);
			return instance;
		}

		protected void InstantSetter(TaskContext context, R value)
		{
			ValueSetter(context, value);
			if(IsTransformValue())
			{
				context.bullet.ApplyTransformImmediately();
			}
		}

		virtual protected bool IsTransformValue()
		{
			return true;
		}

		abstract protected TweenTaskInstance<R> CreateTweenTaskInstance(TaskContext context);
		abstract protected R ValueGetter(TaskContext context);
		abstract protected void ValueSetter(TaskContext context, R value);
		abstract protected R EndValueGetter(TaskContext context);
	}
}
