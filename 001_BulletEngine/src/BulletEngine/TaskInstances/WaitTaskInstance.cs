/*
 * Waits until the summed delta time reaches the duration; the duration is reevaluated each update,
 * and elapsed resets on start.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class WaitTaskInstance : TaskInstance
	{
		WaitTask task_ = null;
		float elapsed_ = 0f;

		public WaitTaskInstance(TaskContext context, WaitTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			elapsed_ = 0f;
		}

		protected override bool _OnUpdate(float dt)
		{
			elapsed_ += dt;

			return (elapsed_ >= task_.Duration.GetValue(Context));
		}
	}
}
