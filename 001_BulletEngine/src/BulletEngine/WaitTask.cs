/*
 * Stores a NumericValue duration, set once at construction, and creates a WaitTaskInstance that
 * receives the context and this task.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    // 一定時間待機する
    public sealed class WaitTask : Task
    {
        public WaitTask(NumericValue duration)
        {
            Duration = duration;
        }


        public NumericValue Duration { get; private set; }


        public override TaskInstance CreateTaskInstance(TaskContext context) => new WaitTaskInstance(context, this);
    }
}
