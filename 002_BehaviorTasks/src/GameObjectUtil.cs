/*
 * Helpers for creating, finding and destroying GameObjects, including finding or creating a named
 * child and caching it in the caller's field.
 */
using UnityEngine;

public class GameObjectUtil {
  public static GameObject InstantiatePrefab(GameObject prefab)
  {
    return GameObject.Instantiate(prefab);
  }

  /// <summary>
  /// Searches direct children only and returns the first child with the given name, or null.
  /// </summary>
  public static Transform FindChild(Transform parent, string name)
  {
    for (int i = 0; i < parent.GetChildCount(); i++) {
      var child = parent.GetChild(i);
      if (child.name == name) {
        return child;
      }
    }
    return null;
  }

  public static void SafeDestroy(GameObject obj)
  {
    GameObject.DestroyImmediate(obj);
  }

  /// <summary>
  /// Returns the cached child when one is set. Otherwise it stores in child the first direct child
  /// with the name, or a newly made child, so later calls skip the search.
  /// </summary>
  public static Transform GetOrCreateChild(Transform parent, string name, ref Transform child)
  {
    if (child != null) return child;

    for (var i = 0; i < parent.childCount; i++) {
      var targetTransform = parent.GetChild(i);
      if (targetTransform.name == name) {
        child = targetTransform;
        return child;
      }
    }

    var go = new GameObject(name);
    go.transform.parent = parent;
    child = go.transform;
    child.localPosition = Vector3.zero;
    child.localRotation = Quaternion.identity;
    child.localScale = Vector3.one * 0.0625f;
    return child;
  }


}
