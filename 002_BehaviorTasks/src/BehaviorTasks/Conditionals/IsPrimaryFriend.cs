/*
 * Asks the FriendManager resolved from the locator whether the Friend component on this same
 * object is its primary friend, and succeeds if so. Both references are fetched once at awake.
 */
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


namespace BehaviorTasks.Conditionals {

[TaskCategory("Nightmare/Friend")]
public sealed class IsPrimaryFriend: Conditional {
    FriendManager friendManager_ = null;
    Friend friend_ = null;


    public IsPrimaryFriend() {}


    public override void OnAwake() {
        friendManager_ = Backpack.Locator.Resolve<FriendManager>();
        friend_ = GetComponent<Friend>();
    }

    public override TaskStatus OnUpdate() {
        return friendManager_.IsPrimary(friend_) ? TaskStatus.Success : TaskStatus.Failure;
    }
}

}  // namespace BehaviorTasks.Conditionals
