/*
 * Reads the current boolean state of one button-like input from the InputSituation on this object
 * or its children, and succeeds when it equals checkValue.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Input")]
public sealed class CheckInputValue_bool: Conditional {
    /// <summary>
    /// Covers only the boolean inputs. The direction and gun change inputs are read by
    /// CheckInputValue_Vector2 and CheckInputValue_float.
    /// </summary>
    public enum VariableType {
        FIRE,
        ROLL,
        MELEE,
        RELOAD,
        INTERACT,
        BOMB,
    }


    public VariableType variable;
    public SharedBool checkValue;

    InputSituation input_;


    public CheckInputValue_bool() {}


    public override void OnAwake() {
        input_ = gameObject.GetComponentInChildren<InputSituation>();
    }

    public override TaskStatus OnUpdate() {
        if (input_ == null) return TaskStatus.Failure;
        // The concrete type is used because its Value is read as a bool and compared directly with
        // checkValue.
        ReactiveValue.BoolChangeCheckableValue input;
        switch (variable) {
        case VariableType.FIRE:       input = input_.fire;       break;
        case VariableType.ROLL:       input = input_.roll;       break;
        case VariableType.MELEE:      input = input_.melee;      break;
        case VariableType.RELOAD:     input = input_.reload;     break;
        case VariableType.INTERACT:   input = input_.interact;   break;
        case VariableType.BOMB:       input = input_.bomb;       break;
        // A value outside the listed members throws instead of failing, so each new member needs
        // its own case.
        default: throw new System.Exception("not implemented variable type");
        }
        return (input.Value == checkValue.Value) ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
