/*
 * Shows a name panel and an HP gauge for the first boss of the room the hero is in. When the panel
 * wakes, it resolves the room manager and re-checks the room on each active-room change. For a
 * newly found boss it shows the panel and subscribes to that boss's HP updates. The gauge fill is
 * Health divided by MaxHealth, and the panel hides once health reaches zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public sealed class BossStatus : UIPanel {
  [SerializeField]
  private TextMeshProUGUI nameText;
  [SerializeField]
  private Image gaugeImage;

  /// /////////////////////////////////////////////////////
  private RoomManager roomManager_;
  private Enemy boss_ = null;

  ///-------------------------------------------------------------
  protected override void OnPanelAwake() {
    roomManager_ = Backpack.Locator.Resolve<RoomManager>();
    roomManager_.OnActiveRoomChanged += _WatchActiveRoom;
    // The first check lets a boss in the starting room show without waiting for a room change.
    _WatchActiveRoom();
  }

  ///-------------------------------------------------------------
  protected override void OnPanelDestroy() {
    roomManager_.OnActiveRoomChanged -= _WatchActiveRoom;
    if (boss_ != null) boss_.HP.RemoveCallback_OnUpdate(_OnUpdateBossHP);
  }

  ///-------------------------------------------------------------
  private void _WatchActiveRoom(){
    Room activeRoom = roomManager_.GetActiveRoom();
    // When the hero is in no room, the panel and the tracked boss are left as they are.
    if (activeRoom == null) return;

    bool hasActiveBoss = (activeRoom.Bosses.Count > 0);
    if (hasActiveBoss) {
      var boss = activeRoom.Bosses[0];
      // The name and panel are shown, and the gauge follows the boss's HP, once for each boss
      // found in a room.
      if (boss_ != boss) {
        _OnStatusShow(activeRoom);
        boss_ = boss;
        boss.HP.AddCallback_OnUpdate(_OnUpdateBossHP);
      }
      // This runs on every check, not only for a new boss, so the gauge matches current HP on
      // re-entering a room.
      _OnUpdateBossHP();
    }
  }

  ///--------------------------------------------------------
  private void _OnStatusShow(Room room) {
    var targetBoss = room.Bosses[0];
    nameText.text = targetBoss.name;
    Show();
  }

  ///--------------------------------------------------------
  private void _OnUpdateBossHP() {
    var ratio = boss_.Health / boss_.MaxHealth;
    _UpdateGauge(ratio);
    if (boss_.Health <= 0f) {
      Hide(true);
    }
  }

  ///--------------------------------------------------------
  private void _UpdateGauge(float progress) {
    gaugeImage.fillAmount = progress;
  }
}
