/*
 * First-in, first-out queue of pending game actions. RunTopItem takes the oldest item and starts
 * its action as a coroutine through Co.Run. It returns that coroutine so the caller can yield
 * until the action finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class GameActionQueue
{
    readonly Queue<GameActionItem> q_ = new Queue<GameActionItem>();
    public void Push(GameActionItem item)
    {
        q_.Enqueue(item);
    }
    public bool HasItem()
    {
        return q_.Count > 0;
    }
    /// <summary>
    /// HasItem must be true before calling, because Queue.Dequeue throws InvalidOperationException
    /// when the queue is empty.
    /// </summary>
    public Coroutine RunTopItem()
    {
        var item = q_.Dequeue();
        return Co.Run(item.action);
    }
}
