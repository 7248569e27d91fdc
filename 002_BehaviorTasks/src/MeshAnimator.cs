/*
 * Loops through the meshes array on the attached MeshFilter, showing each mesh for timePerFrame
 * seconds and wrapping back to the first.
 */
using UnityEngine;

[RequireComponent (typeof(MeshFilter))]
public sealed class MeshAnimator : UnityEngine.MonoBehaviour
{
  public Mesh[] meshes;
  public float timePerFrame = 0.15f;
  public bool playOnAwake = true;

  MeshFilter meshFilter_ = null;
  bool isPlaying_ = false;
  float elapsed_ = 0;

  void Awake()
  {
    // Fetched before Play so that the first UpdateFrame has a filter to write to.
    meshFilter_ = GetComponent<MeshFilter> ();
    if (playOnAwake) {
      Play ();
    }
  }

  public void Play()
  {
    isPlaying_ = true;
    elapsed_ = 0;
    UpdateFrame (0);
  }

  void Update()
  {
    if(!isPlaying_ || meshFilter_ == null) return;
    if(meshes == null || meshes.Length <= 0) return;

    UpdateFrame (UnityEngine.Time.deltaTime);
  }

  void UpdateFrame (float dt)
  {
    if(timePerFrame <= 0 || meshes == null || meshes.Length <= 0) return;

    var frameCount = meshes.Length;

    elapsed_ += dt;
    elapsed_ %= 100000f; // Mathf.Floorが誤動作してしまうので定期的に剰余で丸める
    // E.g. 4 meshes at 0.15 s with 0.7 s elapsed: 0.7/0.15 is about 4.67, modulo 4 is 0.67, so
    // frame 0 shows.
    var index = Mathf.FloorToInt (elapsed_ / timePerFrame % frameCount);
    meshFilter_.sharedMesh = meshes [index];
  }



}
