/*
 * Compares one of three Vector2 inputs from the InputSituation on this object or its children with
 * a shared vector, and succeeds when they match.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Input")]
public sealed class CheckInputValue_Vector2: Conditional {
    public enum VariableType {
        MOVE_DIRECTION,
        AIM_DIRECTION,
        AIM_POINT,
    }


    public VariableType variable;
    public SharedVector2 checkValue;

    InputSituation input_;


    public CheckInputValue_Vector2() {}


    public override void OnAwake() {
        input_ = gameObject.GetComponentInChildren<InputSituation>();
    }

    public override TaskStatus OnUpdate() {
        if (input_ == null) return TaskStatus.Failure;
        // The zero default only lasts until the switch, because each listed member overwrites it
        // and any other value throws.
        var value = Vector2.zero;
        switch (variable) {
        case VariableType.MOVE_DIRECTION:  value = input_.moveDirection.Value;      break;
        case VariableType.AIM_DIRECTION:   value = input_.aimDirection.Value;       break;
        case VariableType.AIM_POINT:       value = input_.aimPoint.Value;           break;
        default: throw new System.Exception("not implemented variable type");
        }
        // Unity's Vector2 equality uses a very small tolerance, so tiny float differences still
        // count as a match.
        return (value == checkValue.Value) ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
