/*
 * Drives a companion that stays dormant, with its motor, vehicle and behavior tree disabled, until
 * Activate turns them on and registers it with FriendManager. Both steering components target the
 * hero. SelectSteering enables path steering when the active room has a path area and follow
 * steering otherwise, and it runs again on every room-change event from the room manager. Each
 * frame the model child bobs on a cosine wave, lowered and with smaller swings while inactive.
 * hasRegistered_ makes Register and Unregister safe to call repeatedly.
 */
using BehaviorDesigner.Runtime;
using Pathfinding;
using UnityEngine;

public sealed class Friend : MonoBehaviour
{
    RoomManager roomManager_ = null;
    FriendManager friendManager_ = null;
    CharacterMotor motor_ = null;
    Vehicle vehicle_ = null;
    BehaviorTree behaviorTree_ = null;
    FollowSteering followSteering_ = null;
    PathSteering pathSteering_ = null;
    /// <summary>
    /// Rest point for the bob, captured from the model in Awake.
    /// </summary>
    Vector3 modelOrgLocalPos_;
    bool isActive_ = false;
    /// <summary>
    /// Ensures FriendManager gets at most one add per registration, and no remove while
    /// unregistered.
    /// </summary>
    bool hasRegistered_ = false;
    Vector3 posVelo_ = Vector3.zero;
    public Transform modelTr;
    public Vector3 inactiveOffset = new Vector3(0f, -.5f, 0f);
    public float inactiveMovementScale = .5f;
    void Awake()
    {
        roomManager_ = Backpack.Locator.Resolve<RoomManager>();
        friendManager_ = Backpack.Locator.Resolve<FriendManager>();
        motor_ = GetComponent<CharacterMotor>();
        vehicle_ = GetComponent<Vehicle>();
        behaviorTree_ = GetComponent<BehaviorTree>();
        followSteering_ = GetComponent<FollowSteering>();
        pathSteering_ = GetComponent<PathSteering>();
        var hero = Backpack.Locator.Resolve<Hero>();
        followSteering_.target = hero.transform;
        pathSteering_.target = hero.transform;
        // Read before any Update runs, so the bob is relative to the model's authored local
        // position.
        modelOrgLocalPos_ = modelTr.localPosition;
        // Friends begin inactive. The Unregister inside Deactivate does nothing here because
        // hasRegistered_ is still false.
        Deactivate();
    }
    void Start()
    {
        // Subscribed in Start and removed in OnDestroy, so the handler lives exactly as long as
        // the component.
        roomManager_.OnActiveRoomChanged += OnActiveRoomChanged;
        SelectSteering();
    }
    void OnDestroy()
    {
        roomManager_.OnActiveRoomChanged -= OnActiveRoomChanged;
    }
    public void Activate()
    {
        motor_.enabled = true;
        vehicle_.enabled = true;
        behaviorTree_.enabled = true;
        isActive_ = true;
        Register();
    }
    public void Deactivate()
    {
        motor_.enabled = false;
        vehicle_.enabled = false;
        behaviorTree_.enabled = false;
        isActive_ = false;
        Unregister();
    }
    public void SetEnableBTree(bool value)
    {
        behaviorTree_.enabled = value;
    }
    /// <summary>
    /// Disabling the object unregisters it without touching isActive_. An active friend that is
    /// re-enabled stays out of FriendManager until Register or Activate is called again.
    /// </summary>
    void OnDisable()
    {
        Unregister();
    }
    public void Register()
    {
        if (hasRegistered_)
            return;

        friendManager_.AddFriend(this);
        hasRegistered_ = true;
    }
    public void Unregister()
    {
        if (!hasRegistered_)
            return;

        friendManager_.RemoveFriend(this);
        hasRegistered_ = false;
    }
    void Update()
    {
        Vector3 targetPos = modelOrgLocalPos_;
        // cos(2t) swings between -1 and 1 with a period of π seconds. Active, the model rises and
        // falls by ±0.5. Inactive, the swing is scaled by 0.5 to ±0.25 around a base shifted by
        // inactiveOffset (default -0.5).
        float movScale = Mathf.Cos(Time.time * 2f);
        if (!isActive_)
        {
            targetPos += inactiveOffset;
            movScale *= inactiveMovementScale;
        }
        targetPos.y += movScale * .5f;
        // A 0.15-second smoothing time makes the model glide to its new height when the active
        // state changes, instead of snapping.
        modelTr.localPosition = Vector3.SmoothDamp(modelTr.localPosition, targetPos, ref posVelo_, .15f);
    }
    void OnActiveRoomChanged()
    {
        SelectSteering();
    }
    void SelectSteering()
    {
        var activeRoom = roomManager_.GetActiveRoom();
        var bPathSteering = false;
        // Path steering needs both an active room and its path area. Otherwise the friend falls
        // back to follow steering, so exactly one of the two steering components is enabled.
        if (activeRoom != null && activeRoom.PathArea != null)
        {
            bPathSteering = true;
            pathSteering_.SetPathArea(activeRoom.PathArea);
        }
        pathSteering_.enabled = bPathSteering;
        followSteering_.enabled = !bPathSteering;
    }
}
