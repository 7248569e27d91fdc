/*
 * Classifies the HeroShooter's loaded bullet count against its scaled magazine size as empty,
 * partly filled or full. The task succeeds when the truth of the chosen state equals checkValue,
 * and fails if there is no shooter.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Shooter")]
public sealed class CheckMagazine: Conditional {
    public enum StateType {
        IS_EMPTY,
        IS_MEDIUM,
        IS_FULL,
    }


    public StateType variable;
    /// <summary>
    /// Defaults to true. Setting it false makes the task succeed when the magazine is not in the
    /// chosen state.
    /// </summary>
    public SharedBool checkValue = true;

    HeroShooter shooter_;


    public CheckMagazine() {}


    public override void OnAwake() {
        shooter_ = gameObject.GetComponentInChildren<HeroShooter>();
    }

    public override TaskStatus OnUpdate() {
        if (shooter_ == null) return TaskStatus.Failure;
        var result = false;
        switch (variable) {
        case StateType.IS_EMPTY:  result = shooter_.LoadedBullets == 0;                                          break;
        // With ScaledMagazine 10, 0 bullets is empty, 1 to 9 is medium and 10 is full.
        case StateType.IS_MEDIUM: result = shooter_.LoadedBullets > 0 && shooter_.LoadedBullets < shooter_.ScaledMagazine;   break;
        case StateType.IS_FULL:   result = shooter_.LoadedBullets == shooter_.ScaledMagazine;                    break;
        default: throw new System.Exception("not implemented variable type");
        }
        return (result == checkValue.Value) ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
