/*
 * Tracks registered friends in insertion order, ignoring duplicate adds and removes of friends not
 * in the list. The first entry counts as primary, so removing it promotes the next-oldest friend.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class FriendManager : MonoBehaviour
{
    readonly List<Friend> aliveFriends_ = new List<Friend>(5);
    public bool IsPrimary(Friend friend)
    {
        // A null friend or an empty list is never primary.
        if (friend == null || aliveFriends_.Count <= 0)
            return false;

        return aliveFriends_[0] == friend;
    }
    public void AddFriend(Friend friend)
    {
        if (aliveFriends_.Contains(friend))
            return;

        aliveFriends_.Add(friend);
    }
    public void RemoveFriend(Friend friend)
    {
        if (!aliveFriends_.Contains(friend))
            return;

        aliveFriends_.Remove(friend);
    }
    /// <summary>
    /// Toggles the behavior tree of every registered friend. Friends not registered at the time are
    /// left as they are.
    /// </summary>
    public void SetEnableBTrees(bool value)
    {
        foreach (var friend in aliveFriends_)
        {
            friend.SetEnableBTree(value);
        }
    }
}
