/*
 * Drives Animator parameters from serialized entries and defines several PropertyAttribute field
 * markers. EventAnimator's Awake can disable every renderer under the object, and it clears the
 * first entry unless the object is a root. A root then plays that first entry from OnEnable or
 * PoolOnStart. PlayAnimator plays every list entry whose ID matches. Playing an entry writes one
 * parameter, of the entry's chosen type, to the entry's Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Linq;

#region EventAnimator

public class EventAnimator : MonoBehaviour
{
    /// <summary>
    /// PlaySubAnimator reads only the value field that matches m_ParameterType, and a Trigger reads
    /// none of them. Entries may share an m_DataID, and PlayAnimator then plays all of them.
    /// </summary>
    [Serializable]
    public class AnimatorData
    {
        public int                              m_DataID;
        public Animator                         m_Animator;
        public string                           m_Parameter;
        public AnimatorControllerParameterType  m_ParameterType;
        public float                            m_FloatValue;
        public int                              m_IntValue;
        public bool                             m_BoolValue;
    }

    public bool                         m_HideChildrenRendererAtStart;

    public bool                         m_Root;
    public AnimatorData                 m_FirstAnimator;
    public List<AnimatorData>           m_Animators = new List<AnimatorData>();

    //--------------------------------------------------------------------------
    // Awake
    void Awake()
    {
        // We don't want the renderer in the Root prefab, but we want it in the child prefab
        // Ideally the author should setup these renderers as children
        if(m_HideChildrenRendererAtStart)
        {
            // The true argument also collects renderers on inactive children, and the object's own
            // renderer is included as well.
            Renderer[] aRenderers = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer aRenderer in aRenderers)
            {
                aRenderer.enabled = false;
            }
        }

        if(!m_Root)
        {
            // Non-root objects lose the first entry here. OnEnable and PoolOnStart test m_Root
            // before reading it, so the null is never dereferenced.
            m_FirstAnimator = null;
        }
    }

    //--------------------------------------------------------------------------
    // OnEnable
    void OnEnable()
    {
        // For a root, m_FirstAnimator itself must be non-null, because only its Animator reference
        // is checked.
        if(m_Root && m_FirstAnimator.m_Animator != null)
        {
            PlaySubAnimator(m_FirstAnimator);
        }
    }

    //--------------------------------------------------------------------------
    // PoolOnStart
    void PoolOnStart()
    {
        // Mirrors OnEnable, so if both run for one activation the first entry's parameter is set
        // twice.
        if(m_Root && m_FirstAnimator.m_Animator != null)
        {
            PlaySubAnimator(m_FirstAnimator);
        }
    }

    //--------------------------------------------------------------------------
    // PlayAnimator
    void PlayAnimator(int i_ID)
    {
        // Matching entries play in list order, and an ID with no match does nothing.
        foreach (AnimatorData aData in m_Animators)
        {
            if(aData.m_DataID == i_ID)
            {
                PlaySubAnimator(aData);
            }
        }
    }

    //--------------------------------------------------------------------------
    // PlaySubAnimator
    void PlaySubAnimator(AnimatorData i_Data)
    {
        // An entry with an empty parameter name does nothing. m_Animator is not checked for null
        // here, so every entry that reaches this point needs one assigned.
        if(!string.IsNullOrEmpty(i_Data.m_Parameter))
        {
            switch(i_Data.m_ParameterType)
            {
                case AnimatorControllerParameterType.Float: i_Data.m_Animator.SetFloat(i_Data.m_Parameter, i_Data.m_FloatValue); break;
                case AnimatorControllerParameterType.Int:   i_Data.m_Animator.SetInteger(i_Data.m_Parameter, i_Data.m_IntValue); break;
                case AnimatorControllerParameterType.Bool:  i_Data.m_Animator.SetBool(i_Data.m_Parameter, i_Data.m_BoolValue); break;
                case AnimatorControllerParameterType.Trigger:i_Data.m_Animator.SetTrigger(i_Data.m_Parameter); break;
            }
        }
    }
}
#endregion

#region Attribute_AnimatorParameter
public class AnimatorParameterAttribute : PropertyAttribute
{
    public string m_AnimatorObject;

    public AnimatorParameterAttribute()
    {
        // An empty string stands for no animator object being named.
        m_AnimatorObject = string.Empty;
    }

    public AnimatorParameterAttribute(string i_Animator)
    {
        m_AnimatorObject = i_Animator;
    }
}
#endregion

#region Attribute_Enum
public class EnumAttribute : PropertyAttribute
{
    public Type m_Enum;
    public EnumAttribute(Type i_Enum)
    {
        m_Enum = i_Enum;
    }
}
#endregion

#region Attribute_SortingLayer
public class SortingLayerAttribute : PropertyAttribute
{
    public SortingLayerAttribute()
    {}
}
#endregion

#region Attribute_Tag
[AttributeUsageAttribute(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class TagAttribute : PropertyAttribute
{
    public TagAttribute()
    {}
}
#endregion

#region Attribute_TimeSpan
[AttributeUsageAttribute(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
public class TimeSpanAttribute : PropertyAttribute
{
    [FlagsAttribute]
    public enum Value
    {
        /// <summary>
        /// Each unit is a separate bit, so units combine. For example, Seconds | Minutes is 2 | 4 =
        /// 6, and All sets all five bits, giving 31.
        /// </summary>
        Milliseconds    = (1 << 0),
        Seconds         = (1 << 1),
        Minutes         = (1 << 2),
        Hours           = (1 << 3),
        Days            = (1 << 4),

        All             = (Milliseconds | Seconds | Minutes | Hours | Days)
    }

    public Value m_Value;
    /// <summary>
    /// With no argument given, every unit is selected.
    /// </summary>
    public TimeSpanAttribute(Value i_Value = Value.All)
    {
        m_Value = i_Value;
    }
}
#endregion
