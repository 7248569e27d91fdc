/*
 * Repeats a child task a set number of times, restarting it after each completion. Within one
 * update it runs at most 128 iterations, so children that finish at once can loop several times in
 * a frame. When the task has a name, it exposes name.count and name.index in a variable map pushed
 * on start.
 */
namespace BulletEngine.TaskInstances
{
	public sealed class RepeatTaskInstance : TaskInstance
	{
		RepeatTask task_ = null;
		TaskInstance childTaskInstance_ = null;
		int loopCount_ = 0;
		public RepeatTaskInstance(TaskContext context, RepeatTask task)
			: base(context)
		{
			task_ = task;
		}

		protected override void _OnStart()
		{
			Context.PushVariableMap();

			if(task_.Name != "")
			{
				Context.CreateVariable(string.Format("{0}.count", task_.Name), task_.Repeat.GetValue(Context));
				Context.CreateVariable(string.Format("{0}.index", task_.Name), 0);
			}
			childTaskInstance_ = task_.ChildTask.CreateTaskInstance(Context);
			loopCount_ = 0;
		}

		protected override void _OnEnd()
		{
			Context.PopVariableMap();
			childTaskInstance_.Kill();
		}

		protected override void _OnRestart()
		{
			childTaskInstance_.Restart();
		}

		protected override bool _OnUpdate(float dt)
		{
			float repeatCount = task_.Repeat.GetValue(Context);
			if(task_.Name != "")
			{
				Context.SetVariable(string.Format("{0}.count", task_.Name), repeatCount);
				Context.SetVariable(string.Format("{0}.index", task_.Name), loopCount_);
			}

			// A repeat count of zero or less means looping forever, so result stays false.
			bool willInfinity = repeatCount <= 0;
			bool result = false;
			for(int i = 0; i < 128; ++i)
			{
				if(!Context.IsAlive)
				{
					return true;
				}

				if(task_.Name != "")
				{
					Context.SetVariable(string.Format("{0}.index", task_.Name), loopCount_);
				}

				bool rv = childTaskInstance_.Update(dt);
				if(!rv)
				{
					break;
				}

				++loopCount_;
				// Example: with Repeat 3, the task finishes when loopCount_ reaches 3, after the
				// child's third completion, and no restart follows.
				result = !willInfinity && loopCount_ >= repeatCount;
				if(result)
				{
					break;
				}

				childTaskInstance_.Restart();
			}
			return result;
		}
	}
}
