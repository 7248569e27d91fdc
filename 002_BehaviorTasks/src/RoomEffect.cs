/*
 * Gives a room its own copies of its fog-shader materials and drives their lighting parameters.
 * Initialize must run first. It copies child renderer materials whose shader name contains
 * "RoomFog", caches property ids, writes neighbor door positions into the copies and sets them
 * fully dark. Fade and FadeDoor then tween brightness and fade radius, and SetActiveDoor flags one
 * door slot. The copies are destroyed with the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class RoomEffect : MonoBehaviour {
  /// <summary>
  /// The shader's door slots run from _DoorPos0 to _DoorPos6, so neighbors past the seventh get no
  /// slot.
  /// </summary>
  private const int MAX_DOOR_COUNT = 7;

  [Header("Debug Only")]
  public List<Material> roomMaterials = new List<Material>(5);

  /// <summary>
  /// Each source material maps to one copy, so renderers that share a material also share its copy.
  /// </summary>
  private readonly Dictionary<Material, Material> materialMap_ = new Dictionary<Material, Material>(5);
  private Room room_ = null;
  private int sid_Brightness = 0;
  private int sid_FadeOrigin = 0;
  private int sid_FadeRadius = 0;
  private int sid_FadeBrightness = 0;
  private int sid_DoorBrightness = 0;
  private int sid_DoorFadeRadius = 0;
  private int sid_DoorFadeBrightness = 0;

  ///------------------------------------------------------------
  public void Initialize(Room room) {
    room_ = room;

    ReplaceMaterials();
    sid_Brightness = Shader.PropertyToID("_Brightness");
    sid_FadeOrigin = Shader.PropertyToID("_FadeOrigin");
    sid_FadeRadius = Shader.PropertyToID("_FadeRadius");
    sid_FadeBrightness = Shader.PropertyToID("_FadeBrightness");
    sid_DoorBrightness = Shader.PropertyToID("_DoorBrightness");
    sid_DoorFadeRadius = Shader.PropertyToID("_DoorFadeRadius");
    sid_DoorFadeBrightness = Shader.PropertyToID("_DoorFadeBrightness");
    _FillDoorPositions();
    _MakeDark();
  }

  ///------------------------------------------------------------
  private void OnDestroy() {
    foreach (Material m in roomMaterials) {
      DestroyImmediate(m);
    }
    roomMaterials.Clear();
  }

  ///------------------------------------------------------------
  private void ReplaceMaterials() {
    // Shaders that already matched skip the name check; shaders that do not match are checked
    // again on each renderer.
    HashSet<Shader> testedShaders = new HashSet<Shader>();

    Renderer[] renderers = room_.GetComponentsInChildren<Renderer>(true);
    foreach (var renderer in renderers) {
      var material = renderer.sharedMaterial;
      if (material == null) {
        continue;
      }
      var shader = material.shader;
      if (!testedShaders.Contains(shader)) {
        // Renderers on any other shader keep their shared material untouched.
        if (shader.name.Contains("RoomFog")) {
          testedShaders.Add(shader);
        } else {
          continue;
        }
      }

      renderer.sharedMaterial = GetReplacedMaterial(material);
    }
  }

  ///------------------------------------------------------------
  private Material GetReplacedMaterial(Material srcMat) {
    Material replaced = materialMap_.GetInstanceValue(srcMat);
    if (replaced != null) {
      return replaced;
    }
    replaced = new Material(srcMat);
    // With DontSave the copy is kept out of the scene and out of unused-asset unloading, so
    // OnDestroy has to destroy it by hand.
    replaced.hideFlags = HideFlags.DontSave;
    materialMap_[srcMat] = replaced;
    roomMaterials.Add(replaced);
    return replaced;
  }

  ///------------------------------------------------------------
  private void _FillDoorPositions() {
    var neighbors = room_.NeighborRooms;
    for (int i = 0; i < Mathf.Min(neighbors.Count, MAX_DOOR_COUNT); ++i) {
      Door door = neighbors[i].door;
      var tr = door.transform;
      var p1 = tr.position;
      var doorPanel = tr.GetChild(0);
      // The marker sits 1.5 across and 2.8 up in the panel's rotated frame. For example, an
      // unrotated panel on a door at (10,0,4) gives (11.5,2.8,4).
      var p2 = doorPanel.rotation * new Vector3(1.5f, 2.8f, 0f);
      var p = (Vector4) (p1 + p2);
      // w = 1 marks the slot active; SetActiveDoor later rewrites w for every slot.
      p.w = 1f;
      foreach (var m in roomMaterials) {
        m.SetVector("_DoorPos" + i, p);
      }
    }
  }

  ///------------------------------------------------------------
  private void _MakeDark() {
    foreach (var m in roomMaterials) {
      m.SetFloat(sid_Brightness, 0f);
      m.SetFloat(sid_FadeRadius, -10f);
      m.SetFloat(sid_DoorBrightness, 0f);
      m.SetFloat(sid_DoorFadeRadius, -10f);
    }
  }

  ///------------------------------------------------------------
  public void SetActiveDoor(int doorIndex) {
    // An index outside 0 to 6, such as -1, clears the flag on every slot.
    for (int i = 0; i < MAX_DOOR_COUNT; ++i) {
      string id = "_DoorPos" + i;
      bool active = doorIndex == i;
      foreach (var m in roomMaterials) {
        var vec = m.GetVector(id);
        vec.w = (active ? 1 : 0);
        m.SetVector(id, vec);
      }
    }
  }

  ///------------------------------------------------------------
  public void FadeDoor(Vector3 origin, float radius, float brightness) {
    foreach (var m in roomMaterials) {
      m.SetVector(sid_FadeOrigin, origin);
      // The door fade radius restarts at -2.5 on each call and tweens to radius over 1 s, while
      // door brightness tweens over 0.5 s. _FadeOrigin is shared with Fade.
      m.SetFloat(sid_DoorFadeRadius, -2.5f);
      m.SetFloat(sid_DoorFadeBrightness, brightness);
      ActionEngine.AE.Play(ActionEngine.AE.Parallel(
                               m.AEFloat(sid_DoorBrightness, brightness, 0.5f),
                               m.AEFloat(sid_DoorFadeRadius, radius, 1f)));
    }
  }

  ///------------------------------------------------------------
  public void Fade(Vector3 origin, float radius, float brightness) {
    foreach (var m in roomMaterials) {
      m.SetVector(sid_FadeOrigin, origin);
      // Same as FadeDoor, but for the room-wide brightness and fade radius.
      m.SetFloat(sid_FadeRadius, -2.5f);
      m.SetFloat(sid_FadeBrightness, brightness);
      ActionEngine.AE.Play(ActionEngine.AE.Parallel(
                               m.AEFloat(sid_Brightness, brightness, 0.5f),
                               m.AEFloat(sid_FadeRadius, radius, 1f)));
    }
  }
}
