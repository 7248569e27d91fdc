/*
 * Obtaining the item adds one BeatCoin to the hero's HeroBag, with no extra obtain condition.
 */
using UnityEngine;
using Backpack;

public sealed class BeatCoinItemAction : ItemActionBase {

	public override void Obtain(ItemContext context) {
		var bag = context.hero.GetHeroComponent<HeroBag>();
		bag.IncreaseBeatCoin(1);
	}
}
