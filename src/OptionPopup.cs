/*
 * The settings popup. It localizes its labels, then shows each on/off pair of objects for music,
 * sound and gore from OptionsManager. A toggle broadcasts the negated flag through MessageManager
 * and redraws the pairs. The Facebook button logs out right away or starts a login, and it copies
 * the resulting label onto MainMenuWindow if one is open. Other buttons push the credits and help
 * windows or close this popup.
 */
using UnityEngine;
using TMPro;
using DaltaZo;
using RenneVan;
using UnityEngine.UI;

public class OptionPopup : Window {

	[Header("Localization")]
	public TextMeshProUGUI	m_LabelSettings;
	public TextMeshProUGUI 	m_LabelMusic;
	public TextMeshProUGUI	m_LabelMusicON;
	public TextMeshProUGUI	m_LabelMusicOFF;
	public TextMeshProUGUI 	m_LabelSound;
	public TextMeshProUGUI	m_LabelSoundON;
	public TextMeshProUGUI	m_LabelSoundOFF;
	public TextMeshProUGUI 	m_LabelGore;
	public TextMeshProUGUI	m_LabelGoreON;
	public TextMeshProUGUI	m_LabelGoreOFF;
	public TextMeshProUGUI 	m_LabelBtnHelp;
	public TextMeshProUGUI	m_LabelBtnCredits;
	public TextMeshProUGUI  m_FacebookLabel;
	public ButtonMultiple	m_FacebookBtn;

	[Header("Music Setting")]
	public GameObject m_MusicActive;
	public GameObject m_MusicInactive;

	[Header("Sound Setting")]
	public GameObject m_SoundActive;
	public GameObject m_SoundInactive;

	[Header("Gore Setting")]
	public GameObject m_GoreActive;
	public GameObject m_GoreInactive;

	protected override void Start() 
	{
		base.Start();
		SetupPopup ();
		SetLocalization();
		// The login label text is a literal here, not a localized string.
		m_FacebookLabel.text = FacebookManager.Instance.IsUserLoggedIn() ? "LOGOUT" : "LOGIN";
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();
		// Stops any calls scheduled with Invoke on this component so none fire after it is
		// destroyed.
		CancelInvoke();
	}

	private void SetLocalization()
	{
		m_LabelSettings.text		= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Title );
		m_LabelMusic.text 			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Music );
		m_LabelMusicON.text			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_On );
		m_LabelMusicOFF.text		= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Off );
		m_LabelSound.text 			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Sound );
		m_LabelSoundON.text			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_On );
		m_LabelSoundOFF.text		= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Off );
		m_LabelGore.text 			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Gore );
		m_LabelGoreON.text			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_On );
		m_LabelGoreOFF.text			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_Off );
		m_LabelBtnHelp.text			= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_BtnHelp );		
		m_LabelBtnCredits.text		= Singleton< LocalizationManager >.Instance.GetString( LocID.id_Settings_BtnCredits );	
	}

	void SetupPopup()
	{
        // Each pair is set from the same flag with opposite values, so exactly one object of each
        // pair is shown.
        m_SoundActive.SetActive( OptionsManager.Instance.SoundsActive );
        m_SoundInactive.SetActive( !OptionsManager.Instance.SoundsActive );
        m_MusicActive.SetActive( OptionsManager.Instance.MusicActive );
        m_MusicInactive.SetActive( !OptionsManager.Instance.MusicActive );
        m_GoreActive.SetActive( OptionsManager.Instance.GoreActive );
        m_GoreInactive.SetActive( !OptionsManager.Instance.GoreActive );
	}

	public void OnClick_Intro()
	{
		// START INTRO !
		OptionsManager.Instance.StartIntroSequence ( transform );
	}

	public void OnClick_Facebook()
	{
		if ( FacebookManager.Instance.IsUserLoggedIn() ) 
		{
			// Logout is immediate, so both labels are set to LOGIN right away.
			FacebookManager.Instance.Logout();
			m_FacebookLabel.text = "LOGIN";

			// The cast with as yields null when no main menu is found, so its label is updated
			// only when that window exists.
			MainMenuWindow win = Singleton< WindowsManager >.Instance.GetWindow(
				WindowID.ID.MainMenuWindow, 0) as MainMenuWindow;
			if (win != null)
			{
				win.m_FacebookLabel.text = "LOGIN";
			}
		}
		else
		{
			// The label changes later, in FBLoginCallback, once the login result arrives.
			FacebookManager.Instance.Login ( FBLoginCallback, "publish_actions" );
		}
	}
	private void FBLoginCallback( FacebookManager.CBRESULT ao_Result, string ao_Error )
	{
		// Any result other than OK leaves the label at LOGIN.
		m_FacebookLabel.text = ( ao_Result == FacebookManager.CBRESULT.OK ) ? "LOGOUT" : "LOGIN";

		MainMenuWindow win = Singleton< WindowsManager >.Instance.GetWindow(
			WindowID.ID.MainMenuWindow, 0) as MainMenuWindow;
		if (win != null)
		{
			win.m_FacebookLabel.text = m_FacebookLabel.text;
		}
	}

	public void OnClick_OK()
	{
		Singleton< WindowsManager >.Instance.RemoveWindow( WindowID.ID.OptionPopup );
	}

	public void OnClick_Credits()
	{
		// Credits opens on the "Windows" layer, while Help below opens on "Popups".
		Singleton< WindowsManager >.Instance.PushWindow(
			WindowID.ID.CreditsWindow, 
			0, 
			null, 
			"Windows" );
	}
	
	public void OnClick_Help()
	{

		Singleton< WindowsManager >.Instance.PushWindow(
			WindowID.ID.HelpPopup, 
			0, 
			null, 
			"Popups" );
	}

	public void OnClick_Sound()
	{
		// Broadcasts the opposite of the current flag; the redraw reads OptionsManager right
		// after, so it shows the new state only if a listener has already changed the flag.
		MessageManager.Broadcast< bool>( "EnableSound", !OptionsManager.Instance.SoundsActive );
        SetupPopup();
    }

    public void OnClick_Music()
    {
        MessageManager.Broadcast<bool>("EnableMusic", !OptionsManager.Instance.MusicActive);
        SetupPopup();
    }

    public void OnClick_Gore()
    {
        MessageManager.Broadcast<bool>("EnableGore", ! OptionsManager.Instance.GoreActive );
        SetupPopup();
    }
}
