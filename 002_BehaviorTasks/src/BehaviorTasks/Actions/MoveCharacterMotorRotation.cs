/*
 * Turns the agent's CharacterMotor to face a horizontal direction. The 2D direction is mapped to x
 * and z, with y set to zero. The task fails when no motor is present or the direction is zero.
 */
using UnityEngine;
using FSG.Easing;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/CharacterMotor")]
	public sealed class MoveCharacterMotorRotation : Action {
		public SharedVector2 direction;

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

			var dir = direction.Value;
			// The 2D y component becomes world z. For example, (1, 0) faces world +x and (0, 1)
			// faces world +z.
			var dir3d = new Vector3 (dir.x, 0, dir.y);

			// LookRotation cannot build a rotation from a zero vector, so a zero direction fails
			// instead.
			if (dir3d.sqrMagnitude <= 0.0f) {
				return TaskStatus.Failure;
			}

			motor_.MoveRotation (Quaternion.LookRotation (dir3d));

			return TaskStatus.Success;
		}
	}
}
