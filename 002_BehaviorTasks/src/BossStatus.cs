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
  private bool hasShown_ = false;

  ///-------------------------------------------------------------
  protected override void OnPanelAwake() {
    roomManager_ = Backpack.Locator.Resolve<RoomManager>();
    roomManager_.OnActiveRoomChanged += _WatchActiveRoom;
    _WatchActiveRoom();
  }

  ///-------------------------------------------------------------
  private void _WatchActiveRoom(){
    Room activeRoom = roomManager_.GetActiveRoom();
    // Leaving rooms keeps whatever panel state was last shown.
    if (activeRoom == null) return;

    bool hasActiveBoss = (activeRoom.Bosses.Count > 0);
    if (hasActiveBoss) {
      // The name and panel are shown once, on the first room found to have a boss.
      if (!hasShown_) {
        _OnStatusShow(activeRoom);
        hasShown_ = true;
      }
      var boss = activeRoom.Bosses[0];
      // A callback is added each time this runs while the room has a boss.
      boss.HP.AddCallback_OnUpdate(_OnUpdateBossHP);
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
    var activeRoom = roomManager_.GetActiveRoom();
    var bossEnemy = activeRoom.Bosses[0];
    // Fill is current HP over max, so 50 of 200 fills a quarter.
    var ratio = bossEnemy.Health / bossEnemy.MaxHealth;
    _UpdateGauge(ratio);
    if (bossEnemy.Health <= 0f) {
      Hide(true);
    }
  }

  ///--------------------------------------------------------
  private void _UpdateGauge(float progress) {
    gaugeImage.fillAmount = progress;
  }
}
