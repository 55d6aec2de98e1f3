public class Arrow : BaseProjectile
{
}
