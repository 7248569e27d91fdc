/*
 * An item pickup obtained through IInteractable.Interact. It shares AutoItem's name-based resource
 * lookup and context handling. It also drives an outline for highlighting and plays a collect
 * sound instead of spawning effects.
 */
using UnityEngine;
using Outliner;

public sealed class InteractableItem : SpawnableBehaviour, IItemObject, IInteractable {

	public string        itemName;
	public OutlineObject outlineObject;

	private ItemManager     itemManager_     = null;
	private ItemDisplay     itemDisplay_     = null;
	private ItemResource    itemResource_    = null;
	private ItemContext     itemContext_     = null;

	private void Awake() {
		itemManager_ = Backpack.Locator.Resolve<ItemManager>();
		itemDisplay_ = GetComponent<ItemDisplay>();

		var hero = Backpack.Locator.Resolve<Hero>();
		itemContext_ = new ItemContext(){ hero = hero };
	}

	private void OnEnable() {
		Refresh();
	}

	public void Refresh(string itemName) {
		this.itemName = itemName;
		Refresh();
	}

	private void Refresh() {
		// 스폰시 여러번 호출될 수 있으므로 초기화 부분을 구분함.
		if (itemName == null || itemName.Length <= 0)
			return;

		itemResource_ = itemManager_.GetItemResource(itemName);
		if (itemResource_ != null) {
			itemContext_.resource = itemResource_;
			itemDisplay_.RefreshModel(itemResource_);
			// The outline starts off on each refresh and is turned on only through SetHighlighted.
			outlineObject.enabled = false;
		}
	}

	/// <summary>
	/// The item always reports interactable, even when Interact would return false for a missing or
	/// unobtainable resource.
	/// </summary>
	bool IInteractable.IsInteractable() {
		return true;
	}

	void IInteractable.SetHighlighted(bool isHighlighted) {
		if (outlineObject != null) {
			outlineObject.enabled = isHighlighted;
		}
	}

	bool IInteractable.Interact() {
		// Refresh에서 itemResource_을 찾지 못했음.
		if (itemResource_ == null)
			return false;

		// The sound, Obtain and Despawn happen only after both checks pass, so a refused
		// interaction leaves the item in place.
		var isObtainable = itemResource_.CheckIfObtainable(itemContext_);
		if (isObtainable == false)
			return false;

		// 획득할 수 있을 때만.
		SoundPlayer.Play3D(transform.position, "CollectItem", 1f);

		itemResource_.Obtain(itemContext_);
		Despawn();
		return isObtainable;
	}
}
