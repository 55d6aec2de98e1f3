/*
 * A popup window that only shows the text it is given.
 */
using TMPro;
using DaltaZo;

public class TutorialPopup : Window
{
	public TextMeshProUGUI m_Text;

	public void SetupTutorialInfo(string i_Text)
	{
		m_Text.text = i_Text;
	}
}
