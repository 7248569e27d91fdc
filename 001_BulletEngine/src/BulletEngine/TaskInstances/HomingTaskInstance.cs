/*
 * Steers the context's bullet toward the player on every update. Direction and duration are
 * evaluated again each time, and the task ends once the time accumulated from dt reaches the
 * duration.
 */
using UnityEngine;

namespace BulletEngine.TaskInstances {
public sealed class HomingTaskInstance : TaskInstance
{
    private HomingTask task_ = null;

    private float elapsed_ = 0;

    public HomingTaskInstance(TaskContext context, HomingTask task)
        : base(context)
    {
        task_ = task;
    }

    protected override void _OnStart()
    {
        elapsed_ = 0;

    }

    protected override bool _OnUpdate(float dt)
    {
        elapsed_ += dt;

        // The Direction value is an offset from the straight line to the player.
        float direction = Context.ComputeDirection(DirectionType.Aim, task_.Direction.GetValue(Context));
        Context.bullet.Direction = direction;

        float duration = task_.Duration.GetValue(Context);
        // A duration of 0 or less ends the task on its first update.
        return (elapsed_ >= duration);
    }
}

}  // namespace BulletEngine.TaskInstances
