/*
 * An item resource for guns that carries the gun prefab and reports "gun" as its prefix.
 */
using UnityEngine;

public sealed class GunResource : ItemResource {

	public GameObject gunPrefab;

	public override string GetPrefix() {
		return "gun";
	}

}
