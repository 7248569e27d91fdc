/*
 * Wraps a callback that receives the context: start does nothing, and the single update invokes
 * the callback and finishes.
 */
namespace BulletEngine.TaskInstances
{
	public class SimpleTaskInstance : TaskInstance
	{
		public delegate void Setter(TaskContext c);
		Setter setter_;

		public SimpleTaskInstance(TaskContext context, Setter setter)
			: base(context)
		{
			setter_ = setter;
		}

		protected override void _OnStart()
		{
		}

		protected override bool _OnUpdate(float dt)
		{
			setter_(Context);
			return true;
		}
	}
}
