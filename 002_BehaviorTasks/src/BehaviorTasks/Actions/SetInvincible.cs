/*
 * Behavior tree action that sets the invincible flag at start and succeeds at once. It writes to
 * the Enemy on this object and to the HeroBody of a Hero on this object, whichever exist; with
 * neither, it does nothing.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare")]
    public sealed class SetInvincible : Action {
        public SharedBool invincible = true;
        Enemy enemy_ = null;
        HeroBody heroBody_ = null;

        public override void OnAwake() {
            enemy_ = GetComponent<Enemy>();
            var hero = GetComponent<Hero>();
            if (hero != null) {
                heroBody_ = hero.GetHeroComponent<HeroBody>();
            }
        }

        public override void OnStart() {
            Apply(invincible.Value);
        }

        /// <summary>
        /// The flag is not restored when the task ends.
        /// </summary>
        void Apply(bool invincible) {
            if (enemy_ != null) {
                enemy_.invincible = invincible;
            }
            if (heroBody_ != null) {
                heroBody_.invincible = invincible;
            }
        }

        public override TaskStatus OnUpdate() {
            return TaskStatus.Success;
        }
    }
}
