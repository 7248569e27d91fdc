/*
 * Succeeds on any update where the Hero, resolved once from the locator at awake, reports IsHit,
 * and fails otherwise.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare")]
public sealed class IsHeroHit: Conditional {
    Hero hero_ = null;


    public IsHeroHit() {}


    public override void OnAwake() {
        hero_ = Backpack.Locator.Resolve<Hero>();
    }

    public override TaskStatus OnUpdate() {
        return hero_.IsHit ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
