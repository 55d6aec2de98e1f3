/*
 * A yes/no popup that is opened through LoadPopup. The static m_LoadedCallback hands the new
 * instance to the caller in Start, so the caller can set the text and the accept and cancel
 * callbacks. Pressing a button picks which callback becomes callbackEnd, and that callback runs
 * only when the window is destroyed.
 */
using UnityEngine;
using TMPro;
using DaltaZo;

public class ConfirmationPopup : Window {
	
	public TextMeshProUGUI 	m_TitleLabel;
	public TextMeshProUGUI 	m_MessageLabel;
	public TextMeshProUGUI	m_YesLabel;
	public TextMeshProUGUI	m_NoLabel;
	public m_CallbackEnd	callbackEnd = null;
	public m_CallbackEnd	callback_Accept = null;
	public m_CallbackEnd	callback_Cancel = null;
	public delegate void	m_CallbackEnd();
	
	private static LoadedCallback m_LoadedCallback;
	public delegate	void		LoadedCallback( ConfirmationPopup ao_Popup );
	
	protected override void Start() 
	{
		base.Start();
		
		// The loaded callback runs once and is cleared, which lets the next LoadPopup call
		// succeed.
		if( m_LoadedCallback != null ) 
		{ 
			m_LoadedCallback( this ); m_LoadedCallback = null; 
		}

		m_YesLabel.text	 	= Singleton<LocalizationManager>.Instance.GetString( LocID.id_Confirm_BtnYes );
		m_NoLabel.text	 	= Singleton<LocalizationManager>.Instance.GetString( LocID.id_Confirm_BtnNo );
	}

	protected override void OnDestroy ()
	{
		// The chosen callback runs before base.OnDestroy; if no button set it, whatever the caller
		// assigned directly runs instead, if anything.
		if (callbackEnd != null) 
		{
			callbackEnd();
		}
		base.OnDestroy ();
	}

	public void OnClick_Accept()
	{
		// The accept action is deferred to OnDestroy instead of running here, so it fires after
		// the window is removed.
		callbackEnd = callback_Accept;
		Singleton< WindowsManager >.Instance.RemoveWindow(WindowID.ID.ConfirmationPopup);		// Cerrar la ventana
	}
	
	public void OnClick_Cancel()
	{
		callbackEnd = callback_Cancel;
		Singleton< WindowsManager >.Instance.RemoveWindow(WindowID.ID.ConfirmationPopup);		// Cerrar la ventana
	}
	
	public void SetInfoPopup( string _Title, string _message )
	{
		m_TitleLabel.text = _Title.ToUpper();
		m_MessageLabel.text = _message.ToUpper();
	}
	
	public static bool	LoadPopup( LoadedCallback ao_Callback )
	{
		// Only one load can be pending: the call returns false while a previous popup has not
		// reached Start, or when WindowsManager is destroyed.
		if( m_LoadedCallback == null && ! WindowsManager.IsDestroyed() )
		{
			m_LoadedCallback = ao_Callback;
			Singleton< WindowsManager >.Instance.PushWindow(
				WindowID.ID.ConfirmationPopup, 
				0, 
				null, 
				"Popups" );
			return true;	// Menu Loaded.
		}
		return false;		// Menu NOT Loaded.
	}
}
