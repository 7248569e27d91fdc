/*
 * Stores a homing task's direction and duration values and builds a HomingTaskInstance that
 * carries them.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
	public sealed class HomingTask : Task
	{
		public NumericValue Direction { get; private set; }
		public NumericValue Duration { get; private set; }
		public HomingTask(NumericValue direction, NumericValue duration)
		{
			this.Direction = direction;
			this.Duration = duration;
		}

		/// <summary>
		/// Each call builds a new instance bound to the given context, with this task as its data.
		/// </summary>
		public override TaskInstance CreateTaskInstance(TaskContext context)
		{
			return new HomingTaskInstance(context, this);
		}
	}
}
