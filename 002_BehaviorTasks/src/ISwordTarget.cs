/// <summary>
/// Something the hero's sword can strike; found from the struck collider with GetComponentInParent.
/// </summary>
public interface ISwordTarget
{
    void OnAttackedBySword(HeroSword sword);
}
