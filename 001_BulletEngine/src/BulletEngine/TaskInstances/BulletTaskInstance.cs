/*
 * Spawns one bullet through the context and sets its stats from the task's values, evaluated in
 * that context. If there is a subtask, it is started in a subcontext bound to the new bullet and
 * stopped when that bullet dies. Each collision can start a task chosen by the kind of object hit.
 * That task runs from a StationaryBullet at the collision point that carries the reflected
 * direction and the bullet's stats.
 */
using UnityEngine;

namespace BulletEngine.TaskInstances {
public sealed class BulletTaskInstance : TaskInstance
{
    private BulletTask task_ = null;
    private IBullet myBullet_ = null;

    public BulletTaskInstance(TaskContext context, BulletTask task)
        : base(context)
    {
        task_ = task;
    }

    protected override void _OnStart()
    {
        // Direction is resolved by DirectionType before the bullet exists. A null result means the
        // sequencer made no bullet, and no stats, callbacks or subtask are set.
        myBullet_ = Context.CreateBullet(task_.BulletType, task_.DirectionType, task_.Direction.GetValue(Context));
        if (myBullet_ == null)
        {
            return;
        }

        myBullet_.Damage = task_.Damage.GetValue(Context);
        myBullet_.Acceleration = task_.Acceleration.GetValue(Context);
        myBullet_.Speed = task_.Speed.GetValue(Context);
        myBullet_.Size = task_.Size.GetValue(Context);
        // Bounce is stored as a whole count, so 2.6 becomes 3.
        myBullet_.Bounce = Mathf.RoundToInt(task_.Bounce.GetValue(Context));
        myBullet_.Invincible = task_.Invincible;
        myBullet_.Visible = task_.Visible;

        myBullet_.OrbitalAngle = task_.OrbitalAngle.GetValue(Context);
        myBullet_.OrbitalDistance = task_.OrbitalDistance.GetValue(Context);
        myBullet_.OrbitalSpeed = task_.OrbitalSpeed.GetValue(Context);
        myBullet_.DeltaPosition = task_.DeltaPosition.GetValue(Context);

        myBullet_.AddCollisionCallback(HandleCollisionTask);

        Task subTask = task_.SubTask;
        if (subTask == null)
        {
            return;
        }

        // The subcontext is bound to the new bullet, so Relative and self values in the subtask
        // refer to that bullet.
        TaskContext newContext = Context.CreateSubcontext(myBullet_);
        TaskInstance subTaskInstance = subTask.CreateTaskInstance(newContext);
        // Played through the sequencer, so the runner ticks the subtask independently of this
        // instance.
        Context.sequencer.Play(subTaskInstance);

        // Stops the subtask when its bullet dies, so it no longer drives a bullet that is gone.
        myBullet_.AddDeadCallbackOnce(() => Context.sequencer.Stop(subTaskInstance));
    }

    private void HandleCollisionTask(ObjectType objectType, Vector3 position3D, float dir, float reflectionDir)
    {
        // Once the context's bullet has been erased, collisions start nothing.
        if (!Context.IsAlive)
        {
            return;
        }

        Task collisionTask = SelectCollisionTask(objectType);
        if (collisionTask == null)
        {
            return;
        }

        IBullet stationaryBullet = new StationaryBullet(position3D);
        // The reflected direction becomes the heading, so Relative directions in the collision
        // task turn from the bounce.
        stationaryBullet.Direction = reflectionDir;
        stationaryBullet.Damage = myBullet_.Damage;
        stationaryBullet.Acceleration = myBullet_.Acceleration;
        stationaryBullet.Speed = myBullet_.Speed;
        stationaryBullet.Size = myBullet_.Size;

        TaskContext newContext = Context.CreateSubcontext(stationaryBullet);
        TaskInstance collisionTaskInstance = collisionTask.CreateTaskInstance(newContext);
        Context.sequencer.Play(collisionTaskInstance);
    }

    private Task SelectCollisionTask(ObjectType objectType)
    {
        if (objectType == ObjectType.Hero)
        {
            return task_.HeroCollisionTask;
        }

        if (objectType == ObjectType.Enemy)
        {
            return task_.EnemyCollisionTask;
        }

        if (objectType == ObjectType.Wall)
        {
            return task_.WallCollisionTask;
        }

        // Object types other than Hero, Enemy and Wall use the general object task, which may be
        // null.
        return task_.ObjectCollisionTask;
    }
}

}  // namespace BulletEngine.TaskInstances
