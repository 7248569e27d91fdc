/*
 * Runs every child task instance side by side. Each update advances each unfinished child once,
 * and the task finishes when all of them have reported done. The children share a variable map
 * that is pushed on start and popped on end, when they are also killed.
 */
using System.Collections.Generic;

namespace BulletEngine.TaskInstances
{
	public sealed class ParallelTaskInstance : TaskInstance
	{
		ParallelTask task_ = null;
		readonly List<TaskInstance> childs_ = new List<TaskInstance>();
		bool[] doneFlags_ = null;
		public ParallelTaskInstance(TaskContext context, ParallelTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			Context.PushVariableMap();

			List<Task> childTasks = task_.ChildTasks;
			// Children are built only once. A later start reuses them and only resets the flags.
			if(childs_.Count == 0)
			{
				for(int i = 0; i < childTasks.Count; i++)
				{
					if(!Context.IsAlive)
					{
						return;
					}

					TaskInstance childInstance = childTasks[i].CreateTaskInstance(Context);
					childs_.Add(childInstance);
				}
			}
			// Flags are reallocated on every start, so a restart reruns all children; they follow
			// the same order as childs_.
			doneFlags_ = new bool[childTasks.Count];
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
			bool result = true;
			for(var i = 0; i < childs_.Count; i++)
			{
				if(!Context.IsAlive)
				{
					return true;
				}

				if(doneFlags_[i])
				{
					continue;
				}

				TaskInstance childInstance = childs_[i];
				bool childResult = childInstance.Update(dt);
				if(childResult)
				{
					doneFlags_[i] = true;
				}
				else
				{
					// Example: with three children where only the second is still running, result
					// ends false, and the next update skips the first and third.
					result = false;
				}
			}
			return result;
		}
	}
}
