/*
 * Tracks the tutorial steps in m_TutorialSteps and mirrors their completed and enabled flags to
 * ProgressionManager. Init, run from Start, loads the saved flags at the end of the frame,
 * matching steps by id. SetTutorialStepCompleted and SetTutorialEnable write the whole array back
 * after each change. A step can be completed only after SetPlatformShown marks it seen. OnInput
 * forwards one input to the trigger registered by SetCurrentTriggerEvent, then forgets that
 * trigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : Singleton<TutorialManager>
{
	[System.Serializable]
	public class TutorialStep
	{
		public int  m_Id;
		/// <summary>
		/// m_Seen is never saved, and each load resets it to false.
		/// </summary>
		public bool m_Seen;
		public bool m_Completed;
		public bool m_Enabled;
	}

    public const int INVALID_ID = -1;

	public TutorialStep[] m_TutorialSteps;

	TutorialTrigger m_CurrentTrigger = null;

	private void Start()
	{
		Init();
	}

	private void SaveTutorialStep()
	{
		List<ProgressionManager.TutorialInfo> tutorialInfo = new List<ProgressionManager.TutorialInfo>();
		
		for(int i = 0; i < m_TutorialSteps.Length; ++i)
		{
			tutorialInfo.Add(new ProgressionManager.TutorialInfo(m_TutorialSteps[i].m_Id, m_TutorialSteps[i].m_Completed, m_TutorialSteps[i].m_Enabled));
		}
		
		Singleton<ProgressionManager>.Instance.TutorialInfoData = tutorialInfo;
	}

	private IEnumerator LoadTutorialStep()
	{
        // Deferred to the end of the frame, so during that first frame the steps keep their
        // inspector values.
        yield return new WaitForEndOfFrame();

        List<ProgressionManager.TutorialInfo> tutorialInfo = Singleton<ProgressionManager>.Instance.TutorialInfoData;

        // Saved entries whose id matches no step are skipped; with duplicate ids, only the first
        // matching step is updated.
        for (int i = 0; i < tutorialInfo.Count; ++i)
        {
            for (int j = 0; j < m_TutorialSteps.Length; ++j)
            {
                if (m_TutorialSteps[j].m_Id == tutorialInfo[i].m_Id)
                {
                    m_TutorialSteps[j].m_Completed = tutorialInfo[i].m_Completed;
                    m_TutorialSteps[j].m_Enabled = tutorialInfo[i].m_Enabled;
                    m_TutorialSteps[j].m_Seen = false;
                    break;
                }
            }
        }
    }
	
	public void Init()
	{
		StartCoroutine(LoadTutorialStep());
	}
	

	public void SetTutorialStepCompleted(int index)
	{
		for(int i = 0; i < m_TutorialSteps.Length; ++i)
		{
			// Completion counts only for a step already marked seen; a call with INVALID_ID
			// matches only a step whose id is -1.
			if (m_TutorialSteps[i].m_Id == index && m_TutorialSteps[i].m_Seen == true)
			{
				m_TutorialSteps[i].m_Completed = true;
				SaveTutorialStep();
				break;
			}
		}
	}

	public void SetTutorialEnable(int id)
	{
		for (int i = 0; i < m_TutorialSteps.Length; ++i)
		{
			if (m_TutorialSteps[i].m_Id == id)
			{
				m_TutorialSteps[i].m_Enabled = true;
				SaveTutorialStep();
				break;
			}
		}
	}

	public void SetPlatformShown(int index)
	{
		for(int i = 0; i < m_TutorialSteps.Length; ++i)
		{
			if (m_TutorialSteps[i].m_Id == index && m_TutorialSteps[i].m_Seen == false)
			{
				m_TutorialSteps[i].m_Seen = true;
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first step in array order that is unseen and enabled, and either not completed
	/// or replayed through the options' TutoActive flag; returns INVALID_ID when no step qualifies.
	/// </summary>
	public int GetNextTutorialStepToShow()
	{
		for(int i = 0; i < m_TutorialSteps.Length; ++i)
		{
			if (!m_TutorialSteps[i].m_Seen)
			{
				if (!m_TutorialSteps[i].m_Completed || Singleton<OptionsManager>.Instance.TutoActive)
				{
	                // Enable or not
					if(m_TutorialSteps[i].m_Enabled)
					{
						return m_TutorialSteps[i].m_Id;
					}
				}
			}
		}

		return INVALID_ID;
	}

	/// <summary>
	/// Looks only at the first enabled step in array order: returns true if it is not completed,
	/// false if it is, and false when no step is enabled.
	/// </summary>
	public bool IsFirstTutorialCompleted()
	{
		for(int i = 0; i < m_TutorialSteps.Length; ++i)
		{
			if(m_TutorialSteps[i].m_Enabled)
			{
				if(!m_TutorialSteps[i].m_Completed)
				{
					// --> First tuto not completed
					return true;
				}

				return false;
			}
		}

		return false;
    }

	public void OnInput()
	{
		// Clearing the reference makes each trigger respond to at most one input.
		if(m_CurrentTrigger != null)
		{
			m_CurrentTrigger.OnInput();
			m_CurrentTrigger = null;
		}
	}
    
	public void SetCurrentTriggerEvent(TutorialTrigger trigger)
	{
		m_CurrentTrigger = trigger;
	}
}
