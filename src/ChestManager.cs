/*
 * Decides whether a platform gets a chest and what it holds. Each CheckToGenerateChest call rolls
 * against a running chance that climbs for every platform passed without a chest and drops back to
 * the minimum once one is made. The reward type comes from a weighted draw. The arrow weight grows
 * with the player's arrow count, the health weight grows as the hero's health falls, and coins
 * keep a fixed weight. An amount is then rolled for that type, and a pooled "Chest" object is set
 * up and handed to the platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestManager : Singleton<ChestManager> 
{
    /// <summary>
    /// Percent chance for the next platform, compared against a roll of 0 to 99; it stays 0 until
    /// Start seeds it with the minimum.
    /// </summary>
    private float m_CurrentChanceToGenerateAChest = 0;

    [Header("Coin Info")]
    [SerializeField]
    private int m_MinCoinInChest = 5;
    [SerializeField]
    private int m_MaxCoinInChest = 50;
    [SerializeField]
    private int m_CoinWeight = 50;

    [Range(0, 100)]
    [SerializeField]
    [Header("Health Info")]
    private int m_MinHealthWeight = 5;
    [Range(0, 100)]
    [SerializeField]
    private int m_MaxHealthWeight = 50;
    [SerializeField]
    private int m_AmountOfHealthForMinWeight = 90;
    [SerializeField]
    private int m_AmountOfHealthForMaxWeight = 10;
    [Range(0, 100)]
    [SerializeField]
    private int m_MinHealthInChest = 5;
    [Range(0, 100)]
    [SerializeField]
    private int m_MaxHealthInChest = 10;

    [Range(0, 100)]
    [SerializeField]
    [Header("Arrow Info")]
    private int m_MinArrowWeight = 5;
    [Range(0, 100)]
    [SerializeField]
    private int m_MaxArrowWeight = 50;
    [SerializeField]
    private int m_AmountOfArrowForMinWeight = 10;
    [SerializeField]
    private int m_AmountOfArrowForMaxWeight = 50;
    [Range(0, 100)]
    [SerializeField]
    private int m_MinArrowInChest = 5;
    [Range(0, 100)]
    [SerializeField]
    private int m_MaxArrowInChest = 10;

    [Header("Chest Info")]
    [SerializeField]
    private int m_MinChanceToGenerateChest = 10;
    [SerializeField]
    private int m_MaxChanceToGenerateChest = 80;
    [SerializeField]
    private float m_ChanceIncreasePerPlatform = 10f; 

	// Use this for initialization
	void Start () 
    {
        m_CurrentChanceToGenerateAChest = m_MinChanceToGenerateChest;
	}

    /// <summary>
    /// Unity's integer Random.Range leaves out its upper bound, so the defaults give 5 to 9 arrows
    /// or health and 5 to 49 coins; a type not listed gives 0.
    /// </summary>
    public int GetRandomAmount(Chest.RewardType type)
    {
        switch (type)
        {
            case Chest.RewardType.Arrow:
                return Random.Range(m_MinArrowInChest, m_MaxArrowInChest);
            case Chest.RewardType.Coin:
                return Random.Range(m_MinCoinInChest, m_MaxCoinInChest);
            case Chest.RewardType.Health:
                return Random.Range(m_MinHealthInChest, m_MaxHealthInChest);
            default:
                return 0;
        }
    }

    public void CheckToGenerateChest(Platform platform)
    {
        int randomValue = Random.Range(0, 100);

        // The test uses <=, so a chance of 10 passes on the 11 rolls 0 to 10.
        if (randomValue <= m_CurrentChanceToGenerateAChest)
        {
            GenerateChest(platform);

            m_CurrentChanceToGenerateAChest = m_MinChanceToGenerateChest;
        }
        else
        {
            // With the defaults, a run of misses raises the chance to 20, 30 and so on until the
            // clamp stops it at 80.
            m_CurrentChanceToGenerateAChest += m_ChanceIncreasePerPlatform;
        }

        // The clamp also covers the reset branch, so the chance ends inside the min and max bounds
        // either way.
        m_CurrentChanceToGenerateAChest = Mathf.Clamp(m_CurrentChanceToGenerateAChest, m_MinChanceToGenerateChest, m_MaxChanceToGenerateChest);
    }

    private int GetArrowWeight()
    {
        int arrowAmount = GameplayManager.Instance.m_ArrowAmount;

        int weight = 0;

        if (arrowAmount <= m_AmountOfArrowForMinWeight)
        {
            weight = m_MinArrowWeight;
        }
        else if (m_AmountOfArrowForMinWeight >= m_AmountOfArrowForMaxWeight)
        {
            // Reached when the two thresholds are equal or reversed, where the ramp below would
            // divide by zero or by a negative span.
            weight = m_MaxArrowWeight;
        }
        else
        {
            // Linear ramp from 0 at the min-weight count to 100 at the max-weight count; with 10
            // and 50, 30 arrows give (20/40)*100 = 50, which the clamp then holds within 5 to 50.
            weight = (int)(((float)(arrowAmount - m_AmountOfArrowForMinWeight) / (float)(m_AmountOfArrowForMaxWeight - m_AmountOfArrowForMinWeight)) * 100);
        }

        return  Mathf.Clamp(weight, m_MinArrowWeight, m_MaxArrowWeight);
    }

    /// <summary>
    /// The arrow curve turned round, driven by health: at or above m_AmountOfHealthForMinWeight the
    /// weight is the minimum, and it rises as health falls, reaching 100 at the max-weight amount
    /// before the clamp; with 90 and 10, 50 health gives (40/80)*100 = 50.
    /// </summary>
    private int GetHealthWeight()
    {
        float playerLife = Hero.Instance.CurrentPlayerHealth;
        int weight = 0;

        if (playerLife >= m_AmountOfHealthForMinWeight)
        {
            weight = m_MinHealthWeight;
        }
        else if (m_AmountOfHealthForMinWeight <= m_AmountOfHealthForMaxWeight)
        {
            weight = m_MaxHealthWeight;
        }
        else
        {
            // playerLife is a float, so the division runs in floating point and only the scaled
            // result is truncated to int.
            weight = (int)(((m_AmountOfHealthForMinWeight - playerLife) / (m_AmountOfHealthForMinWeight - m_AmountOfHealthForMaxWeight)) * 100);
        }

        return Mathf.Clamp(weight, m_MinHealthWeight, m_MaxHealthWeight);
    }

    private void GenerateChest(Platform platform)
    {
        Chest.ChestInfo _info = new Chest.ChestInfo();
        _info.m_Type = GetRandomType();
        _info.m_Amount = GetRandomAmount(_info.m_Type);

		// If the pool hands back nothing, no chest appears, although the caller has already reset
		// the chance.
		GameObject go = PoolManager.Instance.GetObjectForType("Chest", false);

        if (go != null)
        {
            Chest chest = go.GetComponent<Chest>();
            chest.SetupChestInfo(_info);

            platform.GenerateChest(chest);
        }
    }

    public Chest.RewardType GetRandomType()
    {
        int weightArrow = GetArrowWeight();
        int weightHealth = GetHealthWeight();
        int maxWeight = weightArrow + weightHealth + m_CoinWeight;
        // Both tests use <=, so arrow gets one value more than its weight and coin one fewer: with
        // arrow 50, health 5 and coin 50 the roll is 0 to 104, 0 to 50 gives arrow, 51 to 55
        // health and 56 to 104 coin.
        int randomValue = Random.Range(0, maxWeight);

        if (randomValue <= weightArrow)
        {
            return Chest.RewardType.Arrow;
        }
        randomValue = randomValue - weightArrow;

        if (randomValue <= weightHealth)
        {
            return Chest.RewardType.Health;
        }

        return Chest.RewardType.Coin;
    }
}
