/*
 * Succeeds when the chosen input on the InputSituation found on this object or its children
 * reports a change state that matches checkValue. Each enum member maps to one input field, and
 * all are read through IChangeCheckable, so buttons, the gun change value and both directions
 * share one check.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using ReactiveValue;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Input")]
public sealed class CheckInputChanged: Conditional {
    public enum VariableType {
        FIRE,
        ROLL,
        MELEE,
        RELOAD,
        INTERACT,
        BOMB,

        GUN_CHANGE,

        MOVE_DIRECTION,
        AIM_DIRECTION,
    }


    public VariableType variable;
    /// <summary>
    /// Defaults to true, so the task succeeds when the input changed. Setting it false makes the
    /// task succeed only while the input is unchanged.
    /// </summary>
    public SharedBool checkValue = true;

    InputSituation input_;


    public CheckInputChanged() {}


    public override void OnAwake() {
        input_ = gameObject.GetComponentInChildren<InputSituation>();
    }

    public override TaskStatus OnUpdate() {
        // With no InputSituation found at awake, the task fails before any input is read.
        if (input_ == null) return TaskStatus.Failure;
        IChangeCheckable input;
        switch (variable) {
        case VariableType.FIRE:            input = input_.fire;              break;
        case VariableType.ROLL:            input = input_.roll;              break;
        case VariableType.MELEE:           input = input_.melee;             break;
        case VariableType.RELOAD:          input = input_.reload;            break;
        case VariableType.INTERACT:        input = input_.interact;          break;
        case VariableType.BOMB:            input = input_.bomb;              break;
        case VariableType.GUN_CHANGE:      input = input_.gunChange;         break;
        case VariableType.MOVE_DIRECTION:  input = input_.moveDirection;     break;
        case VariableType.AIM_DIRECTION:   input = input_.aimDirection;      break;
        // A value outside the listed members throws instead of failing, so a new member needs its
        // own case here.
        default: throw new System.Exception("not implemented variable type");
        }
        return (input.IsChanged() == checkValue.Value) ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
