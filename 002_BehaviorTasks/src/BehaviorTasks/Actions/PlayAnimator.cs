/*
 * Behavior Designer action that plays or cross-fades a named Animator state. When waiting is set,
 * it stays Running until a coroutine sees the state finish or be replaced. Child actions in
 * eventCallbacks are awakened once in OnAwake and wrapped into delegates. While this task runs,
 * each is registered on the owner under its FriendlyName, and firing it runs its OnStart, OnUpdate
 * and OnEnd in one go. OnEnd unregisters them and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorTasks.Actions {

[TaskCategory("Nightmare/Animator")]
public sealed class PlayAnimator: Action {
    public SharedString stateName;
    public SharedInt layer = -1;
    public SharedFloat fadeDuration = -1.0f;
    public SharedBool waiting = true;
    public SharedBool playIfNotPlayingSame = true;
    public Action[] eventCallbacks = new Action[0];

    private Animator animator_ = null;
    private List<System.Action> callbackWrappers_ = null;
    private IEnumerator checkCoroutine_ = null;
    private bool isPlaying_ = true;

    public override void OnAwake() {
        animator_ = gameObject.GetComponentInChildren<Animator>();

        // Null entries also get a wrapper, which keeps wrappers index-aligned with eventCallbacks
        // for RegisterEvents and UnregisterEvents.
        callbackWrappers_ = new List<System.Action>(eventCallbacks.Length);
        InitializeEventCallbacks();

        if(animator_.GetComponent<BehaviorAnimatorHelper>() == null) {
            animator_.gameObject.AddComponent<BehaviorAnimatorHelper>();
        }
    }


    private void InitializeEventCallbacks() {
        for(int i = 0; i < eventCallbacks.Length; ++i) {
            var task = eventCallbacks[i];
            AwakeEventCallback(task);
            callbackWrappers_.Add(CreateCallbackWrapper(task));
        }
    }

    private void AwakeEventCallback(Action task) {
        if(task == null) {
            return;
        }
        // The child is given this task's owner, object and transform, so it acts on the same tree
        // and object.
        task.Owner = this.Owner;
        task.GameObject = gameObject;
        task.Transform = transform;
        task.OnAwake();
    }

    private System.Action CreateCallbackWrapper(Action task) {
        return () => {
            if(task == null){
                return;
            }
            task.OnStart();
            task.OnUpdate();
            task.OnEnd();
        };
    }

    private int GetAnimatorLayerIndex() {
        var tmp = layer.Value;
        // A negative layer, including the default -1, means layer 0.
        return tmp < 0? 0: tmp;
    }

    public override void OnStart() {
        var layerIndex = GetAnimatorLayerIndex();
        var fadeDur = fadeDuration.Value;


        // With playIfNotPlayingSame on, a state that is already current, or is being transitioned
        // into on this layer, is left running instead of restarted.
        bool needPlay = !playIfNotPlayingSame.Value || !_IsSameWithCurOrNext(layerIndex);
        if(needPlay) {
            // The default fadeDuration of -1 takes the Play branch, which starts from normalized
            // time 0.
            if(fadeDur > 0) {
                animator_.CrossFade(stateName.Value, fadeDur, layerIndex);
            } else {
                // 经实验发现Play并不会立刻影响到animator.GetCurrentAnimatorStateInfo
                // 得到的状态信息
                animator_.Play(stateName.Value, layerIndex, 0.0f);
            }
        }

        // Events are registered even when playing was skipped, so callbacks still fire for the
        // state that is already running.
        RegisterEvents();

        if(waiting.Value) {
            isPlaying_ = true;
            // * state被播放,如果state不存在的话不会触发,直接开始检测
            // * state播放过程播放新的state直接转到OnEnd
            // * state播放结束(Normalized Time >= 1.0), 到达OnEnd

            checkCoroutine_ = CheckIfAnimatorIsPlaying(layerIndex);
            StartCoroutine( checkCoroutine_ );
        } else {
            // Without waiting, OnUpdate succeeds on its first call.
            isPlaying_ = false;
        }
    }

    public override void OnEnd() {
        UnregisterEvents();

        if(checkCoroutine_ != null) {
            StopCoroutine(checkCoroutine_);
        }
    }

    public override TaskStatus OnUpdate() {
        return isPlaying_?TaskStatus.Running: TaskStatus.Success;
    }

    IEnumerator CheckIfAnimatorIsPlaying(int layerIndex) {
        // Waits one frame so the Play or CrossFade issued in OnStart shows up in the state info.
        yield return null;

        // The value -1 stops the first sample of the state from counting as a reset.
        float prevNormalizedTime = -1.0f; 

        while(isPlaying_) {
            var state = animator_.GetCurrentAnimatorStateInfo(layerIndex);
            var nextState = animator_.GetNextAnimatorStateInfo(layerIndex);

            var normalizedTime = state.normalizedTime;

            // * the current state may not be the state we care:
            //   another same state layer or another state after this state(auto transition)
            bool isCurState = state.IsName(stateName.Value);
            bool isNextState = nextState.IsName(stateName.Value);
            // state被播放结束
            bool normalizedTimeEnd = !isNextState && normalizedTime >= 0.9999;
            // state播放结束,单独播放了一次
            bool prevResetToZero = isCurState && normalizedTime <= prevNormalizedTime;
            // Example: after a cross-fade to some other state completes, neither current nor next
            // matches, so the wait ends.
            bool changeStateTime = !isCurState && !isNextState;

            // Example: a previous sample of 0.6 followed by 0.1 on the same state means it
            // restarted, so the wait ends. An unchanged time also counts as a reset, because the
            // check is less-or-equal.
            bool end = normalizedTimeEnd || prevResetToZero || changeStateTime;
            if(isCurState) {
                prevNormalizedTime = normalizedTime;
            }
            isPlaying_ = !end;
            if(isPlaying_) {
                yield return null;
            } else {
                break;
            }
        }
        yield break;
    }

    bool _IsSameWithCurOrNext(int layerIndex) {
	    var curState = animator_.GetCurrentAnimatorStateInfo(layerIndex);
	    var nextState = animator_.GetNextAnimatorStateInfo(layerIndex);
		// True when the state is current on the layer or is the target of its active transition.
		return (curState.IsName(stateName.Value) || nextState.IsName(stateName.Value)) == true;
    }

    void RegisterEvents() {
        for(int i=0;i<eventCallbacks.Length;++i) {
            if(eventCallbacks[i] == null) continue;
            // Null entries are skipped in both loops, matching the null check inside the wrapper.
            Owner.RegisterEvent(eventCallbacks[i].FriendlyName, callbackWrappers_[i]);
        }
    }

    void UnregisterEvents() {
        for(int i=0;i<eventCallbacks.Length;++i) {
            if(eventCallbacks[i] == null) continue;
            Owner.UnregisterEvent(eventCallbacks[i].FriendlyName, callbackWrappers_[i]);
        }
    }
}
}
