/*
 * Base for freely placed objects that save their settings as a string dictionary and restore them
 * from one.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class FreePlacableBase : MonoBehaviour
{
  public abstract void Load(Dictionary<string, string> data);
  public abstract Dictionary<string, string> Save();
}
