/*
 * Base for item actions: obtaining is allowed by default, and each subclass supplies Obtain, with
 * HeartItemAction also overriding IsObtainable.
 */
using UnityEngine;

public abstract class ItemActionBase : IItemAction {
	public virtual bool IsObtainable(ItemContext context) {
		return true;
	}

	abstract public void Obtain(ItemContext context);
}
