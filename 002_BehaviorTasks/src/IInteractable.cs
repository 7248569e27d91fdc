/// <summary>
/// Used by the hero on the interact input (HeroPicker); the nearest one is highlighted.
/// </summary>
public interface IInteractable {
	bool IsInteractable();
	void SetHighlighted(bool isHighlighted);
	bool Interact();
}
