/// <summary>
/// The plain arrow: the pool "Arrow" of ProjectileSpawner holds these. It wears down by its
/// Durability (BaseProjectile); a hero arrow breaks an enemy Arrow it touches.
/// </summary>
public class Arrow : BaseProjectile
{
}
