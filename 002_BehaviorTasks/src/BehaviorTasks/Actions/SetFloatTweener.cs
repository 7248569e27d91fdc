/*
 * Behavior tree action that starts a named FloatTweener toward value over duration when the task
 * starts. With waiting off it succeeds at once; with waiting on it stays Running until the tweener
 * no longer reports IsTweening.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare/ValueTweener")]
    public sealed class SetFloatTweener : Action {
        public SharedString name;
        public SharedFloat value = 0;
        public SharedFloat duration = 1f;
        public SharedBool waiting = false;
        FloatTweener tweener_ = null;

        public override void OnAwake() {
            foreach (var tweener in gameObject.GetComponents<FloatTweener>()) {
                if (tweener.name == name.Value) {
                    tweener_ = tweener;
                    break;
                }
            }
        }

        public override void OnStart() {
            // Without a matching tweener nothing starts, and OnUpdate then reports Failure.
            if (tweener_ == null) {
                return;
            }
            tweener_.StartTween(value.Value, duration.Value);
        }

        public override TaskStatus OnUpdate() {
            if (tweener_ == null) {
                return TaskStatus.Failure;
            }
            if (!waiting.Value) {
                return TaskStatus.Success;
            }
            return (tweener_.IsTweening) ? TaskStatus.Running : TaskStatus.Success;
        }
    }
}
