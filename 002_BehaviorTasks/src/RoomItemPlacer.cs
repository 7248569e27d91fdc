/*
 * Swaps a room's placeholder objects for random rewards from the level data. Each Chest under the
 * room edit is replaced by a random chest reward at the chest's local pose. Each ShopItemArea is
 * filled with random shop items under the room's object parent and is then hidden. Shop filling
 * takes two passes. First, items are created until the next one would not fit along the area's
 * axis. Then they are spread so the gaps before, between and after them are equal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class RoomItemPlacer {
  private readonly Room room_;
  private readonly LevelEdit levelEdit_;
  private readonly RoomEdit roomEdit_;
  private readonly ItemManager itemManager_;
  private readonly float SHOP_ITEM_SPACE = 0.3f;

  ///---------------------------------------------------------
  public RoomItemPlacer(Room room, LevelEdit levelEdit, RoomEdit roomEdit) {
    room_ = room;
    levelEdit_ = levelEdit;
    roomEdit_ = roomEdit;
    itemManager_ = Backpack.Locator.Resolve<ItemManager>();
  }

  ///---------------------------------------------------------
  public void ReplaceItems() {
    ReplaceAllChestsByRandom(levelEdit_.data.chestSet);
    ReplaceAllShopItemsToRealItems(levelEdit_.data.shopItemSet, room_.GetObjectParent());
  }

  ///---------------------------------------------------------
  private void ReplaceAllShopItemsToRealItems(RewardSet shopItemSet, Transform parent) {
    var shopAreaParent = roomEdit_.GetFreePlacableParent();
    var areas = shopAreaParent.GetComponentsInChildren<ShopItemArea>();
    // The getter reads and the setter writes the axis the area runs along: x for horizontal areas,
    // z for vertical ones.
    Func<Vector3, float> getter = null;
    Func<Vector3, float, Vector3> setter = null;
    float itemSizeFactor = 1f;
    foreach (var area in areas) {
      switch (area.direction) {
        case ShopItemArea.Direction.HORIZONTAL:
          getter = (v) => v.x;
          setter = (t, v) => { t.x = v; return t; };
          itemSizeFactor = 1f;
          break;
        case ShopItemArea.Direction.VERTICAL:
          getter = (v) => v.z;
          setter = (t, v) => { t.z = v; return t; };
          // Vertical sizes are scaled by 1/cos(90° − camera pitch). For example, a 60° pitch gives
          // 1/cos 30°, about 1.155.
          itemSizeFactor =
              1f / Mathf.Cos(Mathf.Deg2Rad * (90f - Camera.main.transform.rotation.eulerAngles.x));
          break;
      }

      var itemList = _PlaceItemsForShopItemSet(parent, area, shopItemSet, getter, itemSizeFactor);

      _SetItemPositionsForShopItemSet(area, itemList, getter, setter, itemSizeFactor);
      area.gameObject.SetActive(false);
    }
  }

  ///---------------------------------------------------------
  private void _SetItemPositionsForShopItemSet(
      ShopItemArea area,
      List<GameObject> items,
      Func<Vector3, float> getter,
      Func<Vector3, float, Vector3> setter,
      float itemSizeFactor) {
    Bounds areaBounds = area.GetComponentInChildren<Renderer>().bounds;
    float areaMinValue = getter(areaBounds.min);
    float areaMaxValue = getter(areaBounds.max);

    float totalSize = 0f;
    foreach (GameObject item in items) {
      var rend = item.GetComponentInChildren<Renderer>();
      float itemSize = getter(rend.bounds.size) * itemSizeFactor;
      totalSize += itemSize;
    }
    // The leftover length is split into count + 1 equal gaps. For example, an area 5 long holding
    // items of 1 and 2 leaves 2, so each of the three gaps is 2/3.
    float space = (areaMaxValue - areaMinValue - totalSize) / (items.Count + 1);

    float currentValue = areaMinValue;
    foreach (GameObject item in items) {
      var rend = item.GetComponentInChildren<Renderer>();
      float itemSize = getter(rend.bounds.size) * itemSizeFactor;
      currentValue += space;
      Vector3 targetCenter = areaBounds.center;
      // The target keeps the area centre's other coordinates and moves along the axis to the
      // middle of this item's span.
      targetCenter = setter(targetCenter, currentValue + itemSize / 2f);
      var diff = (rend.bounds.center - item.transform.position);
      diff.y = 0f;
      item.transform.position = targetCenter + diff;
      currentValue += (itemSize);
    }
  }

  ///---------------------------------------------------------
  private List<GameObject> _PlaceItemsForShopItemSet(
      Transform parent,
      ShopItemArea area,
      RewardSet shopItemSet,
      Func<Vector3, float> getter,
      float itemSizeFactor) {
    Bounds areaBounds = area.GetComponentInChildren<Renderer>().bounds;
    float areaMinValue = getter(areaBounds.min);
    float areaMaxValue = getter(areaBounds.max);

    var itemList = new List<GameObject>();
    // The loop stops only when an item does not fit. Example: an area 2 long with 0.8-wide items
    // and a factor of 1. The first item fits and the start moves to 1.1. The second fits (1.9 ≤ 2)
    // and the start moves to 2.2. The third is destroyed, leaving two items.
    while (true) {
      var info = shopItemSet.GetRandomReward();
      var obj = CreateShopItem(info);
      obj.transform.parent = parent;
      obj.transform.localPosition = Vector3.zero;
      obj.transform.localRotation = Quaternion.identity;
      obj.transform.localScale = Vector3.one;
      var rend = obj.GetComponentInChildren<Renderer>();
      float itemSize = getter(rend.bounds.size) * itemSizeFactor;

      // Check bounds
      if (areaMinValue + itemSize > areaMaxValue) {
        GameObjectUtil.SafeDestroy(obj);
        break;
      }

      itemList.Add(obj);
      // SHOP_ITEM_SPACE only reserves room while filling; the final positions come from the even
      // spread.
      areaMinValue += (itemSize + SHOP_ITEM_SPACE * itemSizeFactor);
    }
    return itemList;
  }

  ///---------------------------------------------------------
  private void ReplaceAllChestsByRandom(RewardSet chestSet) {
    var parent = roomEdit_.transform;
    var chests = parent.GetComponentsInChildren<Chest>();
    foreach (var chest in chests) {
      var info = chestSet.GetRandomReward();
      var obj = CreateItem(info);
      obj.transform.parent = chest.transform.parent;
      obj.transform.localPosition = chest.transform.localPosition;
      obj.transform.localRotation = chest.transform.localRotation;
      obj.transform.localScale = chest.transform.localScale;
      GameObjectUtil.SafeDestroy(chest.gameObject);
    }
  }

  ///---------------------------------------------------------
  private GameObject CreateItem(RewardSet.RewardInfo rewardInfo) {
    // A reward with a template is cloned directly; other rewards, and all shop items, are spawned
    // by name through the item manager.
    if (rewardInfo.template != null) {
      return UnityEngine.Object.Instantiate(rewardInfo.template);
    }
    return itemManager_.SpawnItemObject(rewardInfo.itemName);
  }

  ///---------------------------------------------------------
  private GameObject CreateShopItem(RewardSet.RewardInfo rewardInfo) {
    return itemManager_.SpawnShopItemObject(rewardInfo.itemName);
  }
}
