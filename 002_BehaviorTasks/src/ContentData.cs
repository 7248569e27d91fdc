using System;

/// <summary>
/// What the content JSON holds: enemies' gold drops and item prices.
/// </summary>
[Serializable]
public sealed class ContentData
{
  public EnemyGroupData enemyGroupData;
  public ItemGroupData itemGroupData;
}
