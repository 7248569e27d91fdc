/*
 * On start, invokes the given script with the context, skipping a null script, and finishes on the
 * first update.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class ScriptTaskInstance : TaskInstance
	{
		BulletScript script_ = null;

		public ScriptTaskInstance(TaskContext context, BulletScript script)
			: base(context)
		{
			script_ = script;
		}

		protected override void _OnStart()
		{
			if(script_ != null)
			{
				script_.Invoke(Context);
			}
		}
	}
}
