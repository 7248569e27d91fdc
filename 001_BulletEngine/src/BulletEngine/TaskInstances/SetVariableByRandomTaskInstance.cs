/*
 * Each update writes a random value from UnityEngine.Random.Range, taken between the evaluated min
 * and max, into an existing named variable, then finishes; start throws when the variable is
 * missing.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class SetVariableByRandomTaskInstance : TaskInstance
	{
		SetVariableByRandomTask task_ = null;
		public SetVariableByRandomTaskInstance(TaskContext context, SetVariableByRandomTask task)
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
			var min = task_.MinValue.GetValue(Context);
			var max = task_.MaxValue.GetValue(Context);
			Context.SetVariable(task_.Name, UnityEngine.Random.Range(min, max));
			return true;
		}
	}
}
