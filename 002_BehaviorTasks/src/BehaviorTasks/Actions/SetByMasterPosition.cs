/*
 * Writes the hero's current world position, found through the locator when the task wakes, into a
 * shared Vector3, and succeeds.
 */
using FSG.Easing;
using Backpack;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Friend")]
	public sealed class SetByMasterPosition : Action {
		public SharedVector3 targetVariable;

		private Hero hero_;


		public override void OnAwake() {
			hero_ = Locator.Resolve<Hero> ();
		}

		public override TaskStatus OnUpdate() {
			// A snapshot of the position, so the variable goes stale as the hero moves until this
			// task runs again.
			targetVariable.Value = hero_.transform.position;

			return TaskStatus.Success;
		}
	}
}
