/// <summary>
/// Item behaviour that ItemResource creates from the type named by actionName.
/// </summary>
public interface IItemAction {
	bool IsObtainable(ItemContext context);
	void Obtain(ItemContext context);
}
