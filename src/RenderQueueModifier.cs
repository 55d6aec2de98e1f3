/*
 * On every enable, writes each group's m_Value as the render queue of every renderer listed in
 * that group.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour 
{
    [System.Serializable]
    public class RenderersList
    {
        public int m_Value;
        public Renderer[] m_Renderers;
    }

    public RenderersList[] m_RenderersLists;

    void OnEnable()
    {
        foreach (RenderersList item in m_RenderersLists)
        {
            foreach (Renderer renderer in item.m_Renderers)
            {
                // Using material rather than sharedMaterial changes only this renderer's own
                // material instance.
                renderer.material.renderQueue = item.m_Value;
            } 
        }        
    }
}
