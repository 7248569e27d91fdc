/*
 * Item pickup collected through IObtainbable.Obtain rather than by interaction. Refresh looks up
 * the ItemResource for itemName and shows its model. Obtain first checks that resource against a
 * shared ItemContext. It then plays a hit particle and an AutoItemEffect at the hero, applies the
 * resource and despawns. Awake has to run before Refresh or Obtain, because both use the manager,
 * display and context that Awake resolves.
 */
using UnityEngine;

public sealed class AutoItem : SpawnableBehaviour, IItemObject, IObtainbable {

	public string itemName;

	private ItemManager     itemManager_ = null;
	private ItemDisplay     itemDisplay_ = null;
	private ItemResource    itemResource_ = null;
	private ItemContext     itemContext_ = null;
	private Transform       heroTr_ = null;

	private void Awake() {
		itemManager_ = Backpack.Locator.Resolve<ItemManager>();
		itemDisplay_ = GetComponent<ItemDisplay>();

		var hero = Backpack.Locator.Resolve<Hero>();
		// One context is built per object and reused across spawns. Refresh only swaps its
		// resource, and the hero stays fixed.
		itemContext_ = new ItemContext(){ hero = hero };
		heroTr_ = hero.transform;
	}

	/// <summary>
	/// Runs every time the pooled object is enabled, so an itemName that was already set gets its
	/// model applied again.
	/// </summary>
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

		// If the lookup returns null, itemResource_ becomes null and Obtain refuses the item,
		// while the display keeps its previous model.
		itemResource_ = itemManager_.GetItemResource(itemName);
		if (itemResource_ != null) {
			itemContext_.resource = itemResource_;
			itemDisplay_.RefreshModel(itemResource_);
		}
	}

	bool IObtainbable.Obtain() {
		// Refresh에서 itemResource_을 찾지 못했음.
		if (itemResource_ == null)
			return false;

		var isObtainable = itemResource_.CheckIfObtainable(itemContext_);
		if (isObtainable == false)
			return false;

		// 획득 연출.
		var heroTr = heroTr_;

		// The hit particle appears 0.5 above the hero's position and the floating effect 2.5 above
		// it, and both are given the hero transform.
		var contactPos = heroTr.position;
		contactPos.y += 0.5f;
		ObjectPool.ParticleUtility.Spawn("ItemHitEffect", contactPos, null, heroTr);

		var effectPos = heroTr.position;
		effectPos.y += 2.5f;
		var effect = ObjectPool.EffectObjectUtility.Spawn<AutoItemEffect>(effectPos, null, heroTr);
		effect.Play(itemName);

		// Despawn comes last, after the effect has read itemName and the resource has been
		// applied; reaching this point means isObtainable is true.
		itemResource_.Obtain(itemContext_);
		Despawn();

		return isObtainable;
	}
}
