/*
 * Holds the super-attack meter, kept between 0 and 100. The meter operations return early unless
 * PowerupManager reports Urumi active. IncrementSuperAttackMeter adds a per-event boost scaled by
 * the fill speed that Init derives from the BoostSuperAttack consumable. UseSuperAttack destroys
 * visible enemy arrows, hits visible live enemies with a Super attack, then empties the meter
 * unless it is pinned full. Both methods refresh the HUD.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuperAttackManager : Singleton<SuperAttackManager> 
{
	public enum SuperAttackBoostType
	{
		InfantryKilled = 0,
		SoldatKilled,
		SergeantKilled,
		TowerArcherKilled,
		ComboKill,
		Fill
	}

    /// <summary>
    /// Indexed by SuperAttackBoostType's integer value, so the entries must follow the enum's
    /// order.
    /// </summary>
    [FollowEnum(typeof(SuperAttackBoostType), 0)]
	[SerializeField]
	int[] m_SuperAttackBoost;

    [SerializeField]
    float m_SuperAttackStaminaBoost = 1.5f;

	float m_FillSpeed = 1f;

	bool m_SuperAttackMeterAlwaysFilled = false;
	float m_SuperAttackMeterAmount = 0;

    public void SetSuperAttackMeterAlwaysFilled(bool set)
    {
		if(!Singleton<PowerupManager>.Instance.IsUrumiActive) return;

		m_SuperAttackMeterAlwaysFilled = set;

		if(m_SuperAttackMeterAlwaysFilled)
		{
			m_SuperAttackMeterAmount = 100;
		}
    }

	HUDWindow m_HudWindow;

	void Start()
	{
		m_HudWindow = Singleton<DaltaZo.WindowsManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
	}

	public float SuperAttackMeterPercent
	{
		get
		{
			if(m_SuperAttackMeterAmount == 0f)
				return 0f;

			return m_SuperAttackMeterAmount / 100f;
		}
	}

	public bool IsSuperAttackMeterFull()
	{
		if(!Singleton<PowerupManager>.Instance.IsUrumiActive) return false;

		return (m_SuperAttackMeterAmount == 100 || m_SuperAttackMeterAlwaysFilled);
	}

	public void Init()
	{
        // Manage Consumables
		m_FillSpeed = Mathf.Max(1, (Singleton<PowerupManager>.Instance.GetConsumableData(PowerupManager.Consumable.BoostSuperAttack).m_Qty > 0 ? 1 : 0) * m_SuperAttackStaminaBoost);
	}

	public void IncrementSuperAttackMeter(SuperAttackBoostType type)
	{
		if(!Singleton<PowerupManager>.Instance.IsUrumiActive) return;

		// Example: a boost of 20 at fill speed 1.5 adds 30; the clamp keeps the total within 0 to
		// 100.
		m_SuperAttackMeterAmount += m_SuperAttackBoost[(int)type] * m_FillSpeed;

		m_SuperAttackMeterAmount = Mathf.Clamp(m_SuperAttackMeterAmount, 0, 100);

		if(m_HudWindow == null)
		{
			m_HudWindow = Singleton<DaltaZo.WindowsManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
		}

		m_HudWindow.UpdateSuperAttackMeter(SuperAttackMeterPercent);
	}

	public void UseSuperAttack()
	{
		if(!Singleton<PowerupManager>.Instance.IsUrumiActive) return;

		// Arrows are cleared first, then enemies; KillAllVisibleEnemies loops over a copy of
		// EnemyManager's list, so changes to that list during the hits don't disturb the loop.
		Singleton<ProjectileManager>.Instance.DestroyAllVisibleArrows();
		KillAllVisibleEnemies();

		if(!m_SuperAttackMeterAlwaysFilled)
        {
			m_SuperAttackMeterAmount = 0;
        }

		m_HudWindow.UpdateSuperAttackMeter(SuperAttackMeterPercent);
	}
	
	private void KillAllVisibleEnemies()
	{
		List<BaseEnemy> enemies = new List<BaseEnemy>(Singleton<EnemyManager>.Instance.EnemiesList);
		
		int i;
		for (i = 0; i < enemies.Count; ++i)
		{
			if (enemies[i] != null && enemies[i].IsDead == false && enemies[i].IsVisible())
			{
				enemies[i].Hit(HeroAttackZone.AttackType.Super, 1, Vector3.zero);
			}
		}
	}
}
