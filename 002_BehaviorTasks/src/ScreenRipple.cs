/*
 * Draws a screen-space ripple through a post-process material on this camera. PlayRipple turns the
 * world point into a viewport origin, restarts the radius at 0.2 and tweens it to 1 over 0.8/speed
 * seconds (0.4 s at speed 2). The component stays enabled only while the tween runs, so
 * OnRenderImage blits only then.
 */
using UnityEngine;
using Backpack;
using ActionEngine;


public sealed class ScreenRipple : MonoBehaviour {
  [SerializeField]
  private Shader blendShader;

  private Material blendMaterial_;
  private int sid_Radius, sid_Origin;
  private Camera camera_ = null;
  private readonly ActionInstance rippleActionInstance_ = new ActionInstance();

  ///--------------------------------------------------------
  void Awake() {
    camera_ = GetComponent<Camera>();
    sid_Radius = Shader.PropertyToID("_Radius");
    sid_Origin = Shader.PropertyToID("_Origin");
    blendMaterial_ = new Material(blendShader);
    blendMaterial_.hideFlags = HideFlags.DontSave;

    // The component starts disabled, so no blit runs until a ripple plays.
    enabled = false;
  }

  ///--------------------------------------------------------
  private void OnDestroy() {
    if (blendMaterial_ != null) {
      DestroyImmediate(blendMaterial_);
      blendMaterial_ = null;
    }
  }

  ///--------------------------------------------------------
  public void PlayRipple(Vector3 originPosition, float speed = 1f) {
    var vp = camera_.WorldToViewportPoint(originPosition);
    blendMaterial_.SetVector(sid_Origin, vp);
    blendMaterial_.SetFloat(sid_Radius, 0.2f);
    // Killing the running instance lets a new ripple replace one in progress.
    rippleActionInstance_.Kill();
    enabled = true;
    AE.Play(
        AE.Sequence(
            AE.Tween(() => blendMaterial_.GetFloat(sid_Radius), (x) => blendMaterial_.SetFloat(sid_Radius, x), 1f, 0.8f/speed),
            AE.Script(() => enabled = false)
        ), rippleActionInstance_);
  }

  ///--------------------------------------------------------
  void OnRenderImage(RenderTexture src, RenderTexture dst) {
    Graphics.Blit(src, dst, blendMaterial_);
  }
}
