/*
 * Sets either the invincible or the pass-bullets flag on the HeroBody found on the agent or its
 * children to a shared bool value. It fails when no HeroBody is found.
 */
using System;
using UnityEngine;
using FSG.Easing;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/HeroBody")]
	public sealed class SetHeroBodyValue_bool : BehaviorDesigner.Runtime.Tasks.Action {
		public enum VariableType {
			INVINCIBLE,
			PASS_BULLETS,
		}
		public VariableType variable;

		public SharedBool value;

		private HeroBody body_ = null;


		public override void OnAwake() {
			// Looked up once; the agent's own GameObject is checked before its children.
			body_ = gameObject.GetComponentInChildren<HeroBody> ();
		}

		public override void OnStart() {
		}

		public override TaskStatus OnUpdate() {
			if (body_ == null) {
				return TaskStatus.Failure;
			}

			// Only the chosen flag is written. The other flag keeps whatever value it had.
			switch (variable) {
			 case VariableType.INVINCIBLE:
				body_.invincible = value.Value;
				break;
			 case VariableType.PASS_BULLETS:
				body_.passBullets = value.Value;
				break;
			 default:
				throw new Exception ("unknown variable type");
			}

			return TaskStatus.Success;
		}
	}
}
