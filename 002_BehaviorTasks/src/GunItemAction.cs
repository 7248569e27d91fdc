/// <summary>
/// Equips the gun named by the resource: Acquire returns a slot index and Equip switches to it at
/// once.
/// </summary>
public sealed class GunItemAction : ItemActionBase {
    public override void Obtain(ItemContext context) {
        var id = context.resource.name;

        var shooter = context.hero.GetHeroComponent<HeroShooter>();
        var slotIndex = shooter.Acquire(id);
        shooter.Equip(slotIndex);
    }
}
