/*
 * Spawns NumberOfNPC yellow "@" labels, all at the world origin, once in Start. It uses
 * TextMeshPro when SpawnType is 0 and the legacy TextMesh with TheFont for any other value.
 */
using UnityEngine;

namespace TMPro.Examples {
  public class Benchmark03 : MonoBehaviour {
    public Font TheFont;
    public int SpawnType = 0;
    public int NumberOfNPC = 12;
    
    void Awake() {
    }
    
    void Start() {
      // Every object gets the same position, so all the labels overlap at one spot.
      for (int i = 0; i < NumberOfNPC; i++) {
        if (SpawnType == 0) {
          GameObject go = new GameObject();
          go.transform.position = new Vector3(0, 0, 0);
          
          TextMeshPro text = go.AddComponent<TextMeshPro>();
          text.alignment = TextAlignmentOptions.Center;
          text.fontSize = 96;
          text.text = "@";
          text.color = new Color32(255, 255, 0, 255);
        } else {
          GameObject go = new GameObject();
          go.transform.position = new Vector3(0, 0, 0);
          
          TextMesh text = go.AddComponent<TextMesh>();
          // The renderer's material is taken from TheFont so it matches the assigned font, which
          // means TheFont must be set whenever SpawnType is not 0.
          text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
          text.font = TheFont;
          text.anchor = TextAnchor.MiddleCenter;
          text.fontSize = 96;
          text.color = new Color32(255, 255, 0, 255);
          text.text = "@";
        }
      }
    }
  }
}
