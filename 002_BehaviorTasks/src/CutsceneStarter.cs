/*
 * Plays a Slate cutscene once, either in Start or on the first Update in which the linked target's
 * object is active in the hierarchy. Playback goes through the GameContext resolved in Awake when
 * there is one, and otherwise the cutscene is played directly.
 */
using Backpack;
using Slate;

using UnityEngine;

public sealed class CutsceneStarter : MonoBehaviour {
  public enum StartType {
    ON_START,
    ON_ACTIVE,
  }

  public StartType startType;
  public Cutscene cutscene;
  public TransformLinker target;

  private bool isPlayed_ = false;
  private GameContext gameContext_ = null;

  void Awake() {
    gameContext_ = Locator.Resolve<GameContext>();
  }

  void Start() {
    target.OnStart(transform);

    if (!isPlayed_ && startType == StartType.ON_START && cutscene != null) {
      PlayCutscene();
    }
  }

  void Update() {
    if (!isPlayed_ && startType == StartType.ON_ACTIVE && cutscene != null &&
        target != null && target.Target != null &&
        target.Target.gameObject.activeInHierarchy) {
      PlayCutscene();
    }
  }

  private void PlayCutscene() {
    if (gameContext_ != null) {
      gameContext_.PlayCutscene(cutscene);
    } else {
      cutscene.Play();
    }
    // Set on both paths, so neither Start nor Update plays the cutscene a second time.
    isPlayed_ = true;
  }
}
