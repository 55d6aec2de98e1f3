/*
 * Launches arrows from the object pool. SpawnArrow takes an instance keyed by the ProjectileType
 * name, positions it and rotates it along the direction, sets owner, durability and the air-shot
 * flag, and gives its Rigidbody2D a velocity. It then registers the arrow with ProjectileManager.
 * GetArrowType maps the same enum to an FxManager type and falls back to fxArrow.
 */
using UnityEngine;

public class ProjectileSpawner : MonoBehaviour
{
    public enum ProjectileOwner
    {
        hero,
        enemy
    }

    public enum ProjectileType
    {
        Arrow,
        FireArrow
    }

	public static FxManager.FxType GetArrowType( ProjectileType type )
	{
		switch( type )
		{
		case ProjectileType.Arrow:
			return FxManager.FxType.fxArrow;

		case ProjectileType.FireArrow:
			return FxManager.FxType.fxArrowFlames;
		}

		return FxManager.FxType.fxArrow;
	}

    public static void SpawnArrow(ProjectileType type, int i_OwnerLayer, Vector3 position, Vector3 direction, float speed, bool shotInAir, int i_Durability = 1) 
    {
        // The pool is queried by the enum's name, such as "FireArrow"; when it returns null,
        // nothing is spawned.
        GameObject obj = Singleton<PoolManager>.Instance.GetObjectForType(type.ToString (), false); 
        if (obj != null)
        {
			if (type == ProjectileType.FireArrow)
			{
				Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.ba_arrow_fire);
			}

            // Set arrow position
            Transform t = obj.transform;
            t.position = position;

            // Set arrow rotation
            if (direction.y >= 0) // up
            {
                // Vector3.Angle is unsigned (0 to 180), so the sign of y picks the formula:
                // direction (0,1) gives 90+90=180 degrees, (0,-1) gives 90-90=0, and (1,0) gives
                // 90 either way.
                t.eulerAngles = new Vector3(0, 0, 90f + Vector3.Angle(Vector3.right, direction));
            }
            else // down
            {
                t.eulerAngles = new Vector3(0, 0, 90f - Vector3.Angle(Vector3.right, direction));
            }

            // Get projectile component
            BaseProjectile projectile = obj.GetComponent<BaseProjectile>();
            projectile.OwnerLayer = i_OwnerLayer;
            projectile.Durability = i_Durability;
			projectile.m_ShotInAir = shotInAir;

            // Set arrow velocity
            Rigidbody2D rigidbody = obj.GetComponent<Rigidbody2D>();
            // Normalizing makes speed the exact launch speed whatever the length of direction; a
            // zero direction gives zero velocity.
            rigidbody.velocity = direction.normalized * speed;

            // Add projecticle to projectile manager
            Singleton<ProjectileManager>.Instance.AddProjectile(projectile);
        }
        else
        {
            // Objet is null
        }
    }
}
