using TMPro;
using UnityEngine;

/// <summary>
/// 월드 공간에 있는 오브젝트에 대해 UI SpeechBox 의 위치는 어떻게 해야하는가?
/// 이렇게 하면 될것 같음.
/// ==> http://answers.unity3d.com/questions/921670/world-space-ui-text-pointing-to-3d-object-with-im.html
/// ==> http://answers.unity3d.com/questions/799616/unity-46-beta-19-how-to-convert-world-space-positi.html
/// ==> http://answers.unity3d.com/questions/1013011/convert-vector3-position-to-canvas-position.html
/// </summary>
public class SpeechBubble : MonoBehaviour
{
  [SerializeField] TextMeshProUGUI speechText;

  public Vector3 offset = Vector3.zero;

  SpeechBubbleSystem parent_ = null;
  Camera targetCamera_ = null;
  RectTransform canvasRectTr_ = null;
  Transform pivot_ = null;
  Coroutine hideCoroutine_ = null;
  readonly ActionEngine.ActionInstance actionInstance_ = new ActionEngine.ActionInstance();

  void OnEnable()
  {
    // A pooled bubble can come back while a hide is still waiting, so it is stopped before it
    // turns the bubble off.
    Co.Stop(hideCoroutine_);
    targetCamera_ = Camera.main;
    Canvas parentCanvas = GetComponentInParent<Canvas>();
    if (parentCanvas != null) {
      this.canvasRectTr_ = parentCanvas.GetComponent<RectTransform>();
    } else {
      this.canvasRectTr_ = null;
    }
  }

  public void SetParent(SpeechBubbleSystem parent)
  {
    this.parent_ = parent;
  }
  public void SetPivotAndOffset(Transform pivot, Vector3 offset)
  {
    this.pivot_ = pivot;
    this.offset = offset;
  }
  public void Speak(string text)
  {
    // The pop-in plays only when the bubble was hidden; speaking while it shows just swaps the
    // text.
    if (!gameObject.activeSelf) {
      gameObject.SetActive(true);

      actionInstance_.Kill();
      transform.localScale = Vector3.one * 0.1f;
      ActionEngine.AE.Play(transform.AEScale(1.0f, 0.5f).SetEasing(ActionEngine.Easings.BackOut), actionInstance_);
    }

    // New text cancels any hide in progress, so the bubble stays up.
    Co.Stop(hideCoroutine_);
    speechText.text = text;
  }
  public void Hide(float delay_sec = 0.0f)
  {
    Co.Stop(hideCoroutine_);
    hideCoroutine_ = Co.Delay(() => {
      gameObject.SetActive(false);
    }, delay_sec);
  }
  public void Kill()
  {
    if (parent_ != null) {
      parent_.Kill(this);
    }
  }

  void LateUpdate()
  {
    UpdateCanvasSpacePosition();
  }

  /// <summary>
  /// A world point is mapped to a viewport point, then scaled by the canvas rect around its centre.
  /// Example: viewport x 0.75 on an 800-wide canvas gives +200.
  /// </summary>
  void UpdateCanvasSpacePosition()
  {
    if (canvasRectTr_ == null)
      return;

    // canvas 상의 pos 를 구하면 해당 위치 밑에 말풍선이 생긴다.
    Vector3 pos = offset;

    // pivot 이 존재하는 경우 pivot 의 position 에 따라 이동.
    if (pivot_ != null) {
      pos = pos + pivot_.position;
    }

    // world position을 상대적인 viewport space로 변환
    Vector3 viewportPosition = targetCamera_.WorldToViewportPoint(pos);
    // z 좌표는 필요없음. x, y 는 0 ~ 1 이므로 -0.5 ~ 0.5 로 변환한다. 카메라가 타겟을 바라보고 있는 지점은 (0.5, 0.5) 에 위치한다.
    viewportPosition.z = 0.0f;
    // Clamping to ±1 lets a bubble sit up to one full canvas size off screen, not at the edge.
    viewportPosition.x = Mathf.Clamp(viewportPosition.x - 0.5f, -1.0f, 1.0f);
    viewportPosition.y = Mathf.Clamp(viewportPosition.y - 0.5f, -1.0f, 1.0f);
    // 캔버스의 중앙으로부터 viewport space 만큼 이동.
    Rect canvasRect = canvasRectTr_.rect;
    viewportPosition.x *= canvasRect.width;
    viewportPosition.y *= canvasRect.height;

    // width, height 단위 offset 값을 world position 값으로 변환
    Vector3 worldPosition = canvasRectTr_.localToWorldMatrix.MultiplyPoint3x4(viewportPosition);

    transform.position = worldPosition;
  }
}
