/*
 * Runs child task instances one after another, moving to the next child in the same update once
 * the current one finishes, and completes when the last child is done. A variable map is pushed on
 * start and popped on end, and every child is killed on end.
 */
using System.Collections.Generic;

namespace BulletEngine.TaskInstances
{
	public sealed class SequenceTaskInstance : TaskInstance
	{
		SequenceTask task_ = null;
		readonly List<TaskInstance> childs_ = new List<TaskInstance>(10);
		int activeIndex_ = 0;
		public SequenceTaskInstance(TaskContext context, SequenceTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			Context.PushVariableMap();

			if(childs_.Count == 0)
			{
				List<Task> childTasks = task_.ChildTasks;
				for(int i = 0; i < childTasks.Count; i++)
				{
					TaskInstance childInstance = childTasks[i].CreateTaskInstance(Context);
					childs_.Add(childInstance);
				}
			}
			// Resetting to zero makes a restart replay from the first child, while children built
			// earlier are reused.
			activeIndex_ = 0;
		}

		protected override void _OnEnd()
		{
			Context.PopVariableMap();

			for(int i = 0; i < childs_.Count; i++)
			{
				childs_[i].Kill();
			}
		}

		protected override void _OnRestart()
		{
			for(int i = 0; i < childs_.Count; i++)
			{
				childs_[i].Restart();
			}
		}

		protected override bool _OnUpdate(float dt)
		{
			for(var i = activeIndex_; i < childs_.Count; i++)
			{
				if(!Context.IsAlive)
				{
					return true;
				}

				TaskInstance childInstance = childs_[i];
				bool done = childInstance.Update(dt);
				if(!done)
				{
					break;
				}

				++activeIndex_;
			}
			return activeIndex_ >= childs_.Count;
		}
	}
}
