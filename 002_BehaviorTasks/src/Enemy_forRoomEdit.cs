/*
 * Defines an enemy marker component, its placement record, and a save form that keeps the template
 * name and a tag.
 */
using UnityEngine;

public class Enemy_forRoomEdit : MonoBehaviour
{
  public EnemyInfo_forRoomEdit enemyInfo;
}

[System.Serializable]
public class Enemy_forRoomEdit_serializable
{
  public Enemy_forRoomEdit_serializable(EnemyPosInfo_forRoomEdit eInfo)
  {
    name = eInfo.enemy.enemyInfo.GetName();
    // The tag comes from the placed GameObject's own tag, not from enemyInfo.tag.
    tag = eInfo.enemy.tag;
  }

  public string name;
  public string tag;
}

[System.Serializable]
public class EnemyInfo_forRoomEdit : IPlacableInfo
{
  /// <summary>
  /// Copies the references, so both instances share the same template object.
  /// </summary>
  public EnemyInfo_forRoomEdit(EnemyInfo_forRoomEdit other)
  {
    template = other.template;
    tag = other.tag;
  }

  public GameObject template;
  public string tag;

  public override string GetName()
  {
    return template.name;
  }

}

public class EnemyPosInfo_forRoomEdit
{
  public Enemy_forRoomEdit enemy;
}
