/*
 * Copies one of three Vector2 input values into a shared variable: the move direction, the aim
 * direction or the aim point. The InputSituation is taken from the agent's own GameObject only,
 * not from its children. Each update copies the current value once and succeeds, or fails when
 * there is no input component.
 */
using System;
using UnityEngine;
using ReactiveValue;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FSG.Easing;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Input")]
	public sealed class SetByInputValue_Vector2 : BehaviorDesigner.Runtime.Tasks.Action {
		public enum VariableType {
			MOVE_DIRECTION,
			AIM_DIRECTION,
			AIM_POINT,
		}
		public VariableType variable;
		public SharedVector2 targetVariable;

		private InputSituation input_ = null;


		public override void OnAwake() {
			// Unlike the float and bool input tasks, this uses GetComponent, so an InputSituation
			// placed on a child object is not found.
			input_ = GetComponent<InputSituation> ();
		}

		public override void OnStart() {
		}

		public override TaskStatus OnUpdate() {
			if (input_ == null) {
				return TaskStatus.Failure;
			}

			// Reads the current value of the chosen reactive field. The shared variable holds a
			// snapshot and does not update by itself afterwards.
			switch (variable) {
			 case VariableType.MOVE_DIRECTION:
				targetVariable.Value = input_.moveDirection.Value;
				break;
			 case VariableType.AIM_DIRECTION:
				targetVariable.Value = input_.aimDirection.Value;
				break;
			 case VariableType.AIM_POINT:
				targetVariable.Value = input_.aimPoint.Value;
				break;
			 default:
				// Reached only for enum values that have no case above.
				throw new Exception ("not implemented variable type");
			}

			return TaskStatus.Success;
		}
	}
}
