/*
 * Succeeds while the EnemyManager resolved from the locator at awake holds at least one enemy, and
 * fails when its enemies collection is empty.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {
[TaskCategory("Nightmare")]
public sealed class CheckEnemy: Conditional {
    EnemyManager enemyManager_ = null;


    public CheckEnemy() {}


    public override void OnAwake() {
        enemyManager_ = Backpack.Locator.Resolve<EnemyManager>();
    }

    public override TaskStatus OnUpdate() {
        bool result = enemyManager_.enemies.Count > 0;
        return result ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
