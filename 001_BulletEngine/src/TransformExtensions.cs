/*
 * Reparents without keeping the world transform, because SetParent gets false, then sets local
 * position, scale and rotation to the given values.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void SetParent(this Transform tr,
        Transform parent,
        Vector3 localPosition,
        Vector3 localScale,
        Quaternion localRotation)
    {
        tr.SetParent(parent, false);
        tr.localPosition = localPosition;
        tr.localScale = localScale;
        tr.localRotation = localRotation;
    }
}
