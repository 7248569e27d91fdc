/*
 * Gives a GameObject and, depth-first through its transform, every descendant the same layer.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetLayerRecursively(this GameObject go, int layer)
    {
        go.layer = layer;

        var t = go.transform;
        for (int i = 0, n = t.childCount; i < n; ++i)
        {
            SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }
    }
}
