/*
 * Applies an ItemResource's look: scale on pivotTr, plus its mesh and material.
 */
using UnityEngine;

public sealed class ItemDisplay : MonoBehaviour {

	public Transform    pivotTr;
	public MeshFilter   meshFilter;
	public MeshRenderer meshRenderer;

	public void RefreshModel(ItemResource itemResource) {
		// 크기 지정.
		pivotTr.localScale = itemResource.itemScale;

		// 모델링 지정.
		meshFilter.sharedMesh = itemResource.itemModel;
		// Shared mesh and material assign the resource's assets directly instead of per-renderer
		// copies.
		meshRenderer.sharedMaterial = itemResource.itemMaterial;
	}

}
