/*
 * Sets a bullet's Visible flag in one step, with no duration or easing, by wrapping a short script
 * in a ScriptTaskInstance.
 */
using BulletEngine.TaskInstances;

namespace BulletEngine
{
    public sealed class ChangeVisibleTask : Task
    {
        public ChangeVisibleTask(bool visible) {
            Visible = visible;
        }

        public bool Visible { get; private set; }

        public override TaskInstance CreateTaskInstance(TaskContext context) {
            return new ScriptTaskInstance(context, new BulletScript(c => {
                // A context without a bullet is skipped rather than failing.
                if (c.bullet == null) return;
                c.bullet.Visible = Visible;
            }));
        }
    }
}
