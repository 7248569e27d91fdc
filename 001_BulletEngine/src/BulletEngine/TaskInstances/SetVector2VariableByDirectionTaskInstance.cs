/*
 * Turns an evaluated direction angle into a vector with MathHelper.AngleToVector and stores its
 * components in the existing variables name.x and name.y during start. If either variable is
 * missing, it throws before anything is written.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class SetVector2VariableByDirectionTaskInstance : TaskInstance
	{
		SetVector2VariableByDirectionTask task_ = null;
		public SetVector2VariableByDirectionTaskInstance(TaskContext context, SetVector2VariableByDirectionTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			var nameX = task_.Name + ".x";
			var nameY = task_.Name + ".y";
			_AbortVariableExists(nameX);
			_AbortVariableExists(nameY);

			var direction = task_.Direction.GetValue(Context);
			var v = MathHelper.AngleToVector(direction);
			Context.SetVariable(nameX, v.x);
			Context.SetVariable(nameY, v.y);
		}
	}
}
