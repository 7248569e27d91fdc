/*
 * Applies one arithmetic operator to two evaluated operands and stores the result in an existing
 * named variable. All of this happens during start, so the task completes on its first update.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class OperatorTaskInstance : TaskInstance
	{
		OperatorTask task_ = null;
		public OperatorTaskInstance(TaskContext context, OperatorTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			float curValue = Context.GetVariable(task_.Name);
			// A NaN lookup marks a missing variable, so the variable must be created before the
			// operator writes to it.
			if(float.IsNaN(curValue))
			{
				throw new System.Exception(string.Format("BulletEngine/OperateVariable : {0} couldn't be found", task_.Name));
			}
			float a = task_.A.GetValue(Context);
			float b = task_.B.GetValue(Context);
			float computedValue = _ComputeOperator(task_.Type, a, b);
			Context.SetVariable(task_.Name, computedValue);
		}

		float _ComputeOperator(OperatorTask.OpType type, float a, float b)
		{
			switch(task_.Type)
			{
			case OperatorTask.OpType.PLUS:
				return a + b;
			case OperatorTask.OpType.MINUS:
				return a - b;
			case OperatorTask.OpType.MULTIPLY:
				return a * b;
			case OperatorTask.OpType.DIVIDE:
				return a / b;
			default:
				throw new System.Exception("unknown operator " + type);
			}
		}
	}
}
