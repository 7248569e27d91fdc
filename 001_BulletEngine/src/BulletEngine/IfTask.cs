/*
 * Describes a conditional branch: a comparison operator, two numeric operands, and a task for each
 * outcome, all fixed at construction. IfTaskInstance performs the comparison and runs the chosen
 * task. Because OnFalse defaults to null, a branch can be given only a true case.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    public sealed class IfTask : Task
    {
        public IfTask(
            OpType op,
            NumericValue target,
            NumericValue value,
            Task onTrue,
            Task onFalse = null
        ) {
            Op      = op;
            Target  = target;
            Value   = value;
            OnTrue  = onTrue;
            OnFalse = onFalse;
        }

        public OpType  Op      { get; private set; }
        public NumericValue Target  { get; private set; }
        public NumericValue Value   { get; private set; }
        public Task    OnTrue  { get; private set; }
        public Task    OnFalse { get; private set; }

        /// <summary>
        /// Op selects one of these six comparisons for IfTaskInstance to apply to Target and Value.
        /// </summary>
        public enum OpType {
            EQUAL,
            NOT_EQUAL,
            LESS,
            LESS_EQUAL,
            GREATER,
            GREATER_EQUAL,
        }

        public override TaskInstance CreateTaskInstance(TaskContext context) {
            return new IfTaskInstance(context, this);
        }
    }
}
