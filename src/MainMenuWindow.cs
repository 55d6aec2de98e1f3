using TMPro;
using DaltaZo;

public class MainMenuWindow : Window
{
	public TextMeshProUGUI m_FacebookLabel;
}
