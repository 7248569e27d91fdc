/*
 * Shows one icon per active hero powerup, plus a tooltip that follows the pointer while it hovers
 * an icon. The icons are rebuilt from the hero's powerup list whenever that list changes. Pointer
 * enter and exit pick the hovered icon, and the stored pointer event lets Update move the tooltip
 * every frame. Dependencies are resolved in OnPanelAwake, which UIPanel's Awake calls.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class PowerupStatus : UIPanel, IPointerEnterHandler, IPointerExitHandler
{
  [SerializeField] GameObjectArray objectArray;
  [SerializeField] PowerupStatusTooltip tooltip;
  [SerializeField] RectTransform tooltipTr;

  RectTransform rectTr_ = null;
  ItemManager itemManager_ = null;
  HeroPowerup powerup_ = null;
  PowerupStatusItem hoverItem_ = null;
  PointerEventData pointerEventData_ = null;

  protected override void OnPanelAwake()
  {
    this.rectTr_ = GetComponent<RectTransform>();
    this.itemManager_ = Backpack.Locator.Resolve<ItemManager>();
    Hero hero = Backpack.Locator.Resolve<Hero>();
    powerup_ = hero.GetHeroComponent<HeroPowerup>();

    // initialize tooltip.
    tooltipTr.gameObject.SetActive(false);

    // power up 이벤트 구독.
    powerup_.OnActivePowerupsUpdate += _UpdatePowerups;
    // Fills the icons once for the powerups already active at this point.
    _UpdatePowerups();
  }
  protected override void OnPanelDestroy()
  {
    if (powerup_ != null) {
      powerup_.OnActivePowerupsUpdate -= _UpdatePowerups;
    }
  }
  void Update()
  {
    _UpdateTooltip();
  }

  #region Implements IPointerEnterHandler
  void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
  {
    var hover = eventData.pointerEnter;
    if (hover == null)
      return;

    // The entered object may be a child of an icon, so the item is looked up in its parents; a
    // null result hides the tooltip.
    PowerupStatusItem item = hover.GetComponentInParent<PowerupStatusItem>();
    _SetActiveHoverItem(item);

    // Stored so _UpdateTooltip can read the pointer's position and camera every frame.
    this.pointerEventData_ = eventData;
  }
  #endregion

  #region Implements IPointerExitHandler
  void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
  {
    _SetActiveHoverItem(null);
    this.pointerEventData_ = null;
  }
  #endregion

  void _SetActiveHoverItem(PowerupStatusItem item)
  {
    // Avoids refilling the tooltip while the pointer stays over the same icon.
    if (hoverItem_ == item)
      return;

    hoverItem_ = item;

    if (item == null) {
      tooltipTr.gameObject.SetActive(false);
    } else {
      tooltipTr.gameObject.SetActive(true);
      tooltip.SetItem(item.ItemResource);
      _UpdateTooltip();
    }

  }
  void _UpdateTooltip()
  {
    if (hoverItem_ == null || pointerEventData_ == null)
      return;

    // 툴팁이 마우스 포인터를 따라다니게 함.
    Vector2 localPos = Vector2.zero;
    PointerEventData eventData = this.pointerEventData_;
    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTr_, eventData.position, eventData.enterEventCamera, out localPos);
    tooltipTr.anchoredPosition = localPos;
  }
  void _UpdatePowerups()
  {
    List<PowerupBase> activePowerups = powerup_.ActivePowerups;

    int itemCount = activePowerups.Count;
    // Matches the slot count to the powerup count. A slot whose powerup has no item resource,
    // looked up by the powerup's class name, keeps what it showed before.
    objectArray.Resize(itemCount, false);

    // 현재 powerup 리스트 상태를 반영.
    for (int i = 0; i < itemCount; ++i) {
      PowerupBase powerupBase = activePowerups[i];
      GameObject powerupItem = objectArray[i];
      string className = powerupBase.GetType().Name;
      ItemResource itemResource = itemManager_.GetItemResource(className);
      if (itemResource == null)
        continue;

      powerupItem.GetComponent<PowerupStatusItem>().SetItem(itemResource);
    }
  }
}
