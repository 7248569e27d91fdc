/// <summary>
/// Who obtains which item; an item object fills it once and hands it to every action check.
/// </summary>
public sealed class ItemContext {
	public Hero         hero;
	public ItemResource resource;
}
