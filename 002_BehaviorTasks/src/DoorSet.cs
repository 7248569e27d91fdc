/*
 * Registry of DoorInfo entries, looked up by template name through PlacableSetBase.
 */
using UnityEngine;

public class DoorSet : PlacableSetBase<DoorInfo, DoorSet>
{
}
