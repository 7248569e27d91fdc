/*
 * Behavior tree action that plays a named sound through the SoundPlayer among this object's
 * children. It uses either Play or PlayOneShot, as chosen by methodType, and succeeds in one tick.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Action = BehaviorDesigner.Runtime.Tasks.Action;

namespace BehaviorTasks.Actions {
    [TaskCategory("Nightmare/Sound")]
    public sealed class PlaySound : Action {

        public enum MethodType {
            PLAY,
            PLAY_ONE_SHOT,
        }

        public SharedString soundName;
        public MethodType methodType = MethodType.PLAY_ONE_SHOT;
        public SharedFloat volume = 1f;
        SoundPlayer soundPlayer_ = null;

        public override void OnAwake() {
            soundPlayer_ = gameObject.GetComponentInChildren<SoundPlayer>();
        }

        public override TaskStatus OnUpdate() {
            if (soundPlayer_ == null) {
                // Fails when no SoundPlayer was found at awake.
                return TaskStatus.Failure;
            }
            switch (methodType) {
            case MethodType.PLAY:
                soundPlayer_.Play(soundName.Value, volume.Value);
                break;
            case MethodType.PLAY_ONE_SHOT:
                soundPlayer_.PlayOneShot(soundName.Value, volume.Value);
                break;
            default:
                // Reached only for values outside the two declared members.
                throw new Exception("unknown method type");
            }
            return TaskStatus.Success;
        }
    }
}
