/*
 * Adds a camera shake of the chosen level to the ActionCamera, which is resolved once when the
 * task wakes. It fails when no camera is available and otherwise succeeds after one call.
 */
using UnityEngine;
using FSG.Easing;
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Effect")]
	public sealed class ShakeCamera : Action {
		public ActionCameraShakeLevel shakeLevel;

		private ActionCamera actionCamera_ = null;


		public override void OnAwake() {
			actionCamera_ = Locator.Resolve<ActionCamera> ();
		}

		public override TaskStatus OnUpdate() {
			if (actionCamera_ == null) {
				return TaskStatus.Failure;
			}

			// Each run adds one shake. Running the task repeatedly adds a shake each time.
			actionCamera_.AddShake (shakeLevel);

			return TaskStatus.Success;
		}
	}
}
