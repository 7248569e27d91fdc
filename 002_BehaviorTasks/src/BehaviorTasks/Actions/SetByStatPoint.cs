/*
 * Behavior tree action that copies one StatPoint value (raw, min, max, scaled or scaled max) into
 * a shared float each time it runs. The StatPoint is picked at awake as the first one, on this
 * object or its children, whose name equals statName.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare/StatPoint")]
    public sealed class SetByStatPoint : Action {

        public enum VariableType {
            POINT,
            MIN_POINT,
            MAX_POINT,
            SCALED_POINT,
            SCALED_MAX_POINT,
        }

        public VariableType variable = VariableType.SCALED_POINT;
        public SharedFloat dstVariable;
        public SharedString statName;
        StatPoint statPoint_;

        public override void OnAwake() {
            // GetComponentsInChildren also searches this object itself. The first match is kept
            // and later matches are ignored.
            foreach (var point in gameObject.GetComponentsInChildren<StatPoint>()) {
                if (point.name == statName.Value) {
                    statPoint_ = point;
                    break;
                }
            }
        }

        public override TaskStatus OnUpdate() {
            // The value is assigned directly, and the task reports Success after the write.
            dstVariable.Value = _GetValue();
            return TaskStatus.Success;
        }

        float _GetValue() {
            switch (variable) {
            case VariableType.POINT:
                return statPoint_.Point;
            case VariableType.MIN_POINT:
                return statPoint_.MinPoint;
            case VariableType.MAX_POINT:
                return statPoint_.MaxPoint;
            case VariableType.SCALED_POINT:
                return statPoint_.ScaledPoint;
            case VariableType.SCALED_MAX_POINT:
                return statPoint_.ScaledMaxPoint;
            default:
                // Reached only for values outside the five declared members.
                throw new Exception("unknown variable type");
            }
        }
    }
}
