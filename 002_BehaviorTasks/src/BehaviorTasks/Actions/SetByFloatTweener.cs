/*
 * Behavior tree action that copies the value, target value or duration of a FloatTweener into a
 * shared float. The tweener is found once at awake by matching its name against the name field,
 * searching only the FloatTweener components on this object.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare/ValueTweener")]
    public sealed class SetByFloatTweener : Action {

        public enum MemberType {
            VALUE,
            DST_VALUE,
            DURATION,
        }

        public SharedString name;
        public MemberType type = MemberType.VALUE;
        public SharedFloat variable;
        FloatTweener tweener_ = null;

        public override void OnAwake() {
            // The first match wins; if none matches, every update fails.
            foreach (var tweener in gameObject.GetComponents<FloatTweener>()) {
                if (tweener.name == name.Value) {
                    tweener_ = tweener;
                    break;
                }
            }
        }

        public override TaskStatus OnUpdate() {
            if (tweener_ == null) {
                return TaskStatus.Failure;
            }
            // SetValue writes through the shared variable, so other tasks reading it see the
            // copied value.
            variable.SetValue(_GetValue());
            return TaskStatus.Success;
        }

        float _GetValue() {
            switch (type) {
            case MemberType.VALUE:
                return tweener_.value;
            case MemberType.DST_VALUE:
                return tweener_.dstValue;
            case MemberType.DURATION:
                return tweener_.duration;
            default:
                // Reached only for values outside the three declared members.
                throw new Exception("unknown type");
            }
        }
    }
}
