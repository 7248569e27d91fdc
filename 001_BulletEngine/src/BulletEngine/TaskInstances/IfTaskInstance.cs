/*
 * Conditional branch that pushes a variable scope and compares two values once at start. It then
 * builds an instance of the chosen branch on the same context, so the branch's variables land in
 * that scope. Updates are forwarded to the child. Ending pops the scope and kills the child, and
 * restarting restarts the child without comparing again.
 */
using UnityEngine;

namespace BulletEngine.TaskInstances {
public sealed class IfTaskInstance : TaskInstance
{
    private IfTask task_ = null;
    private TaskInstance childInstance_ = null;

    public IfTaskInstance(TaskContext context, IfTask task)
        : base(context)
    {
        task_ = task;
    }

    protected override void _OnStart()
    {
        // The scope is pushed before the alive check so _OnEnd always has a scope to pop.
        Context.PushVariableMap();

        if (Context.IsAlive == false)
        {
            // With no bullet, no child is built and _OnUpdate reports the task as ended.
            return;
        }

        Task nextTask = (_IsTrue(task_) ? task_.OnTrue : task_.OnFalse);
        if (nextTask != null)
        {
            // The child shares this context, not a subcontext, so its reads and writes see the
            // same variables.
            childInstance_ = nextTask.CreateTaskInstance(Context);
        }
    }

    protected override void _OnEnd()
    {
        Context.PopVariableMap();

        if (childInstance_ != null)
        {
            childInstance_.Kill();
        }
    }

    protected override void _OnRestart()
    {
        if (childInstance_ != null)
        {
            childInstance_.Restart();
        }
    }

    protected override bool _OnUpdate(float dt)
    {
        if (childInstance_ != null)
        {
            return childInstance_.Update(dt);
        }

        // With no child, because the bullet was gone or the branch was null, the task ends right
        // away.
        return true;
    }

    private bool _IsTrue(IfTask task)
    {
        float lhs = task.Target.GetValue(Context);
        float rhs = task.Value.GetValue(Context);

        switch (task.Op)
        {
            case IfTask.OpType.EQUAL: return (lhs == rhs);
            case IfTask.OpType.NOT_EQUAL: return (lhs != rhs);
            case IfTask.OpType.LESS: return (lhs < rhs);
            case IfTask.OpType.LESS_EQUAL: return (lhs <= rhs);
            case IfTask.OpType.GREATER: return (lhs > rhs);
            case IfTask.OpType.GREATER_EQUAL: return (lhs >= rhs);
        }
        // Any operator not listed counts as false. A missing variable reads as NaN, which makes
        // EQUAL false and NOT_EQUAL true.
        return false;
    }
}

}  // namespace BulletEngine.TaskInstances
