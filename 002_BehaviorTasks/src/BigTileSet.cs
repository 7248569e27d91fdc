/*
 * Registry of BigTileInfo entries, looked up by template name through PlacableSetBase.
 */
using UnityEngine;

public class BigTileSet : PlacableSetBase<BigTileInfo, BigTileSet>
{
}
