using TMPro;
using DaltaZo;

public class MainMenuWindow : Window
{
	public TextMeshProUGUI m_FacebookLabel;

	protected override void Start()
	{
		base.Start();
		// OptionPopup keeps it in step after a login or logout.
		m_FacebookLabel.text = FacebookManager.Instance.IsUserLoggedIn() ? "LOGOUT" : "LOGIN";
	}
}
