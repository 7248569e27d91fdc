using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Stores the unit vector of Direction (degrees) into the existing variables "Name.x" and "Name.y".
	/// </summary>
	public sealed class SetVector2VariableByDirectionTask : Task
	{
		public SetVector2VariableByDirectionTask(string name, NumericValue direction)
		{
			Name      = name;
			Direction = direction;
		}

		public string       Name      { get; private set; }
		public NumericValue Direction { get; private set; }

		public override TaskInstance CreateTaskInstance(TaskContext context) => new SetVector2VariableByDirectionTaskInstance(context, this);
	}
}
