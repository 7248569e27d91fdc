using UnityEngine;

/// <summary>
/// Heals one point, and only while health is below maximum.
/// </summary>
public sealed class HeartItemAction : ItemActionBase {

	// HPCoin은 체력이 full일 때는 획득할 수 없음.
	public override bool IsObtainable(ItemContext context) {
		return context.hero.Health < context.hero.MaxHealth;
	}

	public override void Obtain(ItemContext context) {
		context.hero.IncreaseHealth(1f);
	}
}
