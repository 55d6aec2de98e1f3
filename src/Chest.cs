/*
 * Runs a pickup chest that picks its reward when set up and grants it when a collider on the hero
 * layer touches it. SetupChestInfo must come first: it stores the ChestInfo and calls Initialize.
 * Initialize turns a Random type into a concrete one, rolls the amount through ChestManager and
 * attaches a pooled ChestReward icon. OnTriggerEnter2D then calls Open, which swaps to the opened
 * sprite, turns off the collider and sends the amount to the arrow, coin or health system, chosen
 * by type.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Chest : MonoBehaviour
{
    public enum RewardType { Coin, Arrow, Health, Random }

    [Serializable]
    public class ChestInfo
    {
        /// <summary>
        /// Initialize overwrites Random with the type it picks, so Open's switch reads the picked
        /// type.
        /// </summary>
        public RewardType m_Type = RewardType.Random;
        public bool m_RandomAmount;
        public int m_Amount;
        public bool m_UseRandomWeight;
        public int m_RandomWeightForArrow;
        public int m_RandomWeightForCoin;
        public int m_RandomWeightForHealth;
    }

    private enum ChestState { Closed, Opened }

    private const int m_LayerHeroIndex = 11;

    public ChestInfo m_ChestInfo;

    private BoxCollider2D m_Collider;

    [SerializeField]
    private GameObject[] m_ChestSprite;

    [SerializeField]
    private Animator m_Animator;

    private void Awake()
    {
        m_Collider = GetComponent<BoxCollider2D>();
    }

    private void Initialize()
    {
        m_Collider.enabled = true;

        for (int i = 0; i < m_ChestSprite.Length; i++)
        {
            m_ChestSprite[i].SetActive(false);
        }

        m_ChestSprite[(int)ChestState.Closed].SetActive(true);

        // The ChestInfo is held by reference, so the chosen type is written back into the caller's
        // object. m_RandomAmount is forced on, so a rolled type also gets a rolled amount. A later
        // setup with the same object keeps that type and only rerolls the amount.
        if (m_ChestInfo.m_Type == RewardType.Random)
        {
            if (m_ChestInfo.m_UseRandomWeight)
            {
                m_ChestInfo.m_Type = GetRandomTypeFromWeight();
            }
            else
            {
                m_ChestInfo.m_Type = ChestManager.Instance.GetRandomType();
            }

            m_ChestInfo.m_RandomAmount = true;
        }

        if (m_ChestInfo.m_RandomAmount)
        {
            m_ChestInfo.m_Amount = ChestManager.Instance.GetRandomAmount(m_ChestInfo.m_Type);
        }

        // The type is resolved, so its icon can track the chest on the HUD canvas (none before the
        // canvas exists).
        GameObject windows = GameObject.Find("Windows_0");
        if (windows != null)
        {
            GameObject reward = PoolManager.Instance.GetObjectForType("ChestReward", false);
            reward.transform.SetParent(windows.transform, false);
            reward.GetComponent<ChestReward>().SetupReward(this);
        }
    }

    public RewardType GetRandomTypeFromWeight()
    {
        int TotalWeight = m_ChestInfo.m_RandomWeightForArrow + m_ChestInfo.m_RandomWeightForHealth + m_ChestInfo.m_RandomWeightForCoin;
        // Range with ints leaves out the upper bound, so the roll runs from 0 to total minus 1.
        // Example: arrow 2, coin 3 and health 5 give a total of 10; a roll of 4 fails the arrow
        // check, drops to 2 and lands under coin's 3, so the result is Coin.
        int RandomWeight = Random.Range(0, TotalWeight);

        if (m_ChestInfo.m_RandomWeightForArrow != 0 && RandomWeight < m_ChestInfo.m_RandomWeightForArrow)
        {
            return RewardType.Arrow;
        }
        RandomWeight -= m_ChestInfo.m_RandomWeightForArrow;

        if (m_ChestInfo.m_RandomWeightForCoin != 0 && RandomWeight < m_ChestInfo.m_RandomWeightForCoin)
        {
            return RewardType.Coin;
        }
        RandomWeight -= m_ChestInfo.m_RandomWeightForCoin;

        if (m_ChestInfo.m_RandomWeightForHealth != 0 && RandomWeight < m_ChestInfo.m_RandomWeightForHealth)
        {
            return RewardType.Health;
        }
        RandomWeight -= m_ChestInfo.m_RandomWeightForHealth;

        // This line is reached, for example, when all three weights are zero, since no weight
        // check can match; the choice then falls back to ChestManager.
        return ChestManager.Instance.GetRandomType();
    }

    /// <summary>
    /// Keeps a reference to i_Info and resolves its type and amount in Initialize.
    /// </summary>
    public void SetupChestInfo(ChestInfo i_Info)
    {
        m_ChestSprite[(int)ChestState.Closed].SetActive(true);
        m_ChestInfo = i_Info;
        Initialize();
    }

    public void OnChestOpened()
    {
        m_ChestSprite[(int)ChestState.Opened].SetActive(false);
    }


    public void Open()
    {
        m_ChestSprite[(int)ChestState.Closed].SetActive(false);
        m_ChestSprite[(int)ChestState.Opened].SetActive(true);

        // With the collider off, the hero's later contacts cannot call Open again and grant the
        // reward twice.
        m_Collider.enabled = false;

        switch (m_ChestInfo.m_Type)
        {
            case RewardType.Arrow:
            {
                m_Animator.SetTrigger("Chest_OpenArrows");
                RenneVan.AudioManager.Instance.Play(RenneVan.AudioID_Global.ba_chest_arrows, null);
                CheatManager.Instance.AddArrow(m_ChestInfo.m_Amount);
                break;
            }
            case RewardType.Coin:
            {
                m_Animator.SetTrigger("Chest_OpenCoins");
                RenneVan.AudioManager.Instance.Play(RenneVan.AudioID_Global.ba_chest_gold, null);
                GameplayManager.Instance.AddAmountCoins(m_ChestInfo.m_Amount);
                break;
            }
            case RewardType.Health:
            {
                m_Animator.SetTrigger("Chest_OpenHealth");
                RenneVan.AudioManager.Instance.Play(RenneVan.AudioID_Global.ba_chest_health, null);
                Hero.Instance.UpdatePlayerHealth(m_ChestInfo.m_Amount);
                break;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        int layer = collider.gameObject.layer;

        if (layer != m_LayerHeroIndex)
        {
            return;
        }

        Open();
    }
}
