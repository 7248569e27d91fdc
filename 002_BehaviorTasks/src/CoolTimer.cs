/*
 * Per-frame cooldown: StartCoolTime rewinds elapsedTime, Update advances it by scaled frame time
 * until it reaches cooltime, then runs the stored callback once and flags the transition in
 * IsChanged.
 */
using System;
using UnityEngine;

public class CoolTimer : MonoBehaviour {
    public string name;
    public float cooltime = 1.0f;
    public float elapsedTime = 1.0f;
    public float speed = 1.0f;
    
    private Action onEnd_ = null;
    private bool lastCooltimingState_ = false;
    
    public bool IsCooltiming {
        get { return elapsedTime < cooltime; }
    }
    
    public bool IsChanged { get; private set; }
    
    public float Progress {
        // With cooltime 2 and elapsedTime 0.5, this gives 0.25.
        get { return elapsedTime / cooltime; }
    }
    
    public void StartCoolTime(float time = 0, Action onEnd = null) {
        elapsedTime = time;
        onEnd_ = onEnd;
        lastCooltimingState_ = true;
        IsChanged = true;
    }
    
    public void StopCoolTime() {
        elapsedTime = cooltime;
        // Clearing the callback means stopping never triggers onEnd.
        onEnd_ = null;
    }
    
    private void Update() {
        elapsedTime += Time.deltaTime * speed;
        if (elapsedTime >= cooltime) {
            elapsedTime = cooltime;
            if (onEnd_ != null) {
                onEnd_();
                onEnd_ = null;
            }
            
            // After a start, the first end frame sets this true, later frames false.
            IsChanged = lastCooltimingState_ != IsCooltiming;
            lastCooltimingState_ = IsCooltiming;
        }
    }
}
