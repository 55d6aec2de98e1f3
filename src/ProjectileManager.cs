/*
 * Keeps the list of flying projectiles: ProjectileSpawner adds to it and
 * BaseProjectile.DestroyProjectile removes from it. It also offers two bulk clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProjectileManager : Singleton<ProjectileManager>
{
    List<BaseProjectile> m_Projectiles = new List<BaseProjectile>();
    public List<BaseProjectile> ProjectilesList
    {
        get
        {
            return m_Projectiles;
        }
    }

    public void AddProjectile(BaseProjectile projectile)
    {
        m_Projectiles.Add(projectile);
    }

    public void RemoveProjectile(BaseProjectile projectile)
    {
        m_Projectiles.Remove(projectile);
    }

    public void RemoveAllVisibleArrows()
    {
		// Finds every active BaseProjectile in the scene, registered or not, and pools each one
		// directly without setting its destroyed flag.
		BaseProjectile[] projectiles = GameObject.FindObjectsOfType<BaseProjectile>();
		for (int i = 0; i < projectiles.Length; ++i)
        {
            // Remove arrows from pool
            RemoveProjectile(projectiles[i]);
            Singleton<PoolManager>.Instance.PoolObject(projectiles[i].gameObject);
        }
    }

    public void DestroyAllVisibleArrows()
    {
        // Loops over a copy because each Hit ends in DestroyProjectile, which removes that arrow
        // from m_Projectiles during the loop.
        List<BaseProjectile> arrows = new List<BaseProjectile>(Singleton<ProjectileManager>.Instance.ProjectilesList);

        for (int i = 0; i < arrows.Count; ++i)
        {
			// Only enemy-owned arrows on screen are destroyed, and each one scores through Hit.
			if (arrows[i] != null && arrows[i].IsEnemyArrow() && arrows[i].IsVisible())
            {
				Singleton<RenneVan.AudioManager>.Instance.Play(RenneVan.AudioID_Global.ba_arrow_deflect);					
				arrows[i].Hit(HeroAttackZone.AttackType.Super);
            }
        }
    }
}
