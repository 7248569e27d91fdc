/*
 * Decides whether the hero is close to this object on the horizontal plane, optionally requiring a
 * clear line of sight between them.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare")]
public sealed class IsCloserToHero: Conditional {
    public SharedFloat closeDistance = 3.0f;
    public SharedBool checkSight = true;

    Transform heroTr_ = null;
    Sight enemySight_ = null;


    public IsCloserToHero() {}


    public override void OnAwake() {
        var hero = Backpack.Locator.Resolve<Hero>();
        heroTr_ = hero.transform;
        enemySight_ = GetComponent<Sight>();
    }

    public override TaskStatus OnUpdate() {
        Vector3 enemyPos = transform.position;
        Vector3 enemyToHero = heroTr_.position - enemyPos;
        // Height is ignored: a hero at (3,5,4) seen from the origin is 5 away.
        enemyToHero.y = 0f;
        float distance = enemyToHero.magnitude;
        if (distance > closeDistance.Value) {
            return TaskStatus.Failure;
        } else if (distance <= 2) {
            return TaskStatus.Success;
        } else if (checkSight.Value && enemySight_ != null) {
            var dir = enemyToHero.normalized;
            var successed = enemySight_.BoxCastNonAlloc(dir, distance);
            // A true result from the box cast toward the hero is treated as blocked sight and
            // fails. A missing Sight or checkSight set to false skips the cast and succeeds.
            if (successed) return TaskStatus.Failure;
        }

        return TaskStatus.Success;
    }
}

}  // namespace BehaviorTasks.Conditionals
