/*
 * Registry of FreePlacableInfo entries, each wrapping a FreePlacableBase template that is found by
 * its object name.
 */
using UnityEngine;

public class FreePlacableSet : PlacableSetBase<FreePlacableInfo, FreePlacableSet>
{
}

[System.Serializable]
public class FreePlacableInfo : IPlacableInfo
{
  public FreePlacableInfo(FreePlacableBase template)
  {
    this.template = template;
  }

  public override string GetName()
  {
    return template.name;
  }

  public FreePlacableBase template;
}
