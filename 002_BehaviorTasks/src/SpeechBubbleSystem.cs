/*
 * Spawns speech bubbles from the object pool under this object and links each one back here, so it
 * can return itself to the pool through Kill.
 */
using UnityEngine;

public sealed class SpeechBubbleSystem : MonoBehaviour
{
  public SpeechBubble Create(Transform pivot, Vector3 offset, string bubbleType = null)
  {
    if (bubbleType == null || bubbleType.Length <= 0) {
      bubbleType = "SpeechBubble";
    }

    GameObject ins = ObjectPool.Pool.Spawn(bubbleType, false);
    Transform tr = ins.transform;
    tr.SetParent(this.transform, Vector3.zero, Vector3.one, Quaternion.identity);

    SpeechBubble bubble = ins.GetComponent<SpeechBubble>();
    bubble.SetParent(this);
    bubble.SetPivotAndOffset(pivot, offset);

    // Returned inactive so the bubble's Speak activates it and plays its scale-in.
    ins.SetActive(false);

    return bubble;
  }
  public void Kill(SpeechBubble bubble)
  {
    ObjectPool.Pool.Despawn(bubble.gameObject);
  }
}
