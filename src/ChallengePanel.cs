using UnityEngine;

/// <summary>
/// One row of the challenge popup.
/// </summary>
public class ChallengePanel : MonoBehaviour
{
	/// <param name="i_Progress">0..1.</param>
	public void initPanel(int i_Index, bool i_Done, int i_Current, int i_Total, float i_Progress, bool i_Locked)
	{
	}
}
