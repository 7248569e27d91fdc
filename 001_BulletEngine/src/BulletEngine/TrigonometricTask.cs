using BulletEngine.TaskInstances;

namespace BulletEngine
{
    /// <summary>
    /// Applies one trigonometric operator to Value. Name, Type and Value are stored as given and
    /// handed to TrigonometricTaskInstance.
    /// </summary>
    public sealed class TrigonometricTask : Task
    {
        public TrigonometricTask(string name, OperatorType type, NumericValue value)
        {
            Name  = name;
            Type  = type;
            Value = value;
        }

        public string Name { get; private set; }
        public OperatorType Type { get; private set; }
        public NumericValue Value { get; private set; }

        /// <summary>
        /// Lists the reciprocal and inverse functions as well as sine, cosine and tangent. COS and
        /// SIN are the short spellings of COSINE and SINE.
        /// </summary>
        public enum OperatorType {
            SINE,
            COSINE,
            TANGENT,
            COSECANT,
            SECANT,
            COTANGENT,
            ARCSINE,
            ARCCOSINE,
            ARCTANGENT,
            COS = COSINE,
            SIN = SINE,
        }

        /// <summary>
        /// Each run gets its own instance for the given context.
        /// </summary>
        public override TaskInstance CreateTaskInstance(TaskContext context) {
            return new TrigonometricTaskInstance(context, this);
        }
    }
}
