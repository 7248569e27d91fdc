/*
 * Copies the gun-change input value into a shared float variable. The InputSituation is searched
 * for on the agent and its children. The copy happens once per update, and the task fails when no
 * input component is found.
 */
using System;
using UnityEngine;
using ReactiveValue;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FSG.Easing;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Input")]
	public sealed class SetByInputValue_float : BehaviorDesigner.Runtime.Tasks.Action {
		public enum VariableType {
			/// <summary>
			/// This is the only case at present; any other value that reaches the switch throws.
			/// </summary>
			GUN_CHANGE,
		}
		public VariableType variable;
		public SharedFloat targetVariable;

		private InputSituation input_ = null;


		public override void OnAwake() {
			// Checks the agent's own GameObject before its children.
			input_ = gameObject.GetComponentInChildren<InputSituation> ();
		}

		public override void OnStart() {
		}

		public override TaskStatus OnUpdate() {
			if (input_ == null) {
				return TaskStatus.Failure;
			}

			switch (variable) {
			 case VariableType.GUN_CHANGE:
				// Copies the value at this moment; later input changes are not seen until the task
				// runs again.
				targetVariable.Value = input_.gunChange.Value;
				break;
			 default:
				throw new Exception ("not implemented variable type");
			}

			return TaskStatus.Success;
		}
	}
}
