/*
 * Generic tween over a value of type T. Start reads the current value through the getter and the
 * target through the end-value getter, adding the two when the tween is relative, and evaluates
 * the duration once. Each update eases and clamps the elapsed fraction and writes the interpolated
 * value through the setter until the fraction reaches 1.
 */
namespace BulletEngine.TaskInstances
{
	public abstract class TweenTaskInstance<T> : TaskInstance
	{
		public delegate T Getter(TaskContext context);
		public delegate void Setter(TaskContext context, T value);
		public delegate T EndValueGetter(TaskContext context);

		Getter getter_ = null;
		Setter setter_ = null;
		EndValueGetter endValueGetter_ = null;
		NumericValue durationInput_ = 0;
		Setter instantSetter_ = null;
		ActionEngine.EasingFunc easingFunc_ = ActionEngine.Easings.Linear;
		bool isRelative_ = false;

		T startValue_ = default(T);
		T endValue_ = default(T);
		float elapsed_ = 0.0f;
		float duration_;

		public TweenTaskInstance(TaskContext context, NumericValue duration)
			: base(context)
		{
			durationInput_ = duration;
		}

		public void SetGetter(Getter getter)
		{
			getter_ = getter;
		}

		public void SetSetter(Setter setter)
		{
			setter_ = setter;
		}
		public void SetEndValueGetter(EndValueGetter endValueGetter)
		{
			endValueGetter_ = endValueGetter;
		}

		public void SetInstantSetter(Setter instantSetter)
		{
			instantSetter_ = instantSetter;
		}
		public void SetEasingFunc(ActionEngine.EasingFunc easingFunc)
		{
			easingFunc_ = easingFunc != null ? easingFunc : ActionEngine.Easings.Linear;
		}
		public void SetRelative(bool relative = true)
		{
			isRelative_ = relative;
		}

		protected override void _OnStart()
		{
			startValue_ = getter_(Context);
			if(isRelative_)
			{
				endValue_ = Add(endValueGetter_(Context), startValue_);
			}
			else
			{
				endValue_ = endValueGetter_(Context);
			}
			elapsed_ = 0;
			duration_ = durationInput_.GetValue(Context);
		}

		protected override bool _OnUpdate(float dt)
		{
			// A zero or negative duration writes the end value once through the instant setter and
			// finishes immediately.
			if(duration_ <= 0)
			{
				instantSetter_(Context, endValue_);
				return true;
			}
			else
			{
				elapsed_ += dt;
				float p = easingFunc_(elapsed_ / duration_);
				// Example: with duration 2 and linear easing, 0.5 s in gives t of 0.25; the tween
				// ends once the eased value clamps to 1.
				float t = UnityEngine.Mathf.Clamp01(p);
				T value = Lerp(startValue_, endValue_, t);
				setter_(Context, value);
				return t >= 1;
			}
		}

		protected abstract T Lerp(T a, T b, float p);
		protected abstract T Add(T a, T b);
	}
}
