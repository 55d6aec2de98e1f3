/*
 * A trigger zone that fires once when a Player-tagged collider enters, and re-arms when that
 * collider leaves or the object is re-enabled. Depending on m_Type, it either pauses or resumes
 * EnemyManager's triggers, or, with probability m_Chance, spawns one arrow per child transform
 * after a random delay each.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class TriggerEvent : MonoBehaviour
{
    public Type m_Type;

    [System.Serializable]
    public class ArrowSpawnData
    {
        [Range(0, 2)]
        public float m_DelayMin;
        [Range(0, 2)]
        public float m_DelayMax;

        [Range(0, 1)]
        public float m_Chance = 0.5f;
    }

    public ArrowSpawnData m_ArrowSpawnData;

    bool m_IsActivated;
    public bool m_SetActive = true;

    private void OnEnable()
    {
        m_IsActivated = false;
    }

    private void OnTriggerEnter2D(Collider2D i_Collider)
    {
        if (m_IsActivated)
            return;

        if (i_Collider.tag == "Player")
        {
            m_IsActivated = true;

            switch (m_Type)
            {
                case Type.InfantrySpawnSwitch:
                    // A true m_SetActive resumes the triggers and a false one pauses them.
                    Singleton<EnemyManager>.Instance.SetTriggerPaused(!m_SetActive);
                    break;
                case Type.ArrowSpawnSwitch:
                {
                    // The float Random.Range includes both ends, so a chance of 1 always spawns
                    // arrows and a chance of 0 spawns only on an exact 0 roll.
                    if (Random.Range(0f, 1f) <= m_ArrowSpawnData.m_Chance)
                    {
                        // Clamp
                        m_ArrowSpawnData.m_DelayMin = Mathf.Clamp(m_ArrowSpawnData.m_DelayMin, 0f, 2f);
                        // The clamped values are written back into the serialized data, so they
                        // stay clamped for later activations.
                        m_ArrowSpawnData.m_DelayMax = Mathf.Clamp(m_ArrowSpawnData.m_DelayMax, 0f, 2f);
                        
                        foreach (Transform child in transform)
                        {
                            // Only direct children are visited, and each gets its own coroutine,
                            // so the arrows fire at independent times.
                            StartCoroutine(DelayedArrow(child));
                        }
                    }

                    break;
                    }
            }
        }
    }

    IEnumerator DelayedArrow(Transform child)
    {
        // Min and max are ordered first, so swapped bounds still work: a min of 1.5 and a max of
        // 0.5 give a delay between 0.5 and 1.5 s.
        yield return new WaitForSeconds(Random.Range(Mathf.Min(m_ArrowSpawnData.m_DelayMin, m_ArrowSpawnData.m_DelayMax), Mathf.Max(m_ArrowSpawnData.m_DelayMin, m_ArrowSpawnData.m_DelayMax)));
        Singleton<EnemyManager>.Instance.SpawnArrow(child, GameplayManager.m_TriggerArrowSpeed);
    }

    private void OnTriggerExit2D(Collider2D i_Collider)
    {
        if (i_Collider.tag == "Player")
        {
            m_IsActivated = false;
        }
    }

    public enum Type
    {
        InfantrySpawnSwitch,
        ArrowSpawnSwitch
    }
}
