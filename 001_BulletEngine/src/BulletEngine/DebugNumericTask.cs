/*
 * Holds a NumericValue and creates a DebugNumericTaskInstance for it in each context; that
 * instance decides what is reported.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    public sealed class DebugNumericTask : Task
    {
        public DebugNumericTask(NumericValue value)
        {
            Value = value;
        }

        public NumericValue Value { get; private set; }

        public override TaskInstance CreateTaskInstance(TaskContext context) {
            return new DebugNumericTaskInstance(context, this);
        }
    }
}
