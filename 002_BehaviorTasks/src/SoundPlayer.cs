/*
 * Plays one-off sounds on pooled objects. Play2D and Play3D take a player from the pool, set how
 * spatial the sound is, and start a coroutine that returns the object to the pool once playback
 * ends. Each pooled object owns one AudioSource added in Awake and looks clips up by name through
 * a SoundResourceManager resolved at that point.
 */
using UnityEngine;
using System.Collections;

public sealed class SoundPlayer : UnityEngine.MonoBehaviour
{
  public static void Play2D (string name, float volume = 1)
  {
    var player = _Spawn (Vector3.zero);
    // A pooled player may have played at a position before.
    player.audioSource_.spatialBlend = 0f;
    player.Play (name, volume);
  }

  public static void Play3D(Vector3 position, string name, float volume = 1)
  {
    var player = _Spawn (position);
    // Fully 3D, so the sound is heard from its position.
    player.audioSource_.spatialBlend = 1f;
    player.Play (name, volume);
  }

  /// <summary>
  /// プールから立ち上げ、再生終了時に自動でDespawnを読んでくれるコントローラを返す
  /// </summary>
  /// <returns>The spawn.</returns>
  static SoundPlayer _Spawn (Vector3 position)
  {
    var go = ObjectPool.Pool.Spawn ("SoundPlayer", position, Quaternion.identity);
    var sp = go.GetComponent<SoundPlayer> ();
    Co.Run (_WaitAndDespawn (go, sp));
    return sp;
  }

  static IEnumerator _WaitAndDespawn(GameObject go, SoundPlayer player)
  {
    // The one-frame wait lets the caller start playback before IsPlaying is first checked; without
    // it the player could be despawned immediately.
    yield return null;
    while(player.IsPlaying) yield return null;
    ObjectPool.Pool.Despawn (go);
  }

  public bool IsPlaying{ get { return audioSource_.isPlaying; } }

  SoundResourceManager soundResourceManager_ = null;
  AudioSource audioSource_ = null;

  void Awake()
  {
    soundResourceManager_ = Backpack.Locator.Resolve<SoundResourceManager> ();
    audioSource_ = gameObject.AddComponent<AudioSource> ();
    audioSource_.playOnAwake = false;
  }

  /// <summary>
  /// 指定サウンドを再生する
  /// </summary>
  /// <param name="name">指定サウンドの名前</param>
  /// <param name="volume">ボリューム(0~1)</param>
  public void Play (string name, float volume = 1)
  {
    var clip = soundResourceManager_.GetClip (name);
    // An unknown name leaves the source idle, so the despawn coroutine returns the object on its
    // next check.
    if(clip == null) return;

    audioSource_.clip = clip;
    audioSource_.volume = volume;
    audioSource_.Play ();
  }
  public void Stop()
  {
    audioSource_.Stop ();
  }
  public void PlayOneShot(string name, float volumeScale = 1) {
    var clip = soundResourceManager_.GetClip (name);
    if(clip == null) return;

    // PlayOneShot layers the clip over anything already playing instead of replacing the source's
    // clip.
    audioSource_.PlayOneShot (clip, volumeScale);
  }
}
