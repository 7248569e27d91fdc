/*
 * Spawns a pooled particle effect by name. Its position and rotation are worked out in one of
 * three coordinate modes, and the effect can be attached to an optional parent found by path. The
 * task always succeeds once the spawn call returns, unless the mode is unknown, in which case it
 * throws.
 */
using System;
using UnityEngine;
using ObjectPool;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using FSG.Easing;
using Backpack;

namespace BehaviorTasks.Actions {
	[TaskCategory("Nightmare/Effect")]
	public sealed class SpawnParticle : BehaviorDesigner.Runtime.Tasks.Action {
		public enum CoordType {
			LOCAL,
			RELATIVE,
			ABSOLUTE,
		}

		public SharedString name;
		public SharedVector3 position;
		public SharedVector3 rotation;
		public SharedString parentPath = "";
		public CoordType coordType = CoordType.LOCAL;


		public override TaskStatus OnUpdate() {
			Transform parent = null;
			// An empty path means no parent. A path that matches nothing also leaves the parent
			// null.
			if (parentPath.Value != "") {
				parent = TransformLinker.FindTransform (transform, parentPath.Value);
			}

			Vector3 pos;
			Quaternion rot;
			switch (coordType) {
			 case CoordType.LOCAL:
				// A parent affects placement only in LOCAL mode, but it is passed to Spawn in
				// every mode.
				if (parent != null) {
					// TransformPoint applies the parent's position, rotation and scale to the
					// offset.
					pos = parent.transform.TransformPoint (position.Value);
					// The Euler angles are a rotation local to the parent.
					rot = parent.rotation * Quaternion.Euler (rotation.Value);
				} else {
					// With no parent, the offset is added in world axes without being rotated,
					// while the rotation is still relative to the agent.
					pos = transform.position + position.Value;
					rot = transform.rotation * Quaternion.Euler (rotation.Value);
				}
				break;
			 case CoordType.RELATIVE:
				// Same result as LOCAL mode without a parent, even when a parent path resolves.
				pos = transform.position + position.Value;
				rot = transform.rotation * Quaternion.Euler (rotation.Value);
				break;
			 case CoordType.ABSOLUTE:
				// World coordinates as given. For example, position (0, 1, 0) spawns at world (0,
				// 1, 0) no matter where the agent is.
				pos = position.Value;
				rot = Quaternion.Euler (rotation.Value);
				break;
			 default:
				throw new Exception ("unknown coord type : " + coordType);
			}

			ParticleUtility.Spawn (name.Value, pos, rot, parent);

			return TaskStatus.Success;
		}
	}
}
