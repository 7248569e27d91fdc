// Stand-in for the Behavior Designer asset: tasks (Task, Action, Conditional), their status and category,
// and the composites and decorator a tree assembled in code is made of (Sequence, Selector, Parallel, ReturnSuccess),
// with the lower-priority conditional abort.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public enum AbortType { None, LowerPriority }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskCategoryAttribute : Attribute
    {
        public TaskCategoryAttribute(string category) { }
    }

    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;
        [SerializeField] string friendlyName_;
        bool running_;

        public GameObject GameObject { set { gameObject = value; } }
        public Transform Transform { set { transform = value; } }
        public Behavior Owner { get; set; }
        public string FriendlyName { get { return friendlyName_; } set { friendlyName_ = value; } }

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }
        public virtual void OnBehaviorComplete() { }

        protected T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        protected Coroutine StartCoroutine(IEnumerator routine) { return Owner.StartCoroutine(routine); }
        protected void StopCoroutine(IEnumerator routine) { Owner.StopCoroutine(routine); }
        protected GameObject GetDefaultGameObject(GameObject go) { return go == null ? gameObject : go; }

        // One tick as the runner gives it: OnStart when the task begins, OnUpdate, OnEnd once it is no longer Running.
        internal TaskStatus Run()
        {
            if (!running_)
            {
                running_ = true;
                OnStart();
            }
            var status = OnUpdate();
            if (status != TaskStatus.Running)
                Abort();
            return status;
        }

        internal virtual void Abort()
        {
            if (!running_)
                return;
            running_ = false;
            OnEnd();
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    // A composite runs its children in order within one tick and resumes at the running one on the next.
    // One whose abort type is LowerPriority has its leading conditionals checked again each tick while a later
    // sibling runs; once they all succeed, the running sibling is aborted and the run goes back to it.
    public abstract class ParentTask : Task
    {
        public List<Task> children = new List<Task>();
        public AbortType abortType;
        int current_;

        public override void OnStart() { current_ = 0; }

        internal override void Abort()
        {
            foreach (var child in children)
                child.Abort();
            base.Abort();
        }

        // Runs children until one returns Running or `stopAt`; all others passed means the opposite of `stopAt`.
        protected TaskStatus RunChildren(TaskStatus stopAt)
        {
            for (int i = 0; i < current_; ++i)
            {
                var earlier = children[i] as ParentTask;
                if (earlier != null && earlier.abortType == AbortType.LowerPriority
                    && earlier.children.TakeWhile(c => c is Conditional).All(c => c.Run() == TaskStatus.Success))
                {
                    children[current_].Abort();
                    current_ = i;
                }
            }
            for (; current_ < children.Count; ++current_)
            {
                var status = children[current_].Run();
                if (status == TaskStatus.Running || status == stopAt)
                    return status;
            }
            return stopAt == TaskStatus.Failure ? TaskStatus.Success : TaskStatus.Failure;
        }
    }

    public class Sequence : ParentTask
    {
        public override TaskStatus OnUpdate() { return RunChildren(TaskStatus.Failure); }
    }

    public class Selector : ParentTask
    {
        public override TaskStatus OnUpdate() { return RunChildren(TaskStatus.Success); }
    }

    // A decorator: runs its one child and succeeds once the child has finished, whatever it returned.
    public class ReturnSuccess : ParentTask
    {
        public override TaskStatus OnUpdate() { return children[0].Run() == TaskStatus.Running ? TaskStatus.Running : TaskStatus.Success; }
    }

    // Ticks every unfinished child each tick: fails as soon as one fails, succeeds when all have succeeded.
    public class Parallel : ParentTask
    {
        TaskStatus[] results_;

        public override void OnStart() { results_ = new TaskStatus[children.Count]; }

        public override TaskStatus OnUpdate()
        {
            var result = TaskStatus.Success;
            for (int i = 0; i < children.Count; ++i)
            {
                if (results_[i] != TaskStatus.Success)
                    results_[i] = children[i].Run();
                if (results_[i] == TaskStatus.Failure)
                    return TaskStatus.Failure;
                if (results_[i] == TaskStatus.Running)
                    result = TaskStatus.Running;
            }
            return result;
        }
    }
}
