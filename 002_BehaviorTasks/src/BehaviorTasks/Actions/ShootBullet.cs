/*
 * Behavior tree action that creates a bullet pattern object by reflection, using the name of the
 * assigned object. On each start it plays a new task from that pattern on the named emitter of the
 * BulletSequencer among this object's children. It succeeds on its first update without waiting
 * for the shots.
 */
using System;
using System.Reflection;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace BehaviorTasks.Actions {

    [TaskCategory("Nightmare")]
    public sealed class ShootBullet : Action {
        public SharedString emitter;
        public SharedObject bulletPattern;
        BulletSequencer bulletSequencer_ = null;
        BulletPatternBase pattern = null;

        public override void OnAwake() {
            bulletSequencer_ = gameObject.GetComponentInChildren<BulletSequencer>();
            pattern = CreatePatternInstance(bulletPattern.Value.name);
        }

        public override void OnStart() {
            if (pattern == null) {
                return;
            }
            var task = pattern.CreateTask();
            bulletSequencer_.Play(emitter.Value, task);
        }

        public override TaskStatus OnUpdate() {
            return TaskStatus.Success;
        }

        BulletPatternBase CreatePatternInstance(string name) {
            Assembly asm = typeof(BulletPatternBase).Assembly;
            // The name is looked up as a full type name in the assembly that defines
            // BulletPatternBase, so the pattern type must be declared there.
            Type type = asm.GetType(name);
            if (!type.IsSubclassOf(typeof(BulletPatternBase))) {
                throw new Exception("The class isn't subclass of BulletPatternBase");
            }
            // Activator.CreateInstance needs a public parameterless constructor on the pattern
            // type.
            return (BulletPatternBase)Activator.CreateInstance(type);
        }
    }
}
