/*
 * Behavior tree action that turns this object to face the way it has moved since the
 * CharacterMotor's LastPosition, smoothing the turn for a fixed duration.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare")]
    public sealed class LookAtMoving : Action {
        public SharedFloat duration = 0.5f;
        public SharedFloat smoothTime = 0.2f;
        CharacterMotor motor_ = null;
        float elapsed_ = 0;
        Vector3 dampVel_ = Vector3.zero;

        public override void OnAwake() {
            motor_ = GetComponent<CharacterMotor>();
        }

        public override void OnStart() {
            elapsed_ = 0;
            dampVel_ = Vector3.zero;
        }

        public override TaskStatus OnUpdate() {
            if (elapsed_ >= duration.Value) {
                return TaskStatus.Success;
            }
            elapsed_ += Time.deltaTime;

            // The heading is the displacement from LastPosition; if the object has not moved,
            // normalized gives a zero vector.
            var dstForward = (transform.position - motor_.LastPosition).normalized;
            transform.forward = Vector3.SmoothDamp(transform.forward, dstForward, ref dampVel_, smoothTime.Value);

            return TaskStatus.Running;
        }
    }
}
