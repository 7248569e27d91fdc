/*
 * Writes a shared bool into one of the InputSituation's button inputs: fire, roll, melee, reload,
 * interact or bomb. This lets a behavior tree press and release inputs in place of a player. Each
 * update writes once and succeeds, or fails when no input component is found.
 */
using System;
using UnityEngine;
using ReactiveValue;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FSG.Easing;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Input")]
	public sealed class SetInputValue_bool : BehaviorDesigner.Runtime.Tasks.Action {
		public enum VariableType {
			FIRE,
			ROLL,
			MELEE,
			RELOAD,
			INTERACT,
			BOMB,
		}
		public VariableType variable;

		public SharedBool value;

		private InputSituation input_ = null;


		public override void OnAwake() {
			// Searches the agent first and then its children, keeping the first InputSituation
			// found.
			input_ = gameObject.GetComponentInChildren<InputSituation> ();
		}

		public override void OnStart() {
		}

		public override TaskStatus OnUpdate() {
			if (input_ == null) {
				return TaskStatus.Failure;
			}

			// Sets the reactive value directly. The value stays as written until something else
			// changes it, so a tree that sets true must later set false to release the input.
			switch (variable) {
			 case VariableType.FIRE:
				input_.fire.Value = value.Value;
				break;
			 case VariableType.ROLL:
				input_.roll.Value = value.Value;
				break;
			 case VariableType.MELEE:
				input_.melee.Value = value.Value;
				break;
			 case VariableType.RELOAD:
				input_.reload.Value = value.Value;
				break;
			 case VariableType.INTERACT:
				input_.interact.Value = value.Value;
				break;
			 case VariableType.BOMB:
				input_.bomb.Value = value.Value;
				break;
			 default:
				// Reached only for enum values that have no case above.
				throw new Exception ("not implemented variable type");
			}

			return TaskStatus.Success;
		}
	}
}
