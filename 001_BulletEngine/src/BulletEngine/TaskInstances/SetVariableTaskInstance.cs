/*
 * Assigns an evaluated value to a named variable that must already exist. Start throws when the
 * lookup fails, and the assignment happens in the single update.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class SetVariableTaskInstance : TaskInstance
	{
		SetVariableTask task_ = null;
		public SetVariableTaskInstance(TaskContext context, SetVariableTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			_AbortVariableExists(task_.Name);
		}

		protected override bool _OnUpdate(float dt)
		{
			Context.SetVariable(task_.Name, task_.Value.GetValue(Context));
			return true;
		}
	}
}
