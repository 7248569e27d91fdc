/*
 * Behavior tree action that rotates the Enemy on this object toward the hero on the horizontal
 * plane, turning by at most a fixed angle per frame. Without a positive duration it succeeds as
 * soon as it faces the hero; with one it keeps tracking and stays Running until the time is up.
 */
using UnityEngine;
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare")]
    public sealed class LookAtHero : Action {
        public SharedFloat angularVelocity = 300f; // deg/sec
        public SharedFloat duration = -1; // no limit if duration is not positive
        Transform heroTr_ = null;
        Enemy enemy_ = null;
        float elapsed_ = 0f;

        public override void OnAwake() {
            var hero = Backpack.Locator.Resolve<Hero>();
            heroTr_ = hero.transform;
            enemy_ = GetComponent<Enemy>();
        }

        public override void OnStart() {
            elapsed_ = 0f;
        }

        public override TaskStatus OnUpdate() {
            var is_duration_control = duration.Value > 0;
            if (is_duration_control && elapsed_ >= duration.Value) {
                return TaskStatus.Success;
            }
            elapsed_ += Time.deltaTime;

            // Largest turn allowed this frame, in radians; e.g. 300 deg/sec at 0.02 s per frame
            // gives 6 degrees.
            var aVel = angularVelocity.Value * Time.deltaTime * Mathf.Deg2Rad;
            var currForward = enemy_.transform.forward.normalized;
            var dstForward = _GetDirectionTowardsHero();
            // The dot product is clamped because rounding can push it slightly outside [-1, 1],
            // where Acos returns NaN.
            var angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(currForward, dstForward), -1f, 1f));

            // Snaps to the target when the remaining angle is smaller than this frame's step, so
            // the turn does not overshoot.
            if (Mathf.Abs(angle) < Mathf.Abs(aVel)) {
                enemy_.transform.forward = dstForward;
                return is_duration_control ? TaskStatus.Running : TaskStatus.Success;
            }
            else {
                var axis = Vector3.Cross(currForward, dstForward);
                var rot = Quaternion.AngleAxis(aVel * Mathf.Rad2Deg, axis);
                enemy_.transform.forward = rot * currForward;
                return TaskStatus.Running;
            }
        }

        Vector3 _GetDirectionTowardsHero() {
            if (heroTr_ == null) {
                // With no hero transform the target direction is the zero vector.
                return Vector3.zero;
            }
            var ret = (heroTr_.position - transform.position);
            ret.y = 0f;
            return ret.normalized;
        }
    }
}
