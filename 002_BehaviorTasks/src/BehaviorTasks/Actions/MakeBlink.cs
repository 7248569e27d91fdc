/*
 * Starts or stops the blink effect on the CharacterEffects component found on the agent or its
 * children. The component is looked up once when the task wakes. Each update performs the chosen
 * action and succeeds, or fails when no such component was found.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FSG.Easing;
using Backpack;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Effect/Character")]
	public sealed class MakeBlink : BehaviorDesigner.Runtime.Tasks.Action {
		public enum ControllType {
			PLAY,
			STOP,
		}

		public ControllType controlType;
		/// <summary>
		/// Used only when controlType is PLAY, where it is passed on to PlayBlinkEffect.
		/// </summary>
		public SharedFloat interval = 0.3f;

		private CharacterEffects chrEffect_ = null;


		public override void OnAwake() {
			// Looks at the agent's own GameObject first and then its children, keeping the first
			// match.
			chrEffect_ = gameObject.GetComponentInChildren<CharacterEffects> ();
		}

		public override TaskStatus OnUpdate() {
			if (chrEffect_ == null) {
				return TaskStatus.Failure;
			}

			switch (controlType) {
			 case ControllType.PLAY:
				chrEffect_.PlayBlinkEffect (interval.Value);
				break;
			 case ControllType.STOP:
				chrEffect_.StopBlinkEffect ();
				break;
			 default:
				// Reached only when the enum holds a value other than PLAY or STOP.
				throw new Exception ("unknown control type");
			}

			return TaskStatus.Success;
		}
	}
}
