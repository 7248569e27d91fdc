/*
 * Float tween instance: it interpolates with Mathf.Lerp, which clamps p to 0..1, and relative
 * tweens add end and start.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class FloatTweenTaskInstance : TweenTaskInstance<float>
	{
		public FloatTweenTaskInstance(TaskContext context, NumericValue duration)
			: base(context, duration)
		{
		}

		protected override float Lerp(float a, float b, float p)
		{
			return UnityEngine.Mathf.Lerp(a, b, p);
		}
		protected override float Add(float a, float b)
		{
			return a + b;
		}
	}
}
