/*
 * Positions the camera every LateUpdate by following a target: it sets the camera a fixed distance
 * back from the target along the view camera's forward axis, then adds a planar offset. SmoothDamp
 * eases both values toward their goals. A shake offset, driven by an ActionEngine tween, is added
 * after smoothing, so the shake is not damped. The last applied focus position and offset become
 * the start point for the next frame's smoothing. UpdateCameraPositionNow snaps straight to the
 * goal with no easing.
 */
using UnityEngine;
using ActionEngine;

public sealed class ActionCamera : UnityEngine.MonoBehaviour
{
  // ================================================================
  // Inspector
  // ================================================================
  [SerializeField]
  Camera viewCamera;
  public Transform focusTarget; //!< カメラが追従するオブジェクト
  /// <summary>
  /// Captured in Awake and used as the focus position whenever no focusTarget is set.
  /// </summary>
  Vector3 orgPosition_;

  // カメラ制御
  public float distanceFromFocus = 100; //!< 注視点からの距離
  public Vector2 focusDelta = Vector2.zero; //!< カメラの注視点位置からの相対座標
  public float focusDeltaMultiplier = 1.5f; //!< フォーカス相対座標の増倍率
  public float focusInterpolationTime = 0.5f; //!< カメラの注視点位置の補間時間
  public float focusDeltaInterpolationTime = 0.03f; //!< 補完時間

  // シェイク制御
  public Vector2 shakePower = Vector2.one;
  Vector3 shakePosDelta_ = Vector3.zero;
  readonly ActionInstance shakeActionInstance_ = new ActionInstance();
  
  // ポジションの遅延制御系
  Vector3 oldFocusPos_ = Vector3.zero;
  Vector3 oldFocusDelta_ = Vector3.zero;
  /// <summary>
  /// Velocity state carried between SmoothDamp calls; it must persist across frames for the damping
  /// to stay continuous.
  /// </summary>
  Vector3 focusVel_ = Vector3.zero;
  Vector3 focusDeltaVel_ = Vector3.zero;

  // ================================================================
  // プロパティ
  // ================================================================
  public Camera ViewCamera { get { return viewCamera; } }

  // ================================================================
  // Unityイベント
  // ================================================================
  void Awake()
  {
    orgPosition_ = transform.position;
  }

  // ================================================================
  // パブリックメソッド
  // ================================================================
  public void AddShake (ActionCameraShakeLevel shakeLevel = ActionCameraShakeLevel.Normal)
  {
    // Each level scales shakePower and sets the shake count and seconds, e.g. Normal gives half of
    // shakePower, 2 shakes and 0.1 s; a level that matches none of these branches adds no shake.
    if(shakeLevel == ActionCameraShakeLevel.Guard) {
      AddShake (shakePower * 0.2f, 1, 0.05f);
    } else if(shakeLevel == ActionCameraShakeLevel.Weak) {
      AddShake (shakePower * 0.4f, 2, 0.08f);
    } else if(shakeLevel == ActionCameraShakeLevel.Normal) {
      AddShake (shakePower * 0.5f, 2, 0.1f);
    } else if(shakeLevel == ActionCameraShakeLevel.Strong) {
      AddShake (shakePower * 1.0f, 3, 0.1f);
    } else if(shakeLevel == ActionCameraShakeLevel.Strongest) {
      AddShake (shakePower * 1.1f, 4, 0.12f);
    }
  }

  /// <summary>
  /// シェイク
  /// </summary>
  /// <param name="strength">シェイク強度</param>
  /// <param name="vibrato">揺れの数</param>
  /// <param name="duration">シェイクの時間</param>
  public void AddShake(Vector2 strength, float vibrato, float duration)
  {
    // The shared instance is killed and the offset zeroed first, so a new shake replaces a running
    // one instead of starting from its leftover offset.
    shakeActionInstance_.Kill ();
    shakePosDelta_ = Vector3.zero;
    AE.Play (AE.ShakeTween(() => shakePosDelta_, (x) => shakePosDelta_ = x, strength, vibrato, duration), shakeActionInstance_);
  }



  // ================================================================
  // プライベートメソッド
  // ================================================================
  void LateUpdate()
  {
    // LateUpdate runs after all Update calls, so the target's movement this frame is already
    // included.
    _UpdateCameraPosition ();
  }

  // カメラのポジション計算を行う
  void _UpdateCameraPosition ()
  {
    var focusPos = _ComputeFocusPosition ();
    var focusDelta = _ComputeFocusDelta ();

    var interpolatedFocusPos = Vector3.SmoothDamp(oldFocusPos_, focusPos, ref focusVel_, focusInterpolationTime); //!< フォーカス座標の補間
    var interpolatedFocusDelta = Vector3.SmoothDamp(oldFocusDelta_, focusDelta, ref focusDeltaVel_, focusDeltaInterpolationTime); //!< フォーカス相対座標の補間
    
    _ApplyCameraPosition (interpolatedFocusPos, interpolatedFocusDelta);
  }

  public void UpdateCameraPositionNow()
  {
    var focusPos = _ComputeFocusPosition();
    var focusDelta = _ComputeFocusDelta();
    
    _ApplyCameraPosition (focusPos, focusDelta);
  }

  void _ApplyCameraPosition(Vector3 focusPos, Vector3 focusDelta) {
    // 実際の座標に反映
    transform.position = focusPos + focusDelta + shakePosDelta_;

    // 次回補間用に保存
    oldFocusPos_ = focusPos;
    oldFocusDelta_ = focusDelta;
  }

  // カメラの注視点のデフォルトポジションを計算する
  private Vector3 _ComputeFocusPosition() {
    var focusPos = orgPosition_;
    if (focusTarget != null) {
      var forward = viewCamera.transform.forward;
      // Backs away from the target against the camera's facing, e.g. forward (0,0,1), distance 100
      // and target (5,0,0) give (5,0,-100); viewCamera must be assigned once a target is set.
      focusPos = focusTarget.position + ((-forward) * distanceFromFocus);
    }
    return focusPos;
  }

  // カメラの注視点の相対ポジションを計算する
  private Vector3 _ComputeFocusDelta() {
    // The 2D offset maps onto the XZ plane and is then scaled, e.g. (2,3) times 1.5 gives
    // (3,0,4.5).
    return (new Vector3 (focusDelta.x, 0, focusDelta.y)) * focusDeltaMultiplier;
  }
}
