/*
 * A ScriptableObject registry of placable infos keyed by GetName, which combines its own list with
 * the lists of referenced sets of the same class. The merged list and name map are built lazily
 * and cached. Add clears the cache, and RefreshAllPlacableInfo or Init rebuilds it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class IPlacableInfo
{
  public abstract string GetName();
}

public abstract class PlacableSetBase<T, PLACABLE_SET_CLASS> : ScriptableObject where T : IPlacableInfo where PLACABLE_SET_CLASS : PlacableSetBase<T, PLACABLE_SET_CLASS>
{
  public List<T> allPlacableInfos { get { return _GetAllPlacableInfos(); } }

  public T FindPlacableInfo(string name)
  {
    var dict = _GetAllPlacableInfoMap();
    if (!dict.ContainsKey(name)) return null;

    return dict[name];
  }

  public void Init()
  {
    RefreshAllPlacableInfo();
  }

  /// <summary>
  /// Rejects a name already in this set's own list and returns false. Names found only in
  /// referenced sets are not checked, so the new entry then takes their place.
  /// </summary>
  public bool Add(T newInfo)
  {
    if (placableInfos == null) {
      placableInfos = new List<T>();
    }

    foreach (var placableInfo in placableInfos) {
      // same item has already registered
      if (newInfo.GetName() == placableInfo.GetName()) return false;
    }

    placableInfos.Add(newInfo);

    allPlacableInfoMap_ = null;
    allPlacableInfos_ = null;
    return true;
  }

  private Dictionary<string, T> _GetAllPlacableInfoMap()
  {
    if (allPlacableInfoMap_ != null) return allPlacableInfoMap_;
    RefreshAllPlacableInfo();
    return allPlacableInfoMap_;
  }

  private List<T> _GetAllPlacableInfos()
  {
    if (allPlacableInfos_ != null) return allPlacableInfos_;
    RefreshAllPlacableInfo();
    return allPlacableInfos_;
  }

  public void RefreshAllPlacableInfo()
  {
    if (placableInfos == null) {
      placableInfos = new List<T>();
    }

    allPlacableInfos_ = new List<T>();
    allPlacableInfoMap_ = new Dictionary<string, T>();
    _ApplyPlacableSetToAllInfo(placableInfos);

    // Own entries go in first, then the references from last to first. Since the first entry for a
    // name wins, a later reference shadows an earlier one.
    for (var i = referenceList.Count - 1; i >= 0; i--) {
      var referenceSet = referenceList[i];
      if (referenceSet == null) continue;
      // Only each reference's own list is read, so references of references are not included.
      _ApplyPlacableSetToAllInfo(referenceSet.placableInfos);
    }
  }

  private void _ApplyPlacableSetToAllInfo(List<T> placableInfoList)
  {
    foreach (var placableInfo in placableInfoList) {
      if (placableInfo == null) continue;
      if (allPlacableInfoMap_.ContainsKey(placableInfo.GetName())) continue;

      allPlacableInfos_.Add(placableInfo);
      allPlacableInfoMap_[placableInfo.GetName()] = placableInfo;
    }
  }

  [SerializeField]
  private List<PLACABLE_SET_CLASS> referenceList;
  [SerializeField]
  private List<T> placableInfos;
  private List<T> allPlacableInfos_;
  private Dictionary<string, T> allPlacableInfoMap_;
}
