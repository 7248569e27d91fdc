/*
 * Carries no data; its only job is creating a VanishTaskInstance for a given context.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    // 消滅する
    public sealed class VanishTask : Task
    {
        public override TaskInstance CreateTaskInstance(TaskContext context) => new VanishTaskInstance(context, this);
    }
}
