/*
 * Registry of FloorObjectInfo entries, looked up by template name through PlacableSetBase.
 */
using UnityEngine;

public class MapObjectSet : PlacableSetBase<FloorObjectInfo, MapObjectSet>
{
}
