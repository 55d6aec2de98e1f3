using DaltaZo;

public class TutorialPopup : Window
{
	public void SetupTutorialInfo(string i_Text)
	{
	}
}
