using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Runs ChildTask Repeat times. A named repeat lets its children read "name.index" and
	/// "name.count".
	/// </summary>
	public sealed class RepeatTask : Task
	{
		public RepeatTask(Task childTask, NumericValue repeat)
			: this("", childTask, repeat)
		{
		}

		public RepeatTask(string name, Task childTask, NumericValue repeat)
		{
			Name      = name;
			ChildTask = childTask;
			SetRepeat(repeat);
		}

		public string       Name      { get; private set; }
		public Task         ChildTask { get; private set; }
		public NumericValue Repeat    { get; private set; }

		/// <summary>
		/// No count (null) becomes 0, which repeats for the task's whole life.
		/// </summary>
		public RepeatTask SetRepeat(NumericValue repeat)
		{
			Repeat = repeat ?? 0;
			return this;
		}

		public override TaskInstance CreateTaskInstance(TaskContext context) => new RepeatTaskInstance(context, this);
	}
}
