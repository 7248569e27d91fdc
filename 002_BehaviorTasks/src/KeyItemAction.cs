/*
 * Obtaining the item adds one key to HeroBag, which is what Chest spends.
 */
using UnityEngine;
using Backpack;

public sealed class KeyItemAction : ItemActionBase {

	public override void Obtain(ItemContext context) {
		var bag = context.hero.GetHeroComponent<HeroBag>();
		bag.IncreaseKey(1);
	}
}
