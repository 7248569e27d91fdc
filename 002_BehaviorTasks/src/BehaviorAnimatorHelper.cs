/*
 * Relays animation-event strings to the Behavior on this object or a parent, doing nothing if none
 * exists.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public sealed class BehaviorAnimatorHelper : MonoBehaviour {
    Behavior behavior_ = null;

    void Awake() {
        behavior_ = GetComponentInParent<Behavior>();
    }

    public void SendEvent(string parameter) {
        if (behavior_ == null) {
            return;
        }
        behavior_.SendEvent(parameter);
    }
}
