using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One row of the challenge popup. The done, current and locked prefabs share it, so the marks a
/// prefab lacks are left unset.
/// </summary>
public class ChallengePanel : MonoBehaviour
{
	public TextMeshProUGUI m_Name;
	public TextMeshProUGUI m_Amount;
	public Slider m_ProgressBar;
	public GameObject m_DoneMark;
	public GameObject m_LockMark;

	/// <param name="i_Progress">0..1.</param>
	public void initPanel(int i_Index, bool i_Done, int i_Current, int i_Total, float i_Progress, bool i_Locked)
	{
		m_Name.text = Singleton<LocalizationManager>.Instance.GetString( ChallengeManager.Instance.mChallengeList[i_Index].m_Name );
		m_Amount.text = i_Current + "/" + i_Total;
		m_ProgressBar.value = i_Progress;

		if( m_DoneMark != null )
		{
			m_DoneMark.SetActive( i_Done );
		}
		if( m_LockMark != null )
		{
			m_LockMark.SetActive( i_Locked );
		}
	}
}
