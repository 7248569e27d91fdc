/*
 * Pairs a choice's display text with the action run when it is selected.
 */
using System;
using UnityEngine;

[Serializable]
public struct DialogueSelector {
  public string text;
  public Action onSelect;

  public DialogueSelector(string text, Action onSelect) {
    this.text = text;
    this.onSelect = onSelect;
  }
}
