using System.IO;
using DravatroSerialization;

/// <summary>
/// The shop's items: the bow and the urumi are permanent once bought; the consumables are counted,
/// and a run uses up one of each held when it starts (the first question asked in a new gameplay).
/// </summary>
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

	public int m_BowPrice = 500;
	public int m_UrumiPrice = 1000;
	public int m_HealtPackPrice = 100;
	public int m_FireArrowPrice = 150;
	public int m_BoostSuperAttackPrice = 200;
	/// <summary>
	/// Health added to the hero's maximum during a run that uses a health pack.
	/// </summary>
	public float m_HealthPackBoost = 50f;

	private const int CONSUMABLE_COUNT = 3;
	private bool m_BowActive;
	private bool m_UrumiActive;
	private ConsumableData[] m_Held = NewData();
	private ConsumableData[] m_Run = NewData();
	private GameplayManager m_RunGameplay;

	public bool IsBowActive
	{
		get { return m_BowActive; }
	}

	public bool IsUrumiActive
	{
		get { return m_UrumiActive; }
	}

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
		if (ReferenceEquals(Instance, this))
		{
			Singleton<SaveGameManager>.Instance.Register(GetType().ToString(), LoadGame, SaveGame, ResetData);
		}
	}

	/// <summary>
	/// During a run: what the run took (m_Qty 1 or 0). Outside: how many are held.
	/// </summary>
	public ConsumableData GetConsumableData(Consumable i_Consumable)
	{
		return (InRun() ? m_Run : m_Held)[(int)i_Consumable];
	}

	public ProjectileSpawner.ProjectileType GetProjectileType()
	{
		return GetConsumableData(Consumable.FireArrow).m_Qty > 0 ? ProjectileSpawner.ProjectileType.FireArrow : ProjectileSpawner.ProjectileType.Arrow;
	}

	public float GetPlayerHealthBoost()
	{
		return GetConsumableData(Consumable.HealthPack).m_Qty > 0 ? m_HealthPackBoost : 0f;
	}

	private int GetPrice(ShopManager.ShopItemType i_Item)
	{
		switch (i_Item)
		{
			case ShopManager.ShopItemType.Bow: return m_BowPrice;
			case ShopManager.ShopItemType.Urumi: return m_UrumiPrice;
			case ShopManager.ShopItemType.HealthPack: return m_HealtPackPrice;
			case ShopManager.ShopItemType.FireArrow: return m_FireArrowPrice;
			default: return m_BoostSuperAttackPrice;
		}
	}

	public static bool IsPermanent(ShopManager.ShopItemType i_Item)
	{
		return i_Item == ShopManager.ShopItemType.Bow || i_Item == ShopManager.ShopItemType.Urumi;
	}

	/// <summary>
	/// Fire arrows need the bow and the super attack boost needs the urumi.
	/// </summary>
	public bool IsLocked(ShopManager.ShopItemType i_Item)
	{
		return (i_Item == ShopManager.ShopItemType.FireArrow && !m_BowActive)
			|| (i_Item == ShopManager.ShopItemType.BoostSuperAttack && !m_UrumiActive);
	}

	public bool IsBought(ShopManager.ShopItemType i_Item)
	{
		return (i_Item == ShopManager.ShopItemType.Bow && m_BowActive) || (i_Item == ShopManager.ShopItemType.Urumi && m_UrumiActive);
	}

	/// <summary>
	/// Spends the gold and gives the item. Refused (false) when locked, already bought, or the gold
	/// is short of the price.
	/// </summary>
	public bool Buy(ShopManager.ShopItemType i_Item)
	{
		int price = GetPrice(i_Item);
		if (IsLocked(i_Item) || IsBought(i_Item) || Singleton<ProgressionManager>.Instance.GoldCoin < price)
		{
			return false;
		}
		switch (i_Item)
		{
			case ShopManager.ShopItemType.Bow: m_BowActive = true; break;
			case ShopManager.ShopItemType.Urumi: m_UrumiActive = true; break;
			case ShopManager.ShopItemType.HealthPack: m_Held[(int)Consumable.HealthPack].m_Qty++; break;
			case ShopManager.ShopItemType.FireArrow: m_Held[(int)Consumable.FireArrow].m_Qty++; break;
			default: m_Held[(int)Consumable.BoostSuperAttack].m_Qty++; break;
		}
		// Setting the gold saves every block, this one included.
		Singleton<ProgressionManager>.Instance.GoldCoin -= price;
		return true;
	}

	/// <summary>
	/// True during a gameplay. The first call in a new gameplay starts its run: one of each held
	/// consumable is taken for it, and saved.
	/// </summary>
	private bool InRun()
	{
		GameplayManager gameplay = GameplayManager.Instance;
		if (gameplay == null)
		{
			return false;
		}
		if (!ReferenceEquals(gameplay, m_RunGameplay))
		{
			m_RunGameplay = gameplay;
			for (int i = 0; i < CONSUMABLE_COUNT; i++)
			{
				m_Run[i].m_Qty = m_Held[i].m_Qty > 0 ? 1 : 0;
				m_Held[i].m_Qty -= m_Run[i].m_Qty;
			}
			Singleton<SaveGameManager>.Instance.Save();
		}
		return true;
	}

	private static ConsumableData[] NewData()
	{
		ConsumableData[] data = new ConsumableData[CONSUMABLE_COUNT];
		for (int i = 0; i < CONSUMABLE_COUNT; i++)
		{
			data[i] = new ConsumableData();
		}
		return data;
	}

	private void ResetData()
	{
		m_BowActive = m_UrumiActive = false;
		m_Held = NewData();
	}

	private void LoadGame(BinaryReader i_Input)
	{
		DravatroSerializer<bool>.Read(i_Input, ref m_BowActive);
		DravatroSerializer<bool>.Read(i_Input, ref m_UrumiActive);
		for (int i = 0; i < CONSUMABLE_COUNT; i++)
		{
			DravatroSerializer<int>.Read(i_Input, ref m_Held[i].m_Qty);
		}
	}

	private void SaveGame(BinaryWriter i_Output)
	{
		DravatroSerializer<bool>.Write(i_Output, m_BowActive);
		DravatroSerializer<bool>.Write(i_Output, m_UrumiActive);
		for (int i = 0; i < CONSUMABLE_COUNT; i++)
		{
			DravatroSerializer<int>.Write(i_Output, m_Held[i].m_Qty);
		}
	}
}
