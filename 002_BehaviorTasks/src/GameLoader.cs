/*
 * Shows a loading view, starts the game scene load in the background with activation held back,
 * then shows a done view and lets the scene activate after any controller button.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class GameLoader : MonoBehaviour
{
  public GameObject loadingObj;
  public GameObject loadDoneObj;
  public TextMeshProUGUI loadDoneText;

  bool loadDone_ = false;
  AsyncOperation loadOp_ = null;

  IEnumerator Start()
  {
    loadingObj.SetActive(true);
    loadDoneObj.SetActive(false);

    // 초기 asyncOp 시작 딜레이.
    yield return new WaitForSeconds(2.5f);

    loadOp_ = SceneLoader.LoadGameScene();
    // While activation is held, Unity's load progress stops at 0.9, which is why the loop below
    // waits for 0.9 rather than 1.
    loadOp_.allowSceneActivation = false;

    while (loadOp_.progress < 0.9f) {
      yield return null;
    }

    loadDone_ = true;
    loadingObj.SetActive(false);
    loadDoneObj.SetActive(true);
  }

  void Update()
  {
    if (!loadDone_)
      return;

    if (Rewired.ReInput.controllers.GetAnyButton()) {
      loadOp_.allowSceneActivation = true;
      loadDoneText.text = "Please wait. Generating map...";
    }
  }
}
