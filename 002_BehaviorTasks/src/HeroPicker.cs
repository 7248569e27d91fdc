/*
 * Every physics step, gathers object-layer colliders in a small vertical capsule just ahead of the
 * hero, highlights the nearest usable interactable and obtains each obtainable found. Both checks
 * read the same collider buffer filled by RaycastObjects. CheckInteractables keeps at most one
 * highlighted target in lastContactedInteractable_, and InteractWithLastInteractable acts on that
 * stored target, clearing it once the interaction succeeds. CheckObtainables calls Obtain on each
 * hit, skipping a repeat of the last obtainable within 0.1 s.
 */
using UnityEngine;

public sealed class HeroPicker : HeroComponentBase
{
    public float capsuleRadius = 1.0f;
    public float capsuleHeight = 0.5f;
    public float capsuleOffset = 0.5f;
    public bool checkInteractables = true;
    public bool checkObtainables = true;

    /// <summary>
    /// The overlap query returns at most 10 colliders per step; further overlaps are not seen.
    /// </summary>
    readonly Collider[] objectColliders_ = new Collider[10];
    IInteractable lastContactedInteractable_ = null;
    IObtainbable lastObtainable_ = null;
    float lastObtainableTime_ = 0.0f;

    public void InteractWithLastInteractable()
    {
        if (lastContactedInteractable_ == null)
            return;

        // On failure the target stays stored and highlighted, so a later call can retry.
        bool hasInteracted = lastContactedInteractable_.Interact();
        if (hasInteracted)
        {
            lastContactedInteractable_.SetHighlighted(false);
            lastContactedInteractable_ = null;
        }
    }

    void FixedUpdate()
    {
        RaycastObjects();
    }

    void RaycastObjects()
    {
        Vector3 capsuleCenter = _GetCapsuleCenter();

        // The capsule's end points sit half of capsuleHeight below and above the centre, e.g.
        // height 0.5 puts them 0.25 below and 0.25 above.
        Vector3 point0 = capsuleCenter + (new Vector3(0.0f, -capsuleHeight * 0.5f));
        Vector3 point1 = capsuleCenter + (new Vector3(0.0f, capsuleHeight * 0.5f));

        // Only the object layer is queried, and trigger colliders are included.
        int layerMask = 1 << Layers.ObjectLayer;
        int colliderCount = Physics.OverlapCapsuleNonAlloc(point0, point1, capsuleRadius, objectColliders_, layerMask, QueryTriggerInteraction.Collide);

        CheckInteractables(colliderCount, objectColliders_);
        CheckObtainables(colliderCount, objectColliders_);
    }

    Vector3 _GetCapsuleCenter()
    {
        // The centre lies 0.1 units ahead along the hero's facing and capsuleOffset higher, e.g.
        // at the origin facing +z with offset 0.5 it is (0, 0.5, 0.1).
        Vector3 capsuleCenter = transform.position + transform.forward * 0.1f;
        capsuleCenter.y += capsuleOffset;
        return capsuleCenter;
    }

    void CheckInteractables(int colliderCount, Collider[] colliders)
    {
        // Disabling the check or finding nothing clears the current highlight, so no stale target
        // stays lit or usable.
        if (!checkInteractables || colliderCount <= 0)
        {
            if (lastContactedInteractable_ != null)
            {
                lastContactedInteractable_.SetHighlighted(false);
                lastContactedInteractable_ = null;
            }
            return;
        }

        float minDistance = float.MaxValue;
        IInteractable closestInteractable = null;
        Vector3 capsuleCenter = _GetCapsuleCenter();

        for (int i = 0; i < colliderCount; ++i)
        {
            var collider = colliders[i];
            // A collider on a child object resolves to the interactable on a parent, so several
            // colliders can yield the same interactable.
            var interactable = collider.GetComponentInParent<IInteractable>();
            if (interactable == null || !interactable.IsInteractable())
                continue;

            Vector3 pos = collider.bounds.center;
            float centerDistance = Vector3.Distance(capsuleCenter, pos);
            // The strict comparison keeps the first of equally distant candidates.
            if (minDistance > centerDistance)
            {
                minDistance = centerDistance;
                closestInteractable = interactable;
            }
        }

        // Highlights are touched only when the nearest target changes, not on every step.
        if (closestInteractable != lastContactedInteractable_)
        {
            if (lastContactedInteractable_ != null)
                lastContactedInteractable_.SetHighlighted(false);

            if (closestInteractable != null)
                closestInteractable.SetHighlighted(true);

            lastContactedInteractable_ = closestInteractable;
        }
    }

    void CheckObtainables(int colliderCount, Collider[] colliders)
    {
        if (!checkObtainables || colliderCount <= 0)
            return;

        float currTime = Time.time;

        for (int i = 0; i < colliderCount; ++i)
        {
            var collider = colliders[i];
            var obtainable = collider.GetComponentInParent<IObtainbable>();
            if (obtainable == null)
                continue;

            // Measured against the last pickup, also one earlier in this step.
            float timeDelta = currTime - lastObtainableTime_;
            // For example, an obtainable with two colliders in the overlap is obtained once, since
            // the second hit finds the same object with a delta of 0.
            if (lastObtainable_ == obtainable && timeDelta <= 0.1f)
                continue;

            obtainable.Obtain();
            lastObtainable_ = obtainable;
            lastObtainableTime_ = Time.time;
        }
    }
}
