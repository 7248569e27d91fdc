/*
 * Succeeds once a MessageCenter message of the configured type has been received. The receiver is
 * registered at OnStart only while registered_ is false, and it stays registered across runs until
 * OnEnd sees a received message or the behavior completes. OnEnd always clears the received flag,
 * so each run needs a new message.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {
[TaskCategory("Nightmare")]
public sealed class HasMessage: Conditional {
    public SharedMessageEnum message = Message.NONE;

    bool eventReceived_ = false;
    bool registered_ = false;
    MessageCenter messageCenter_ = null;


    public HasMessage() {}


    public override void OnAwake() {
        messageCenter_ = Backpack.Locator.Resolve<MessageCenter>();
    }

    public override void OnStart() {
        if (registered_ == false) {
            messageCenter_.AddReceiver(message.Value, OnReceivedMessage);
            registered_ = true;
        }
    }

    public override TaskStatus OnUpdate() {
        return eventReceived_ ? TaskStatus.Success : TaskStatus.Failure;
    }

    public override void OnEnd() {
        // Unregisters only when a message arrived; otherwise the receiver stays for the next
        // start, and registered_ prevents a duplicate registration.
        if (eventReceived_) {
            messageCenter_.RemoveReceiver(message.Value, OnReceivedMessage);
            registered_ = false;
        }
        eventReceived_ = false;
    }


    private void OnReceivedMessage() {
        eventReceived_ = true;
    }

    /// <summary>
    /// Removes the receiver whatever the state and resets both flags, so a restarted tree registers
    /// afresh.
    /// </summary>
    public override void OnBehaviorComplete() {
        messageCenter_.RemoveReceiver(message.Value, OnReceivedMessage);
        eventReceived_ = false;
        registered_ = false;
    }
}

}  // namespace BehaviorTasks.Conditionals
