/*
 * Keeps three on-screen counters in step with the hero's bag. On Start it resolves the hero, takes
 * its bag component, and binds the key, gold and beat-coin values to their text fields through
 * _WatchValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public sealed class BagStatus : MonoBehaviour {
  [SerializeField]
  private TextMeshProUGUI keyText;
  [SerializeField]
  private TextMeshProUGUI goldText;
  [SerializeField]
  private TextMeshProUGUI beatCoinText;

  /// /////////////////////////////////////////////////////
  private HeroBag heroBag_ = null;
  private List<Action> actions_ = new List<Action>();
  ///-------------------------------------------------------------
  void Start() {
    var hero = Backpack.Locator.Resolve<Hero>();
    heroBag_ = hero.GetHeroComponent<HeroBag>();

    _WatchValue(heroBag_.keys, keyText);
    _WatchValue(heroBag_.golds, goldText);
    _WatchValue(heroBag_.beatCoins, beatCoinText);
  }

  ///--------------------------------------------------------
  private void _WatchValue(ReactiveValue.IntReactiveValue reactiveValue, TextMeshProUGUI textUi) {
    Action action = () => {
      textUi.text = reactiveValue.Value.ToString();
    };
    reactiveValue.OnUpdate += action;
    // Running the closure once right after subscribing fills the text with the current value,
    // before any change arrives.
    action();
  }
}
