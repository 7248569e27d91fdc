/*
 * A chest the hero can open by interaction once HeroBag holds requiredKeys keys, or destroy
 * through its DestructiveObject. Interact consumes the keys and plays "Open". The item only
 * appears when OnEvent later receives "OnOpen", which spawns a random item of itemClass and pushes
 * it outward. Breaking an unopened chest drops a BeatCoin instead. Because isOpenable_ is cleared
 * on opening, an opened chest drops nothing when broken.
 */
using UnityEngine;
using System;
using Backpack;
using ActionEngine;
using Outliner;

public sealed class Chest : MonoBehaviour, IInteractable {
	[SerializeField]
	private Collider viewCollider;

	/** 키 keyModel 등장 연출을 위해 필요함. */
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private GameObject keyModel;

	[SerializeField]
	private DestructiveObject destructiveObject;

	/** 해금에 필요한 Key의 개수. */
	public int      requiredKeys = 0;
	public ItemClass itemClass    = ItemClass.B;

	private bool          isOpenable_     = true;
	private HeroBag       heroBag_        = null;
	private ItemManager   itemManager_    = null;
	private RoomManager   roomManager_    = null;
	private OutlineObject[] outlineObjects_ = null;

	private void Start() {
		var hero = Locator.Resolve<Hero>();

		heroBag_        = hero.GetHeroComponent<HeroBag>();
		itemManager_    = Locator.Resolve<ItemManager>();
		roomManager_    = Locator.Resolve<RoomManager>();
		outlineObjects_ = GetComponentsInChildren<OutlineObject>();

		// Start hides the outline and key model and subscribes to the breakdown event, so the
		// chest begins idle and un-highlighted.
		isOpenable_ = true;

		SetOutlineVisible(false);
		keyModel.SetActive(false);

		destructiveObject.OnBreakdown += OnChestBreakdown;
	}

	bool IInteractable.IsInteractable() {
		return isOpenable_;
	}

	void IInteractable.SetHighlighted(bool isHighlighted) {
		SetOutlineVisible(isHighlighted);
	}

	private void SetOutlineVisible(bool visible) {
		foreach (var each in outlineObjects_)
			each.enabled = visible;
	}

	bool IInteractable.Interact() {
		if (isOpenable_ == false)
			return false;

		// 열때 필요한 키가 없으면 그냥 리턴.
		if (heroBag_.keys.Value < requiredKeys)
			return false;

		// Openability is cleared before the keys are taken, so a repeat Interact returns false.
		// With requiredKeys 0 the check always passes and ConsumeKey gets 0.
		DisableOpen();

		heroBag_.ConsumeKey(requiredKeys);

		animator.Play("Open");

		return true;
	}

	/// <summary>
	/// "ShowKey" only reveals keyModel, and "OnOpen" is the point where the reward is spawned; any
	/// other name is ignored.
	/// </summary>
	public void OnEvent(string name) {
		if (name == "ShowKey") {
			keyModel.SetActive(true);
		} else if (name == "OnOpen") {
			_SpawnRandomItem();
		}
	}

	/// <summary>
	/// The chest is deactivated whether or not it was opened, and only an unopened chest yields the
	/// BeatCoin.
	/// </summary>
	private void OnChestBreakdown() {
		if (isOpenable_) {
			DisableOpen();
			_SpawnItem("BeatCoin");
		}

		gameObject.SetActive(false);
	}

	// item =======================================================================================
	private void _SpawnRandomItem() {
		_SpawnItem( itemManager_.SelectRandomItemName(itemClass, false) );
	}

	private void _SpawnItem(string itemName) {
		var itemObject = itemManager_.SpawnItemObject(itemName);
		if (itemObject == null)
			return;

		// The item is parented under the active room's object parent but placed at the world-space
		// centre of viewCollider's bounds.
		var itemRoomTr = roomManager_.GetActiveRoom().GetObjectParent();

		var itemObjTr = itemObject.transform;
		itemObjTr.parent = itemRoomTr;
		itemObjTr.position = viewCollider.bounds.center;
		itemObjTr.localRotation = Quaternion.identity;
		itemObjTr.localScale = Vector3.one;

		// The integer Range(0, 9) gives 0 to 8, so the angle is a multiple of 45°. For example, 2
		// gives 90°, which turns Vector3.right into (0,0,-1), and the item then moves 4 units that
		// way over 0.25 s.
		var forceDir = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 9) * 45f, 0f) * Vector3.right;
		AE.Play(
			AE.Sequence(
				itemObjTr.AEMove(itemObjTr.position + forceDir * 4f, 0.25f)
			)
		);
	}

	private void DisableOpen() {
		isOpenable_ = false;
	}

}
