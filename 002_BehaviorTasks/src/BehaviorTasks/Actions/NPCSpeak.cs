/*
 * Behavior tree action that makes the NPC on this object speak the localized text for textId once
 * at start. It passes a positive duration to Hide and succeeds on its first update.
 */
using BehaviorDesigner;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/NPC")]
    public sealed class NPCSpeak : Action {
        public SharedString textId;
        public SharedFloat duration_sec = 2.5f; // non-positive means permanent
        NPC npc_ = null;

        public override void OnAwake() {
            npc_ = GetComponent<NPC>();
        }

        public override void OnStart() {
            npc_.Speak(LocalizedStrings.Get(textId.Value));
            if (duration_sec.Value > 0) {
                npc_.Hide(duration_sec.Value);
            }
        }

        public override TaskStatus OnUpdate() {
            return TaskStatus.Success;
        }
    }
}
