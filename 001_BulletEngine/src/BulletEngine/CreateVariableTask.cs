using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Creates a variable in the innermost scope; no value (null) starts it at 0.
	/// </summary>
	public sealed class CreateVariableTask : Task
	{
		public CreateVariableTask(string name, NumericValue value)
		{
			Name  = name;
			Value = value ?? 0;
		}

		public string       Name  { get; private set; }
		public NumericValue Value { get; private set; }

		public override TaskInstance CreateTaskInstance(TaskContext context) => new CreateVariableTaskInstance(context, this);
	}
}
