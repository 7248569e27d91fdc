/*
 * Vector2 tween instance: it interpolates with Vector2.Lerp, and relative tweens add the end
 * offset to the start vector component-wise.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class Vector2TweenTaskInstance : TweenTaskInstance<UnityEngine.Vector2>
	{
		public Vector2TweenTaskInstance(TaskContext context, NumericValue duration)
			: base(context, duration)
		{
		}
		protected override UnityEngine.Vector2 Lerp(UnityEngine.Vector2 a, UnityEngine.Vector2 b, float p)
		{
			return UnityEngine.Vector2.Lerp(a, b, p);
		}
		protected override UnityEngine.Vector2 Add(UnityEngine.Vector2 a, UnityEngine.Vector2 b)
		{
			return a + b;
		}
	}
}
