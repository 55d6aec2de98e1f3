using UnityEngine;

/// <summary>
/// One page of the help popup.
/// </summary>
public class HelpScrollPanel : MonoBehaviour
{
	public void SetupPanel(string i_Name, string[] i_Descriptions)
	{
	}
}
