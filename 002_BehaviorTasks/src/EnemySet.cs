/*
 * Registry of EnemyInfo_forRoomEdit entries, looked up by template name through PlacableSetBase.
 */
using UnityEngine;

public class EnemySet : PlacableSetBase<EnemyInfo_forRoomEdit, EnemySet>
{
}
