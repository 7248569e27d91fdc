/// <summary>
/// An object in the world that shows one item, chosen by name.
/// </summary>
public interface IItemObject {
	void Refresh(string itemName);
}
