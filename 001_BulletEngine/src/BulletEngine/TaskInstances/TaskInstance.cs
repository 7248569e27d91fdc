/*
 * Base lifecycle shared by all running tasks. Update moves an instance from Ready to Playing by
 * calling _OnStart, then calls _OnUpdate on each update until it returns true, after which _OnEnd
 * runs and the state becomes Done. Kill and Restart let containers stop or rerun their children.
 */
using UnityEngine;

namespace BulletEngine.TaskInstances
{
	public abstract class TaskInstance
	{
		public enum State
		{
			Ready,
			Playing,
			Done,
		}

		public static int lastTaskId_ = 0;

		public int TaskId { get; private set; }
		public TaskContext Context { get; private set; }
		State state_ = State.Ready;
		public TaskInstance(TaskContext context)
		{
			TaskId = lastTaskId_++;
			Context = context;
		}

		abstract protected void _OnStart();
		virtual protected bool _OnUpdate(float dt)
		{
			return true;
		}
		virtual protected void _OnEnd()
		{
		}
		virtual protected void _OnRestart()
		{
		}

		public bool Update(float dt)
		{
			if(state_ == State.Done)
			{
				return true;
			}
			if(state_ == State.Ready)
			{
				_OnStart();
				state_ = State.Playing;
				Context.StartTime = Time.time;
			}
			Context.DeltaTime = dt;

			var rv = _OnUpdate(dt);
			if(rv)
			{
				_OnEnd();
				state_ = State.Done;
			}
			return rv;
		}

		public void Kill()
		{
			if(state_ == State.Done)
			{
				return;
			}

			// _OnEnd runs only for a Playing instance, so a Ready instance that never started
			// skips its cleanup, such as popping a variable map.
			if(state_ == State.Playing)
			{
				_OnEnd();
			}
			state_ = State.Done;
		}

		public void Restart()
		{
			if(state_ != State.Done)
			{
				Kill();
			}

			state_ = State.Ready;
			_OnRestart();
		}

		protected void _AbortVariableExists(string name)
		{
			float value = Context.GetVariable(name);
			if(float.IsNaN(value))
			{
				throw new System.Exception(string.Format("{0} : {1} couldn't be found", GetType().ToString(), name));
			}
		}
	}
}
