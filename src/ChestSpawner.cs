/*
 * Each time it is enabled, places a pooled chest at its own spot and passes its serialized
 * ChestInfo to that chest, after hiding its own sprite and children. Nothing spawns before
 * GameplayManager exists.
 */
using System;
using UnityEngine;

[Serializable]
public class ChestSpawner : MonoBehaviour
{
    [SerializeField]
    private Chest.ChestInfo m_ChestInfo;

    private GameObject m_Chest;
    private SpriteRenderer m_Sprite;

    private void Awake()
    {
        m_Sprite = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        m_Sprite.enabled = false;

        if (GameplayManager.Instance != null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }

            SpawnChest();
        }
    }

    private void SpawnChest()
    {
        // A chest with arrow weights is not spawned while the bow powerup is inactive.
        if (!PowerupManager.Instance.IsBowActive && m_ChestInfo.m_UseRandomWeight && m_ChestInfo.m_RandomWeightForArrow > 0)
        {
            return;
        }

        m_Chest = PoolManager.Instance.GetObjectForType("Chest", false);
        m_Chest.transform.SetParent(transform.parent.transform);

        m_Chest.transform.localRotation = Quaternion.identity;
        // Parenting the chest to this spawner's parent puts it in the same local space, so copying
        // localPosition places it exactly here.
        m_Chest.transform.localPosition = transform.localPosition;

        Chest chest = m_Chest.GetComponent<Chest>();

        chest.SetupChestInfo(m_ChestInfo);
    }
}
