/*
 * Holds a fixed message and creates a DebugTaskInstance for it in each context; that instance
 * decides what is reported.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    public sealed class DebugTask : Task
    {
        public DebugTask(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }

        public override TaskInstance CreateTaskInstance(TaskContext context) {
            return new DebugTaskInstance(context, this);
        }
    }
}
