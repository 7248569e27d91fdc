/// <summary>
/// Activates the hero's powerup whose id is the resource's name, with the default always-obtainable
/// check.
/// </summary>
public sealed class PowerupItemAction : ItemActionBase {
    public override void Obtain(ItemContext context) {
        var hero = context.hero;

        var powerup = hero.GetHeroComponent<HeroPowerup>();
        var id = context.resource.name;
        powerup.Activate(id);
    }
}
