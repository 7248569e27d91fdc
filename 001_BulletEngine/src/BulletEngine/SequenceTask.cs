/*
 * Groups child tasks in the order given and builds a SequenceTaskInstance from a context and
 * itself; ChildTasks exposes the live list, so callers can add children after construction.
 */
using System.Collections.Generic;
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    // 順次実行用のタスク
    public sealed class SequenceTask : Task
    {
        private readonly List<Task> childTasks_ = new List<Task>(10);


        public SequenceTask(params Task[] tasks)
        {
            childTasks_.AddRange(tasks);
        }


        public List<Task> ChildTasks => childTasks_;


        public override TaskInstance CreateTaskInstance(TaskContext context) => new SequenceTaskInstance(context, this);
    }
}
