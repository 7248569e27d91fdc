/*
 * Behavior Designer action that turns on the enemy's vehicle, and its bullet-avoidance steering if
 * present, when it starts. OnUpdate always returns Running, so the task only stops when the tree
 * ends it. OnEnd then switches both back off.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

[TaskCategory("Nightmare")]
public sealed class AvoidBullet: Action {
    private Enemy enemy_ = null;
    private Pathfinding.BulletAvoidanceSteering avoidSteering_ = null;

    public override void OnAwake() {
        enemy_ = GetComponent<Enemy>();
        avoidSteering_ = GetComponent<Pathfinding.BulletAvoidanceSteering>();
    }

    public override void OnStart() {
        enemy_.SetVehicleEnable(true);
        if(avoidSteering_ != null) {
            avoidSteering_.enabled = true;
        }
    }

    public override void OnEnd() {
        if(avoidSteering_ != null) {
            avoidSteering_.enabled = false;
        }
        enemy_.SetVehicleEnable(false);
    }

    public override TaskStatus OnUpdate() {
        return TaskStatus.Running;
    }
}
} // namespace BehaviorTasks.Actions
