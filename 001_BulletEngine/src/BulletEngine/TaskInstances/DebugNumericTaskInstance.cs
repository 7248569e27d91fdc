/*
 * Logs the numeric value evaluated in the instance's context once, when the instance starts.
 */
using UnityEngine;

namespace BulletEngine.TaskInstances {
public sealed class DebugNumericTaskInstance : TaskInstance
{
    private DebugNumericTask task_ = null;

    public DebugNumericTaskInstance(TaskContext context, DebugNumericTask task)
        : base(context)
    {
        task_ = task;
    }

    protected override void _OnStart()
    {
        Debug.Log(task_.Value.GetValue(Context));
    }
}

}  // namespace BulletEngine.TaskInstances
