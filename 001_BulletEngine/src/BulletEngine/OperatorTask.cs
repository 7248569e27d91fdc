using BulletEngine.TaskInstances;

namespace BulletEngine
{
	/// <summary>
	/// Stores A op B into the existing variable Name.
	/// </summary>
	public sealed class OperatorTask : Task
	{
		public OperatorTask(string name, OpType type, NumericValue a, NumericValue b)
		{
			Name = name;
			Type = type;
			A    = a;
			B    = b;
		}

		public string       Name { get; private set; }
		public OpType       Type { get; private set; }
		public NumericValue A    { get; private set; }
		public NumericValue B    { get; private set; }

		/// <summary>
		/// ADD, SUB, MUL and DIV are the short spellings of the same operators.
		/// </summary>
		public enum OpType {
			PLUS,
			MINUS,
			MULTIPLY,
			DIVIDE,
			ADD = PLUS,
			SUB = MINUS,
			MUL = MULTIPLY,
			DIV = DIVIDE,
		}

		public override TaskInstance CreateTaskInstance(TaskContext context) => new OperatorTaskInstance(context, this);
	}
}
