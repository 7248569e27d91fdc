/*
 * Base for screen panels that slide between a home position and an offset from it. Each panel
 * registers in a static lookup by its concrete type on Awake and leaves it on destroy, so
 * FindPanel and HideAll reach live panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIPanel : MonoBehaviour
{
  public Vector2 hideDelta;
  public bool visibleOnAwake = true;

  static Dictionary<Type, UIPanel> panels_ = new Dictionary<Type, UIPanel>();
  RectTransform __rectTr_ = null;
  Vector2 __baseAnchorPos_;
  readonly ActionEngine.ActionInstance actionInstance_ = new ActionEngine.ActionInstance();

  public static T FindPanel<T>() where T : UIPanel
  {
    return (T)panels_.GetInstanceValue(typeof(T), null);
  }
  public static void HideAll()
  {
    foreach (var kv in panels_) {
      kv.Value.Hide();
    }
  }

  void Awake()
  {
    this.__rectTr_ = GetComponent<RectTransform>();
    this.__baseAnchorPos_ = __rectTr_.anchoredPosition;
    // Dictionary.Add throws if a panel of the same type is already registered, so only one live
    // instance per type is allowed.
    panels_.Add(GetType(), this);

    OnPanelAwake();

    if (!visibleOnAwake) {
      Hide(tween: false);
    }
  }
  void OnDestroy()
  {
    panels_.Remove(GetType());

    OnPanelDestroy();
  }
  public void Show(bool tween = true)
  {
    _SetAnchorPos(__baseAnchorPos_, tween);
  }
  public void Hide(bool tween = true)
  {
    // E.g. a home position of (0, 0) with hideDelta (0, -200) slides the panel to (0, -200).
    _SetAnchorPos(__baseAnchorPos_ + hideDelta, tween);
  }
  void _SetAnchorPos(Vector2 anchorPos, bool tween)
  {
    // anchorPos 를 tween 한다.
    actionInstance_.Kill();
    if (tween) {
      ActionEngine.AE.Play(__rectTr_.AEAnchorPos(anchorPos, 0.5f).SetEasing(ActionEngine.Easings.QuartOut), actionInstance_);
    } else {
      __rectTr_.anchoredPosition = anchorPos;
    }
  }

  protected virtual void OnPanelAwake() { }
  protected virtual void OnPanelDestroy() { }
}
