/*
 * Stores a numeric stat with a minimum, a maximum and a display scale. Every property setter calls
 * the registered update callbacks after storing its value. Point is clamped into the range from
 * minPoint to maxPoint, while the bounds and the scale are stored as given.
 */
using System;
using UnityEngine;

public class StatPoint : MonoBehaviour
{
    // -- object name -
    public string name;

    // -- point
    [SerializeField]
    protected float point = 5f;

    public float Point
    {
        get { return point; }
        set
        {
            // Example: with min 0 and max 5, setting 7 stores 5 and setting -2 stores 0; changing
            // MinPoint or MaxPoint later leaves the current point as it is.
            point = Mathf.Min(Mathf.Max(value, minPoint), maxPoint);
            // Callbacks fire on every set, even when the clamped value did not change.
            _NotifyUpdate();
        }
    }

    // -- min point
    [SerializeField]
    protected float minPoint = 0f;

    public float MinPoint
    {
        get { return minPoint; }
        set
        {
            minPoint = value;
            _NotifyUpdate();
        }
    }

    // -- max point
    [SerializeField]
    protected float maxPoint = 5f;

    public float MaxPoint
    {
        get { return maxPoint; }
        set
        {
            maxPoint = value;
            _NotifyUpdate();
        }
    }


    // -- scale point
    [SerializeField]
    protected float scale = 1f;

    public float Scale
    {
        get { return scale; }
        set
        {
            scale = value;
            _NotifyUpdate();
        }
    }
    
    public float ScaledPoint
    {
        get { return point * scale; }
        set
        {
            // Stores value / scale without clamping: with scale 2, setting 8 stores 4 even if
            // maxPoint is 3.
            point = value / scale;
            _NotifyUpdate();
        }
    }

    public float ScaledMaxPoint
    {
        get { return maxPoint * scale; }
    }

    // -- callback -- 
    public void AddCallback_OnUpdate(Action callback)
    {
        onUpdate_ += callback;
    }

    public void RemoveCallback_OnUpdate(Action callback)
    {
        onUpdate_ -= callback;
    }

    private void _NotifyUpdate()
    {
        if (onUpdate_ != null)
        {
            onUpdate_();
        }
    }

    private event Action onUpdate_ = null;
}
