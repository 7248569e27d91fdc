/*
 * Caches physics layer indices looked up by name and computes per-layer collision masks from the
 * physics collision matrix. Initialize must run before the layer properties are read; until then
 * they stay 0.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Layers : UnityEngine.MonoBehaviour
{
  // ============================
  // プロパティ
  // ============================
  public static int HeroLayer{ get; private set; }
  public static int EnemyLayer{ get; private set; }
  public static int EnemyCorrectionLayer{ get; private set; }
  public static int ProjectileLayer{ get; private set; }
  public static int ObjectLayer{ get; private set; }
  public static int WallLayer{ get; private set; }
  public static int GroundLayer{ get; private set; }
  public static int InvisibleLayer{ get; private set; }

  // ============================
  // メンバ変数
  // ============================
  static readonly Dictionary<int, int> collisionMasks_ = new Dictionary<int, int> ();

  // ============================
  // パブリックメソッド
  // ============================
  public void Initialize()
  {
    // NameToLayer returns -1 for a name not defined in the project's layers.
    HeroLayer = LayerMask.NameToLayer ("Hero");
    EnemyLayer = LayerMask.NameToLayer ("Enemy");
    EnemyCorrectionLayer = LayerMask.NameToLayer ("EnemyCorrection");
    ProjectileLayer = LayerMask.NameToLayer ("Projectile");
    ObjectLayer = LayerMask.NameToLayer ("Object");
    WallLayer = LayerMask.NameToLayer ("Wall");
    GroundLayer = LayerMask.NameToLayer ("Ground");
    InvisibleLayer = LayerMask.NameToLayer ("Invisible");
  }

  public static int GetCollisionMask(int layer)
  {
    int layerMask = 0;
    if (!collisionMasks_.TryGetValue (layer, out layerMask)) {
      // Sets bit i for each of the 32 layers that the physics settings let collide with layer,
      // e.g. a layer colliding only with layers 0 and 9 gives 1 | 512 = 513.
      for (int i = 0; i < 32; ++i) {
        if (Physics.GetIgnoreLayerCollision (layer, i) == false) {
          layerMask = layerMask | (1 << i);
        }
      }
      // Cached per layer and never refreshed, so later changes to the collision matrix are not
      // seen for layers already computed.
      collisionMasks_.Add (layer, layerMask);
    }
    
    return layerMask;
  }
}
