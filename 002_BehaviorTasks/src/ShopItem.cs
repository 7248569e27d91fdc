using UnityEngine;

/// <summary>
/// A priced item in a shop area: interacting buys the item it holds, and the gold is spent only when
/// the item was obtained. The picker must find this before the item, so the collider sits on this
/// object and the item on a child.
/// </summary>
public sealed class ShopItem : SpawnableBehaviour, IItemObject, IInteractable {

	public InteractableItem item;
	public int              price;

	public void Refresh(string itemName) {
		// 팔린 뒤 풀에서 다시 나오면 아이템이 꺼져 있음.
		item.gameObject.SetActive(true);
		item.Refresh(itemName);
	}

	bool IInteractable.IsInteractable() {
		return true;
	}

	void IInteractable.SetHighlighted(bool isHighlighted) {
		((IInteractable)item).SetHighlighted(isHighlighted);
	}

	bool IInteractable.Interact() {
		var heroBag = Backpack.Locator.Resolve<Hero>().GetHeroComponent<HeroBag>();
		if (heroBag.golds < price || ((IInteractable)item).Interact() == false)
			return false;

		heroBag.ConsumeGold(price);
		Despawn();
		return true;
	}
}
