/*
 * Runs an IInvokable chosen by type name. When the task wakes, it creates one instance of that
 * type by reflection and keeps it. Each update calls Invoke on that instance, if one was created,
 * and always reports Success.
 */
using System;
using System.Reflection;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare")]
	public sealed class Invoke : BehaviorDesigner.Runtime.Tasks.Action {
		public SharedObject invokable;

		private IInvokable invokableInstance_ = null;


		public override void OnAwake() {
			if (invokable != null) {
				// Uses the shared variable's Name, not its Value, as the type name to look up.
				invokableInstance_ = PrepareInvokable (invokable.Name);
			}
		}

		public override TaskStatus OnUpdate() {
			if (invokableInstance_ != null) {
				// When the type could not be found or created, this call is skipped but the task
				// still succeeds.
				invokableInstance_.Invoke ();
			}
			return TaskStatus.Success;
		}

		private static IInvokable PrepareInvokable(string name) {
			var asm = typeof(IInvokable).Assembly;
			// Looks only in the assembly that defines IInvokable, and expects the full type name
			// including its namespace.
			var type = asm.GetType (name);
			// Creates the object with its parameterless constructor. The as cast yields null when
			// the type does not implement IInvokable.
			return (type == null) ? null : (Activator.CreateInstance (type) as IInvokable);
		}
	}
}
