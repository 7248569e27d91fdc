/*
 * Holds a serialized list of Unity objects and indexes them by their exact runtime type and then
 * by name, so that GetObj<T> can find them. The static instance is located in the scene on first
 * access, and the index is built from the list at that moment. AddObj keeps both the index and the
 * list up to date.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// シリアライズ出来ないクラスをGameobjectに仮アタッチしてシリアライズする.
/// GetObj(name)で指定した型のオブジェクトを名前から検索し、returnする.
/// ツール作成用クラスなので、外部からのAddObjは非推奨
/// </summary>
public class ObjectPoolForCustomSerialize : UnityEngine.MonoBehaviour
{
  [UnityEngine.SerializeField]
  List<UnityEngine.Object> objList;
  Dictionary<Type, Dictionary<string, UnityEngine.Object>> objMap_;

  private static ObjectPoolForCustomSerialize instance_;
  public static ObjectPoolForCustomSerialize instance{
    get {
      if(instance_ == null)
      {
        instance_ = GameObject.FindObjectOfType<ObjectPoolForCustomSerialize>();
        instance_._RefreshObjMap();
      }
      return instance_;
    }
  }

  public T GetObj<T>(string name) where T : UnityEngine.Object
  {
    Type type = typeof(T);
    // Lookup uses typeof(T) exactly, so an object stored under a derived type is not found when
    // asked for by its base type.
    if(!objMap_.ContainsKey (type)) {
      return null;
    }
    
    var typeObjMap = objMap_ [type];
    
    if (!typeObjMap.ContainsKey (name)) {
      return null;
    }
    
    var obj = typeObjMap [name];
    return (T)obj;
  }

  public void AddObj(UnityEngine.Object obj)
  {
    var type = obj.GetType ();
    if (!objMap_.ContainsKey (type)) {
      objMap_[type] = new Dictionary<string, UnityEngine.Object>();
    }

    var typeObjMap = objMap_ [type];
    typeObjMap [obj.name] = obj;

    objList.Add (obj);
  }

  public void Apply()
  {

  }

  private void _RefreshObjMap()
  {
    objMap_ = new Dictionary<Type, Dictionary<string, UnityEngine.Object>>();
    foreach (var obj in objList) {
      var type = obj.GetType ();
      if (!objMap_.ContainsKey (type)) {
        objMap_[type] = new Dictionary<string, UnityEngine.Object>();
      }

      var typeObjMap = objMap_ [type];
      // Objects that share a type and name overwrite each other here, so the one later in the list
      // wins.
      typeObjMap [obj.name] = obj;
    }
  }
}
