/*
 * Behavior tree action that, on start, assigns one of the configured patterns at random to the
 * BulletPatternPlayer's patternScript and then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare")]
    public sealed class SetBulletPattern : Action {
        public SharedObject[] patterns;
        BulletPatternPlayer patternPlayer_ = null;

        public override void OnAwake() {
            patternPlayer_ = gameObject.GetComponentInChildren<BulletPatternPlayer>();
        }

        public override void OnStart() {
            // The integer Random.Range excludes its upper bound, so indices 0 to Length-1 are
            // possible; the array must not be empty.
            var random = patterns[Random.Range(0, patterns.Length)];
            patternPlayer_.patternScript = random.Value;
        }

        public override TaskStatus OnUpdate() {
            return TaskStatus.Success;
        }
    }
}
