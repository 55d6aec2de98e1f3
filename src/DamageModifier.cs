/*
 * Swaps textures on materials as a damage percentage changes. For each Modifier, UpdateData
 * collects the direct child renderers whose material matches and applies the first Data texture.
 * Each frame, when m_Perc has changed, UpdateModifiers picks for every Modifier the Data entry
 * with the highest threshold not above m_Perc and applies it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageModifier : MonoBehaviour
{
    [Serializable]
    public class Data
    {
        [Range(0, 100)]
        public float m_DamagePerc;

        public Texture2D m_Texture;

        public bool m_Foldout;
    }

    [Serializable]
    public class Modifier
    {
        public Transform m_DamageableObj;
        public Material m_DamageableMat;
        public string m_DamageableProperty = "_MainTex";

        public List<Data> m_Data = new List<Data>();

        public bool m_Foldout;

        [HideInInspector]
        public float m_CurrentIndex = -1f;

        [HideInInspector]
        public List<Renderer> m_Renderers = new List<Renderer>();
    }

    [Range(0, 100)]
    public float m_Perc;
    public List<Modifier> m_Modifier = new List<Modifier>();

    /// <summary>
    /// Starts at -1, so it differs from any percentage in the 0 to 100 range and the first
    /// UpdateModifiers call runs the search.
    /// </summary>
    private float m_CurrentPerc = -1f;

    private void Start()
    {
        UpdateData();
    }

    private void Update()
    {
        UpdateModifiers();
    }

    public void UpdateModifiers()
    {
        if (m_CurrentPerc != m_Perc)
        {
            foreach (Modifier item in m_Modifier)
            {
                int foundIndex = -1;
                float foundPerc = 0f;

                for (int i = 0; i < item.m_Data.Count; i++)
                {
                    float tmpPerc = item.m_Data[i].m_DamagePerc;

                    // Because of >=, ties go to the later entry. Example: with thresholds 0, 50
                    // and 80 and m_Perc at 60, index 1 is kept, since 50 is the highest threshold
                    // not above 60.
                    if (m_Perc >= tmpPerc && tmpPerc >= foundPerc)
                    {
                        foundIndex = i;
                        foundPerc = item.m_Data[i].m_DamagePerc;
                    }
                }

                // Below every threshold nothing is found, and the current texture stays.
                if (foundIndex != -1 && foundIndex != item.m_CurrentIndex)
                {
                    EnableSwitch(item, foundIndex);
                }
            }

            m_CurrentPerc = m_Perc;
        }
    }

    public void UpdateData()
    {
        if (m_Modifier != null)
        {
            foreach (Modifier item in m_Modifier)
            {
                item.m_CurrentIndex = -1f;
                item.m_Renderers.Clear();

                if (item.m_DamageableObj == null)
                {
                    continue;
                }

                for (int i = 0; i < item.m_DamageableObj.childCount; i++)
                {
                    Renderer rnd = item.m_DamageableObj.GetChild(i).GetComponent<Renderer>();

                    // The material name only has to contain the expected name, so names with extra
                    // text still match. The property check keeps SetTexture from aiming at a slot
                    // the material lacks.
                    if (rnd != null && rnd.sharedMaterial.name.Contains(item.m_DamageableMat.name) && rnd.sharedMaterial.HasProperty(item.m_DamageableProperty))
                    {
                        item.m_Renderers.Add(rnd);
                    }
                }

                if (item.m_Data.Count > 0)
                {
                    EnableSwitch(item, 0);
                }
            }
        }
    }

    private void EnableSwitch(Modifier i_Modifier, int i_Index)
    {
        i_Modifier.m_CurrentIndex = i_Index;

        foreach (Renderer item in i_Modifier.m_Renderers)
        {
            // Writing to sharedMaterial changes the material asset itself, so every renderer using
            // that material shows the new texture, not only those in m_Renderers.
            item.sharedMaterial.SetTexture(i_Modifier.m_DamageableProperty, i_Modifier.m_Data[i_Index].m_Texture);
        }
    }
}
