/*
 * Loads every AudioClip under a Resources folder named Sound at Initialize and serves the clips by
 * clip name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Soundの名前解決をするクラス
/// </summary>
public sealed class SoundResourceManager : UnityEngine.MonoBehaviour
{
  // ================================================================
  // メンバ変数
  // ================================================================
  private readonly Dictionary<string, AudioClip> clips_ = new Dictionary<string, AudioClip>(17);

  // ================================================================
  // パブリックメソッド
  // ================================================================
  public void Initialize()
  {
    var resClips = Resources.LoadAll <AudioClip> ("Sound");
    foreach (var clip in resClips) {
      // Two clips that share a name make Dictionary.Add throw, and for the same reason Initialize
      // can only run once.
      clips_.Add (clip.name, clip);
    }
  }


  /// <summary>
  /// 指定名のAudioClipを取得する
  /// </summary>
  /// <returns>The clip.</returns>
  /// <param name="name">Name.</param>
  public AudioClip GetClip(string name)
  {
    // Callers such as SoundPlayer treat a null result as a missing clip.
    return clips_.GetInstanceValue (name);
  }
}
