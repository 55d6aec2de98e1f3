/*
 * A one-button message popup, opened through LoadPopup. The static m_LoadedCallback passes the new
 * instance to the caller in Start so the caller can set its text and callbackEnd. Resume starts
 * the inherited fade-out, and callbackEnd runs when the window is destroyed.
 */
using UnityEngine;
using TMPro;
using DaltaZo;


public class MessagePopup : Window {

    public TextMeshProUGUI	m_TitleLabel;
    public TextMeshProUGUI	m_MessageLabel;
	public m_CallbackEnd	callbackEnd = null;
	public delegate void	m_CallbackEnd();

	private static LoadedCallback m_LoadedCallback;
	public delegate	void		LoadedCallback( MessagePopup ao_Popup );
	
	protected override void Start() 
	{
		base.Start();
		if( m_LoadedCallback != null ) 
		{ 
			// The callback is cleared after one use so a later LoadPopup can succeed.
			m_LoadedCallback( this ); m_LoadedCallback = null; 
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// The end callback runs after base.OnDestroy here, the opposite order to
		// ConfirmationPopup.
		if (callbackEnd != null) 
		{
			callbackEnd();
		}
	}

	public void OnClick_Resume()
	{
		// Closing goes through the inherited state machine's fade-out state instead of calling
		// RemoveWindow directly.
		m_SM.SetState( STATE_FADE_OUT );
	}

    public void SetInfoPopup(string _Title, string _message)
    {
        m_TitleLabel.text = _Title.ToUpper();
        m_MessageLabel.text = _message.ToUpper();
    }

	public static bool	LoadPopup( LoadedCallback ao_Callback )
	{
		// Returns false while another load is still pending or once WindowsManager is destroyed.
		if( m_LoadedCallback == null && ! WindowsManager.IsDestroyed() )
		{
			m_LoadedCallback = ao_Callback;
			Singleton< WindowsManager >.Instance.PushWindow(
				WindowID.ID.MessagePopup, 
				0, 
				null, 
				"Popups" );
			return true;	// Menu Loaded.
		}
		return false;		// Menu NOT Loaded.
	}
}
