using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Stores a random number between MinValue and MaxValue into the existing variable Name.
	/// </summary>
	public sealed class SetVariableByRandomTask : Task
	{
		public SetVariableByRandomTask(string name, NumericValue minValue, NumericValue maxValue)
		{
			Name     = name;
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public string       Name     { get; private set; }
		public NumericValue MinValue { get; private set; }
		public NumericValue MaxValue { get; private set; }

		public override TaskInstance CreateTaskInstance(TaskContext context) => new SetVariableByRandomTaskInstance(context, this);
	}
}
