/*
 * Logs the task's fixed message once, when the instance starts.
 */
using UnityEngine;

namespace BulletEngine.TaskInstances {
public sealed class DebugTaskInstance : TaskInstance
{
    private DebugTask task_ = null;

    public DebugTaskInstance(TaskContext context, DebugTask task)
        : base(context)
    {
        task_ = task;
    }

    protected override void _OnStart()
    {
        Debug.Log(task_.Message);
    }
}

}  // namespace BulletEngine.TaskInstances
