/*
 * Keeps a list of callbacks per Message value and invokes them in registration order when that
 * message is sent; a callback added twice runs twice, and RemoveReceiver takes out one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class MessageCenter : UnityEngine.MonoBehaviour
{
  private readonly Dictionary<Message, List<System.Action>> receiversByMessage_ = new Dictionary<Message,List<System.Action>>();
  private readonly List<System.Action> tempReceivers_ = new List<System.Action>(10);
  
  
  public void AddReceiver(Message msg, System.Action receiver)
  {
    var receivers = _GetOrCreateReceivers (msg);
    receivers.Add (receiver);
  }

  public void RemoveReceiver(Message msg, System.Action receiver)
  {
    var receivers = _GetOrCreateReceivers (msg);
    receivers.Remove (receiver);
  }


  /// <summary>
  /// レシーバにメッセージを送信する
  /// </summary>
  /// <param name="msg">送信するメッセージ.</param>
  public void Send(Message msg)
  {
    var receivers = _GetOrCreateReceivers(msg);
    tempReceivers_.Clear ();
    // Dispatch walks a copy, so receivers can add or remove receivers while it runs without
    // changing the list being enumerated.
    tempReceivers_.AddRange (receivers);
    
    foreach (var receiver in tempReceivers_) {
      if (receiver == null) continue;
      
      receiver.Invoke ();
    }
  }

  /// <summary>
  /// Used by every public method, so removing from or sending an unregistered message also creates
  /// an empty entry.
  /// </summary>
  private List<System.Action> _GetOrCreateReceivers(Message msg)
  {
    var actions = receiversByMessage_.GetInstanceValue (msg);
    if (actions == null) {
      actions = new List<System.Action>();
      receiversByMessage_.Add(msg, actions);
    }
    return actions;
  }
}
