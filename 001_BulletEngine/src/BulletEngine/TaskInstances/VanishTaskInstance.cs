/*
 * Erases the context's bullet on start, then finishes on the first update through the base
 * default.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class VanishTaskInstance : TaskInstance
	{
		VanishTask task_ = null;
		public VanishTaskInstance(TaskContext context, VanishTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			Context.EraseBullet();
		}
	}
}
