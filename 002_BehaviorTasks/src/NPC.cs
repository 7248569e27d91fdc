using UnityEngine;

/// <summary>
/// A character that talks through a speech bubble of its own, which follows it at offset.
/// </summary>
public sealed class NPC : MonoBehaviour {

	public Vector3 offset = new Vector3(0f, 3f, 0f);
	public string  bubbleType = null;

	private SpeechBubble speechBubble_ = null;

	private void Awake() {
		var speechBubbleSystem = Backpack.Locator.Resolve<SpeechBubbleSystem>();
		speechBubble_ = speechBubbleSystem.Create(transform, offset, bubbleType);
	}

	public void Speak(string text) {
		speechBubble_.Speak(text);
	}

	public void Hide(float delay_sec) {
		speechBubble_.Hide(delay_sec);
	}
}
