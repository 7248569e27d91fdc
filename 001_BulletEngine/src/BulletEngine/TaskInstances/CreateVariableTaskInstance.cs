/*
 * On start, creates a named variable set to the evaluated value and throws if the name already
 * exists; the base default then finishes it on the first update.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class CreateVariableTaskInstance : TaskInstance
	{
		CreateVariableTask task_ = null;
		public CreateVariableTaskInstance(TaskContext context, CreateVariableTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			bool isCreated = Context.CreateVariable(task_.Name, task_.Value.GetValue(Context));
			if(!isCreated)
			{
				throw new System.Exception(string.Format("BulletEngine/CreateVariable : {0} is already created", task_.Name));
			}
		}
	}
}
