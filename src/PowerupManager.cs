public class PowerupManager : Singleton<PowerupManager>
{
	public enum Consumable
	{
		HealthPack,
		FireArrow,
		BoostSuperAttack,
	};

	public class ConsumableData
	{
		public int m_Qty;
	}

	public int m_BowPrice;
	public int m_UrumiPrice;
	public int m_HealtPackPrice;
	public int m_FireArrowPrice;
	public int m_BoostSuperAttackPrice;

	public bool IsBowActive
	{
		get { return false; }
	}

	public bool IsUrumiActive
	{
		get { return false; }
	}

	public ConsumableData GetConsumableData(Consumable i_Consumable)
	{
		return new ConsumableData();
	}

	public ProjectileSpawner.ProjectileType GetProjectileType()
	{
		return ProjectileSpawner.ProjectileType.Arrow;
	}

	public float GetPlayerHealthBoost()
	{
		return 0f;
	}
}
