/*
 * Holds two numbers to compare; CreateTaskInstance hands them with the context to a
 * WaitWhileVariableTaskInstance.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Waits while Target equals Value.
	/// </summary>
	public sealed class WaitWhileVariableTask : Task
	{
		public WaitWhileVariableTask(NumericValue target, NumericValue value)
		{
			Target = target;
			Value  = value;
		}

		/// <summary>
		/// Either side may name a variable, which is read anew through the context at each
		/// evaluation.
		/// </summary>
		public NumericValue Target { get; private set; }
		public NumericValue Value  { get; private set; }

		public override TaskInstance CreateTaskInstance(TaskContext context) => new WaitWhileVariableTaskInstance(context, this);
	}
}
