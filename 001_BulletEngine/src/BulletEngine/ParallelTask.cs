/*
 * Groups child tasks in the order given and builds a ParallelTaskInstance from a context and
 * itself; ChildTasks exposes the live list, so callers can add children after construction.
 */
using System.Collections.Generic;
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    // 並行実行用のタスク
    public sealed class ParallelTask : Task
    {
        private readonly List<Task> childTasks_ = new List<Task>(10);


        public ParallelTask(params Task[] tasks)
        {
            childTasks_.AddRange(tasks);
        }


        public List<Task> ChildTasks => childTasks_;


        public override TaskInstance CreateTaskInstance(TaskContext context) => new ParallelTaskInstance(context, this);
    }
}
