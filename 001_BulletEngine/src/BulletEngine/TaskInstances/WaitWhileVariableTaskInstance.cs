/*
 * Keeps running while the evaluated target equals the value, checking on each update, and finishes
 * on the first update where the two differ.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class WaitWhileVariableTaskInstance : TaskInstance
	{
		WaitWhileVariableTask task_ = null;
		public WaitWhileVariableTaskInstance(TaskContext context, WaitWhileVariableTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
		}

		protected override bool _OnUpdate(float dt)
		{
			float target = task_.Target.GetValue(Context);
			float value = task_.Value.GetValue(Context);
			return target != value;
		}
	}
}
