/*
 * Shows the hero's bomb count by resizing an object array to it. The first sizing on Start runs
 * without a tween, and each later change of the bomb value resizes with one.
 */
using UnityEngine;
using TMPro;

public sealed class BombUI : MonoBehaviour {
  [SerializeField]
  private GameObjectArray objectArray;

  /// /////////////////////////////////////////////////////
  private HeroBag heroBag_ = null;

  ///-------------------------------------------------------------
  void Start() {
    var hero = Backpack.Locator.Resolve<Hero>();
    heroBag_ = hero.GetHeroComponent<HeroBag>();
    heroBag_.bombs.OnUpdate += _UpdateUIWithTween;
    _UpdateUI(false);
  }

  ///--------------------------------------------------------
  private void _UpdateUIWithTween() {
    _UpdateUI(true);
  }

  ///--------------------------------------------------------
  private void _UpdateUI(bool tween) {
    objectArray.Resize(heroBag_.bombs.Value, tween);
  }
}
