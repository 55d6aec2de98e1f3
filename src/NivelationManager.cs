/*
 * Holds the height change per platform index that LevelManager reads when balancing spawns.
 * AddNivelation adds an entry only for a new index and leaves an existing value unchanged. It then
 * re-sorts by index, which assigns a new list to m_Nivelation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NivelationManager : Singleton<NivelationManager>
{

    [System.Serializable]
    public class Nivelation
    {
        public int m_PlatformIndex;
        public float m_Nivelation;
    }

    public List<Nivelation> m_Nivelation;

    public string m_PlatformName = "Platform_";

    public void AddNivelation(int _index, float _nivelation)
    {
        bool mAdded = false;

        for (int i = 0; i < m_Nivelation.Count; i++)
        {
            if (m_Nivelation[i].m_PlatformIndex == _index)
            {
                mAdded = true;
                i = m_Nivelation.Count;
            }
        }

        if (!mAdded)
        {
            Nivelation mNivelation = new Nivelation();
            mNivelation.m_PlatformIndex = _index;
            mNivelation.m_Nivelation = _nivelation;
            m_Nivelation.Add(mNivelation);

            m_Nivelation = m_Nivelation.OrderBy(x => x.m_PlatformIndex).ToList();
        }
    }
}
