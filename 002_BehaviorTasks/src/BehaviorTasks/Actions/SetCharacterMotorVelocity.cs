/*
 * Sets the CharacterMotor's fixed velocity from a 2D direction and a speed, moving on the
 * horizontal plane only. It fails when no motor is present.
 */
using UnityEngine;
using FSG.Easing;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/CharacterMotor")]
	public sealed class SetCharacterMotorVelocity : Action {
		public SharedVector2 direction;
		public SharedFloat moveSpeed;

		private CharacterMotor motor_ = null;


		public override void OnAwake() {
			motor_ = GetComponent<CharacterMotor> ();
		}

		public override void OnStart() {
		}

		public override TaskStatus OnUpdate() {
			if (motor_ == null) {
				return TaskStatus.Failure;
			}

			// The direction is normalized, so only its angle matters. For example, direction (3,
			// 4) with speed 2 gives (1.2, 1.6). A zero direction gives a zero velocity, which
			// stops the agent.
			var velocity = direction.Value.normalized * moveSpeed.Value;
			// The 2D y component maps to world z, and vertical velocity is set to zero.
			motor_.fixedVelocity = new Vector3(velocity.x, 0, velocity.y);

			return TaskStatus.Success;
		}
	}
}
