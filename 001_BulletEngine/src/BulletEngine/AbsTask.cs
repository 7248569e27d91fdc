using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Stores the absolute value of Value into the existing variable Name.
	/// </summary>
	public sealed class AbsTask : Task
	{
		public AbsTask(string name, NumericValue value)
		{
			Name  = name;
			Value = value;
		}

		public string       Name  { get; private set; }
		public NumericValue Value { get; private set; }

		public override TaskInstance CreateTaskInstance(TaskContext context) => new AbsTaskInstance(context, this);
	}
}
