/*
 * Behavior Designer action that calls ClearBullets on the spawner for the hero or enemy layer,
 * then succeeds. It looks the spawner up once in OnAwake through the locator. It fails if that
 * lookup returned no spawner.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

[TaskCategory("Nightmare/BulletSpawner")]
public sealed class ClearBullets: Action {
    public enum LayerType {
        Hero,
        Enemy
    }
    
    public LayerType layer;

    private BulletSpawner spawner_ = null;
    
    public override void OnAwake() {
        var mgr = Backpack.Locator.Resolve<BulletSpawnerManager>();
        spawner_ = mgr.GetBulletSpawner(_GetLayer());
    }
    
    public override TaskStatus OnUpdate() {
        if(spawner_ == null) {
            return TaskStatus.Failure;
        }

        spawner_.ClearBullets();

        return TaskStatus.Success;
    }

    private int _GetLayer() {
        switch(layer) {
            case LayerType.Hero:
                return Layers.HeroLayer;
            case LayerType.Enemy:
                return Layers.EnemyLayer;
        }

        // Only reachable for a value outside the two enum members, and then it throws from
        // OnAwake.
        throw new System.Exception("unknown layer type");
    }
}

} // namespace BehaviorTasks.Actions
