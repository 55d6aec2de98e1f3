using UnityEngine;
using TMPro;

/// <summary>
/// One page of the help popup.
/// </summary>
public class HelpScrollPanel : MonoBehaviour
{
	public TextMeshProUGUI m_Name;
	public TextMeshProUGUI m_Description;

	/// <summary>
	/// Shows the localized title, and the localized descriptions one a line.
	/// </summary>
	public void SetupPanel(string i_Name, string[] i_Descriptions)
	{
		LocalizationManager loc = Singleton<LocalizationManager>.Instance;
		m_Name.text = loc.GetString( i_Name );

		string[] lines = new string[i_Descriptions.Length];
		for( int i = 0; i < lines.Length; i++ )
		{
			lines[i] = loc.GetString( i_Descriptions[i] );
		}
		m_Description.text = string.Join( "\n", lines );
	}
}
