/*
 * Creates textures and meshes at runtime, records them, and destroys them all when the owning
 * component is destroyed. There are two lazily created owners. SceneContext lives on a plain
 * GameObject that goes away with the scene, while ApplicationContext's GameObject is kept across
 * scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 手続き的に動的生成したリソースを保持し
/// 自分の破棄と同時に一気に破棄する
/// </summary>
public sealed class ResourceAlloc : UnityEngine.MonoBehaviour
{
  private static ResourceAlloc sceneContext_ = null;
  private static ResourceAlloc applicationContext_ = null;
  
  private readonly List<Object> objects_ = new List<Object>(100); //!< Untyped

  // ============================
  // プロパティ
  // ============================
  public static ResourceAlloc SceneContext {
    get {
      // Unity's overloaded == treats a destroyed component as null, so a new owner is created once
      // the previous scene's owner has been destroyed.
      if (sceneContext_ == null) {
        var go = new GameObject("[ResourceAlloc.SceneContext]");
        sceneContext_ = go.AddComponent<ResourceAlloc> ();
      }
      return sceneContext_;
    }
  }

  public static ResourceAlloc ApplicationContext {
    get {
      if (applicationContext_ == null) {
        var go = new GameObject("[ResourceAlloc.ApplicationContext]");
        UnityEngine.Object.DontDestroyOnLoad (go);
        applicationContext_ = go.AddComponent<ResourceAlloc> ();
      }
      return applicationContext_;
    }
  }
  

  // ============================
  // パブリックメソッド
  // ============================
  public Texture2D Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = true)
  {
    return this.Register (new Texture2D (width, height, format, mipmap));
  }

  public Mesh Mesh()
  {
    return this.Register (new Mesh ());
  }

  // ============================
  // プライベートメソッド
  // ============================
  private T Register<T>(T resource) where T : UnityEngine.Object
  {
    // DontSave keeps the object out of scene saving and out of automatic unloading, so it must be
    // destroyed explicitly, which OnDestroy does.
    resource.hideFlags = HideFlags.DontSave;
    objects_.Add (resource);
    return resource;
  }


  void OnDestroy()
  {
    foreach (var _object in objects_) {
      // Skips entries already destroyed elsewhere.
      if(_object == null) continue;

      Destroy (_object);
    }
    objects_.Clear ();
  }
}
