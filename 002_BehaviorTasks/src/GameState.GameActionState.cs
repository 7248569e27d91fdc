/*
 * Drains the shared action queue one action at a time, waiting for each action's coroutine to
 * finish before starting the next. When the queue is empty it switches to GamePlayState. Leaving
 * the state early stops the drain loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class GameActionState : GameStateBase
{
    GameActionQueue actionQueue_ = null;
    Coroutine processCoroutine_ = null;
    protected override void OnInitialize()
    {
        actionQueue_ = Context.ActionQueue;
    }
    protected override void OnEnter(object arg)
    {
        processCoroutine_ = StartCoroutine(ProcessQueue());
    }
    protected override void OnExit()
    {
        // Stopping the coroutine on exit prevents a late SetState once another state has taken
        // over.
        if (processCoroutine_ != null)
        {
            StopCoroutine(processCoroutine_);
        }
    }
    IEnumerator ProcessQueue()
    {
        while (actionQueue_.HasItem())
        {
            // HasItem is checked again after each action, so actions pushed while one runs are
            // also processed. An empty queue on entry goes straight to GamePlayState.
            yield return actionQueue_.RunTopItem();
        }
        Context.SetState<GamePlayState>(null);
    }
}
