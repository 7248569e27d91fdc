/*
 * Tests whether the current gun of the HeroShooter on this object or its children has the chosen
 * shoot type.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {
[TaskCategory("Nightmare/Shooter")]
public sealed class CheckGunShootType: Conditional {
    public GunShootType type;
    public SharedBool checkValue = true;

    HeroShooter shooter_;


    public CheckGunShootType() {}


    public override void OnAwake() {
        shooter_ = gameObject.GetComponentInChildren<HeroShooter>();
    }

    public override TaskStatus OnUpdate() {
        if (shooter_ == null) return TaskStatus.Failure;
        if (shooter_.CurrentGun == null) return TaskStatus.Failure;
        // Succeeds when the match result equals checkValue, so checkValue false inverts the test.
        // A missing shooter or gun fails either way.
        return (shooter_.CurrentGun.gunShootType == type) == checkValue.Value
            ? TaskStatus.Success
            : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
