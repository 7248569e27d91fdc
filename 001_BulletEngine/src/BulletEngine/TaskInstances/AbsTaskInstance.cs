/*
 * Sets a named variable to the absolute value of an evaluated input and finishes in one update;
 * start throws when the variable does not exist.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class AbsTaskInstance : TaskInstance
	{
		AbsTask task_ = null;
		public AbsTaskInstance(TaskContext context, AbsTask task)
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
			float value = task_.Value.GetValue(Context);
			float result = UnityEngine.Mathf.Abs(value);
			Context.SetVariable(task_.Name, result);
			return true;
		}
	}
}
