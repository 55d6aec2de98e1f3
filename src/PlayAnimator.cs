/*
 * Fires Animator triggers on a list of configured entries, each naming an animator, an in trigger,
 * an out trigger and a group number. PlayIn and PlayOut fire on every entry, and the group
 * variants fire only on entries whose group matches. position and rotation read and write the
 * transform cached in Awake, so they work only after Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlayAnimator : MonoBehaviour
{
    /// <summary>
    /// Several entries may share a group number; a group call then fires all of them in the same
    /// pass.
    /// </summary>
    [Serializable]
	public class AnimInfo
	{
		public Animator m_Anim;
        [AnimatorParameter("m_Anim")]
		public string m_AnimIn;
        [AnimatorParameter("m_Anim")]
        public string m_AnimOut;
        public int m_GroupNumber;
	}

	public List<AnimInfo> m_Anims = new List<AnimInfo>();

	private Transform m_Transform;

	void Awake()
	{
		m_Transform = transform;
	}

	public Vector3 position
	{
		get { return m_Transform.position; }
		set { m_Transform.position = value; }
	}
	
	public Quaternion rotation
	{
			get { return m_Transform.rotation; }
			set { m_Transform.rotation = value; }
	}

	public void PlayIn()
	{
		foreach (AnimInfo tmpAnimInfo in m_Anims)
		{
			// Unity's overloaded null check also skips animators that were destroyed after the
			// list was filled.
			if (tmpAnimInfo.m_Anim == null)
				continue;			
			
			tmpAnimInfo.m_Anim.SetTrigger(tmpAnimInfo.m_AnimIn);
		}
	}
    
    public void PlayIn_Group(int i_Group)
    {
        foreach (AnimInfo tmpAnimInfo in m_Anims)
        {
            if (tmpAnimInfo.m_Anim == null)
                continue;

            if(tmpAnimInfo.m_GroupNumber == i_Group)
                tmpAnimInfo.m_Anim.SetTrigger(tmpAnimInfo.m_AnimIn);
        }
    }

	public void PlayOut()
	{
        foreach (AnimInfo tmpAnimInfo in m_Anims)
		{
			if (tmpAnimInfo.m_Anim == null)
				continue;			
			
			tmpAnimInfo.m_Anim.SetTrigger(tmpAnimInfo.m_AnimOut);
		}
	}
    
    public void PlayOut_Group(int i_Group)
    {
        foreach (AnimInfo tmpAnimInfo in m_Anims)
        {
            if (tmpAnimInfo.m_Anim == null)
                continue;

            if(tmpAnimInfo.m_GroupNumber == i_Group)
                tmpAnimInfo.m_Anim.SetTrigger(tmpAnimInfo.m_AnimOut);
        }
    }
}
