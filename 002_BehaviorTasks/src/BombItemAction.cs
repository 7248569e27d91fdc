/*
 * Obtaining the item adds one bomb to the hero's HeroBag, and it can always be obtained.
 */
using UnityEngine;
using Backpack;

public sealed class BombItemAction : ItemActionBase {

	public override void Obtain(ItemContext context) {
		var bag = context.hero.GetHeroComponent<HeroBag>();
		bag.IncreaseBomb(1);
	}
}
