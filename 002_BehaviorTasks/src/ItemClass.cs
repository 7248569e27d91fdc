/// <summary>
/// An item's grade: S to D for guns and powerups (chests and prices go by it); consumables, picked up
/// on touch, have a class of their own.
/// </summary>
public enum ItemClass {
	S,
	A,
	B,
	C,
	D,
	CONSUMABLE,
}
