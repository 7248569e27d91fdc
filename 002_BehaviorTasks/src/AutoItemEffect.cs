using ActionEngine;
using UnityEngine;

/// <summary>
/// The pop above the hero when an item is picked up on touch: the item's model grows and spins
/// (AutoItemEffectAEX), then the effect goes back to the pool.
/// </summary>
public sealed class AutoItemEffect : MonoBehaviour {

	/** 연출로 크기와 회전이 바뀌는 트랜스폼. ItemDisplay의 pivot의 부모. */
	public Transform effectPivotTr;

	private ItemManager    itemManager_ = null;
	private ItemDisplay    itemDisplay_ = null;
	private readonly ActionInstance actionInstance_ = new ActionInstance();

	private void Awake() {
		itemManager_ = Backpack.Locator.Resolve<ItemManager>();
		itemDisplay_ = GetComponent<ItemDisplay>();
	}

	public void Play(string itemName) {
		var itemResource = itemManager_.GetItemResource(itemName);
		if (itemResource != null)
			itemDisplay_.RefreshModel(itemResource);

		var context = new AEScriptContext().Set("$effect_pivot_tr", effectPivotTr);
		AE.Play(
			AE.Sequence(
				AutoItemEffectAEX.Create(context),
				AE.Script(() => ObjectPool.Pool.Despawn(gameObject))
			),
			actionInstance_
		);
	}
}
