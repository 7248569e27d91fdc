/*
 * Holds the name and value of a variable assignment; CreateTaskInstance pairs them with a context
 * in a SetVariableTaskInstance.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Stores Value into the existing variable Name.
	/// </summary>
	public sealed class SetVariableTask : Task
	{
		public SetVariableTask(string name, NumericValue value)
		{
			Name  = name;
			// A Value built from a name reads that variable at each evaluation, not here.
			Value = value;
		}

		public string       Name  { get; private set; }
		public NumericValue Value { get; private set; }

		public override TaskInstance CreateTaskInstance(TaskContext context) => new SetVariableTaskInstance(context, this);
	}
}
