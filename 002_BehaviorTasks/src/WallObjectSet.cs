using UnityEngine;

/// <summary>
/// Catalogue of objects hung on walls, merged with its referenced sets.
/// </summary>
public class WallObjectSet : PlacableSetBase<WallObjectInfo, WallObjectSet>
{
}

[System.Serializable]
public class WallObjectInfo : IPlacableInfo
{
  public GameObject template;

  public override string GetName()
  {
    return template.name;
  }
}
