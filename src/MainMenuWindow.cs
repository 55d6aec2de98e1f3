/*
 * Builds the main menu. On start it sets the login label from the Facebook session and fills the
 * four button labels with localized strings. Each click handler pushes a window through
 * WindowsManager. Settings and Challenge pass "Popups" as their last argument, and Shop uses
 * PushWindow's defaults. Play is the only handler that also closes this menu.
 */
using TMPro;
using DaltaZo;

public class MainMenuWindow : Window
{
	public TextMeshProUGUI m_FacebookLabel;
	public TextMeshProUGUI m_LabelBtnPlay;
	public TextMeshProUGUI m_LabelBtnSettings;
	public TextMeshProUGUI m_LabelBtnChallenge;
	public TextMeshProUGUI m_LabelBtnShop;

	protected override void Start()
	{
		base.Start();
		// OptionPopup keeps it in step after a login or logout.
		m_FacebookLabel.text = FacebookManager.Instance.IsUserLoggedIn() ? "LOGOUT" : "LOGIN";
		m_LabelBtnPlay.text = Singleton< LocalizationManager >.Instance.GetString( LocID.id_MainMenu_BtnPlay );
		m_LabelBtnSettings.text = Singleton< LocalizationManager >.Instance.GetString( LocID.id_MainMenu_BtnSettings );
		m_LabelBtnChallenge.text = Singleton< LocalizationManager >.Instance.GetString( LocID.id_MainMenu_BtnChallenge );
		m_LabelBtnShop.text = Singleton< LocalizationManager >.Instance.GetString( LocID.id_MainMenu_BtnShop );
	}

	/// <summary>
	/// Starts a run as GameplayManager.RestartLvl does: the loading window loads Gameplay.
	/// </summary>
	public void OnClick_Play()
	{
		// This is a static field, so it is set before the push; the value is in place before the
		// loading window is created.
		LoadingWindow.m_NextScene = SceneID.ID.Gameplay;
		Singleton< WindowsManager >.Instance.PushWindow( WindowID.ID.LoadingWindow, 0, null, "Windows", 0 );
		// The menu closes only after the loading window has been pushed, so a window is always on
		// screen.
		CloseWindow( false );
	}

	public void OnClick_Settings()
	{
		Singleton< WindowsManager >.Instance.PushWindow( WindowID.ID.OptionPopup, 0, null, "Popups" );
	}

	public void OnClick_Challenge()
	{
		Singleton< WindowsManager >.Instance.PushWindow( WindowID.ID.ChallengePopup, 0, null, "Popups" );
	}

	public void OnClick_Shop()
	{
		Singleton< WindowsManager >.Instance.PushWindow( WindowID.ID.ShopWindow );
	}
}
