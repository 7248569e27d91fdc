/*
 * Random selection helpers built on UnityEngine.Random with optional filters, plus a picker that
 * draws each index of a list at most once.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomUtil
{
  public static T Pick<T>(List<T> list, System.Func<T, bool> filter = null)
  {
    if (list.Count <= 0) return default(T);

    var idx = Random.Range(0, list.Count);
    var item = list[idx];
    // A rejected item triggers a fresh draw by recursion, so the filter must accept at least one
    // item.
    if (filter != null && !filter(item)) {
      return Pick(list, filter);
    }
    else {
      return item;
    }
  }

  public static T PickAndRemove<T>(ref List<T> list, System.Func<T, bool> filter = null)
  {
    if (list.Count <= 0) return default(T);

    var idx = Random.Range(0, list.Count);
    var item = list[idx];
    // The drawn item is removed even when the filter rejects it, and an emptied list yields
    // default(T).
    list.RemoveAt(idx);
    if (filter != null && !filter(item)) {
      return PickAndRemove(ref list, filter);
    }
    else {
      return item;
    }
  }

  public class RandomPicker<T>
  {
    public RandomPicker(List<T> list)
    {
      list_ = list;
      idxList_ = new List<int>();
      for (var i = 0; i < list_.Count; i++) {
        idxList_.Add(i);
      }
    }
    public int leftCount { get {
      return idxList_.Count;
    } }
    public T Pick(System.Func<T, bool> filter = null)
    {
      // Draws from the whole list and ignores which indices were already forgotten.
      return RandomUtil.Pick(list_, filter);
    }

    public T PickAndForget(System.Func<T, bool> filter = null)
    {
      if (idxList_.Count <= 0) return default(T);

      // Removes a random remaining index. Rejected items stay removed, and default(T) is returned
      // once no index remains.
      var idx = RandomUtil.PickAndRemove(ref idxList_);
      var item = list_[idx];
      if (filter != null && !filter(item)) {
        return PickAndForget(filter);
      }
      else {
        return item;
      }
    }

    private List<T> list_;
    private List<int> idxList_;
  }
}
