using System;
using UnityEngine;

/// <summary>
/// An item asset; its name is the item's id. What obtaining it does is the item action whose class
/// actionName names (e.g. "HeartItemAction"), made on first use.
/// </summary>
public class ItemResource : ScriptableObject {

	public Vector3   itemScale = Vector3.one;
	public Mesh      itemModel;
	public Material  itemMaterial;
	public ItemClass itemClass = ItemClass.CONSUMABLE;
	public string    actionName;

	private IItemAction action_ = null;

	public virtual string GetPrefix() {
		return "item";
	}

	public bool CheckIfObtainable(ItemContext context) {
		return GetAction().IsObtainable(context);
	}

	public void Obtain(ItemContext context) {
		GetAction().Obtain(context);
	}

	private IItemAction GetAction() {
		if (action_ == null)
			action_ = (IItemAction)Activator.CreateInstance(Type.GetType(actionName));
		return action_;
	}
}
