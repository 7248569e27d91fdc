/*
 * Behavior tree action that turns this object toward the enemy nearest to it, smoothing its
 * forward vector for a fixed duration. The target is chosen only once, in OnStart, so an enemy
 * that comes closer later is ignored.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare")]
    public sealed class LookAtCloseEnemy : Action {
        public SharedFloat duration = 0.5f;
        public SharedFloat smoothTime = 0.2f;
        EnemyManager enemyManager_ = null;
        Transform closeEnemyTr_ = null;
        float elapsed_ = 0;
        Vector3 dampVel_ = Vector3.zero;

        public override void OnAwake() {
            enemyManager_ = Backpack.Locator.Resolve<EnemyManager>();
        }

        public override void OnStart() {
            var closeEnemy = enemyManager_.FindClosestEnemy(transform.position);
            closeEnemyTr_ = (closeEnemy != null) ? closeEnemy.transform : null;
            elapsed_ = 0;
            dampVel_ = Vector3.zero;
        }

        public override TaskStatus OnUpdate() {
            // Fails when no enemy was found at start.
            if (closeEnemyTr_ == null) {
                return TaskStatus.Failure;
            }
            // Elapsed time is checked before it is advanced, so a zero or negative duration
            // succeeds without turning at all.
            if (elapsed_ >= duration.Value) {
                return TaskStatus.Success;
            }
            elapsed_ += Time.deltaTime;

            var vel = (closeEnemyTr_.position - transform.position);
            // The vertical offset is dropped so the object only turns on the horizontal plane.
            vel.y = 0;
            var dstForward = vel.normalized;
            transform.forward = Vector3.SmoothDamp(transform.forward, dstForward, ref dampVel_, smoothTime.Value);

            return TaskStatus.Running;
        }
    }
}
