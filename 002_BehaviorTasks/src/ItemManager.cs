using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows every item by name and puts items into the world: consumables as AutoItems picked up on
/// touch, guns and powerups as InteractableItems, shop goods as priced ShopItems, all from the pool.
/// </summary>
public sealed class ItemManager : MonoBehaviour {

	/** 씬이 채우는 아이템 에셋 목록. */
	public List<ItemResource> itemResources = new List<ItemResource>();

	private readonly Dictionary<string, ItemResource> resources_ = new Dictionary<string, ItemResource>(50);
	private readonly List<ItemResource> candidates_ = new List<ItemResource>(50);

	/// <summary>
	/// Two assets with the same name make Add throw.
	/// </summary>
	public void Initialize() {
		resources_.Clear();
		foreach (var resource in itemResources)
			resources_.Add(resource.name, resource);
	}

	public ItemResource GetItemResource(string itemName) {
		return resources_.GetInstanceValue(itemName);
	}

	public void GetAllResources<T>(List<T> outList) where T : ItemResource {
		foreach (var resource in resources_.Values) {
			var each = resource as T;
			if (each != null)
				outList.Add(each);
		}
	}

	/// <summary>
	/// One item of the given class, each equally likely; consumables join the draw only when asked
	/// for. Null when there is none.
	/// </summary>
	public string SelectRandomItemName(ItemClass itemClass, bool includeConsumables) {
		candidates_.Clear();
		foreach (var resource in resources_.Values) {
			if (resource.itemClass == itemClass || (includeConsumables && resource.itemClass == ItemClass.CONSUMABLE))
				candidates_.Add(resource);
		}
		if (candidates_.Count <= 0)
			return null;

		return candidates_[Random.Range(0, candidates_.Count)].name;
	}

	public GameObject SpawnItemObject(string itemName) {
		var resource = GetItemResource(itemName);
		if (resource == null)
			return null;

		return _Spawn((resource.itemClass == ItemClass.CONSUMABLE) ? "AutoItem" : "InteractableItem", itemName);
	}

	public GameObject SpawnShopItemObject(string itemName) {
		var resource = GetItemResource(itemName);
		if (resource == null)
			return null;

		var shopItem = _Spawn("ShopItem", itemName).GetComponent<ShopItem>();
		shopItem.price = _GetPrice(resource);
		return shopItem.gameObject;
	}

	/// <summary>
	/// A price set for the item's name wins over its class's; consumables cost the default price.
	/// </summary>
	private int _GetPrice(ItemResource resource) {
		var itemGroupData = Backpack.Locator.Resolve<ContentDataManager>().GetContentData().itemGroupData;
		var itemData = itemGroupData.GetItemData(resource.name);
		return (itemData != null) ? itemData.price : itemGroupData.GetPriceByClass(resource.itemClass);
	}

	private GameObject _Spawn(string prefabName, string itemName) {
		var spawnable = Backpack.Locator.Resolve<ObjectSpawner>().Spawn(prefabName, Vector3.zero, Quaternion.identity);
		((IItemObject)spawnable).Refresh(itemName);
		return spawnable.gameObject;
	}
}
