/*
 * Starts asynchronous loads of the intro or game scene by name, returning the AsyncOperation to
 * track.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class SceneLoader
{
  public static AsyncOperation LoadIntroScene()
  {
    return SceneManager.LoadSceneAsync ("IntroScene");
  }

  public static AsyncOperation LoadGameScene()
  {
    return SceneManager.LoadSceneAsync ("GameScene");
  }
}
