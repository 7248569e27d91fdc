/*
 * Plays background music through a single AudioSource that it adds to its own GameObject,
 * resolving clips by name through a SoundResourceManager. Initialize must run before Play or Stop,
 * because both fields stay null until then. Initialize also publishes this instance as Current, so
 * the last instance initialized wins.
 */
using UnityEngine;


public sealed class BGMPlayer : UnityEngine.MonoBehaviour
{
  public static BGMPlayer Current { get; private set; }

  // ================================================================
  // Inspector
  // ================================================================
  public float baseVolume = 1;

  // ================================================================
  // メンバ変数
  // ================================================================
  SoundResourceManager soundResourceManager_ = null;
  AudioSource audioSource_ = null;

  // ================================================================
  // パブリックメソッド
  // ================================================================
  /// <summary>
  /// 初期化関数
  /// </summary>
  /// <param name="soundResourceManager">Sound resource manager.</param>
  public void Initialize(SoundResourceManager soundResourceManager)
  {
    soundResourceManager_ = soundResourceManager;
    audioSource_ = gameObject.AddComponent<AudioSource> ();
    audioSource_.playOnAwake = false;
    Current = this;
  }

  /// <summary>
  /// 指定サウンドを再生する
  /// </summary>
  /// <param name="name">指定サウンドの名前</param>
  /// <param name="volume">ボリューム(0~1)</param>
  /// <param name="loop">ループするか</param>
  public void Play (string name, float volume = 1, bool loop = true)
  {
    var clip = soundResourceManager_.GetClip (name);
    // Assigning the clip replaces whatever track was playing on the one source.
    audioSource_.clip = clip;
    audioSource_.loop = loop;
    // Volume is scaled by baseVolume, e.g. 0.5 with a baseVolume of 0.8 plays at 0.4.
    audioSource_.volume = volume * baseVolume;
    audioSource_.Play ();
  }

  public void Stop()
  {
    audioSource_.Stop ();
  }
}
