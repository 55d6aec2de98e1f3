/*
 * Covers scene transitions and survives scene loads. FadeIn records the next screen, then
 * OnFadeInComplete starts loading the Navigation scene asynchronously and pushes that screen.
 */
using UnityEngine;

using DaltaZo;

public class BackgroundWindow : Window 
{
	private WindowID.ID oNextScreen;

	protected override void Awake()
	{
		base.Awake();

		DontDestroyOnLoad( this.gameObject );
	}

	public override void FadeOut ()
	{
		WindowsManager.Instance.PushToFront( WindowID.ID.BackgroundWindow, this.GetDisplayIndex() );
	}

	public void FadeIn( WindowID.ID _NextScreen )
	{
		// This is read in OnFadeInComplete, so it must be set before the fade-in completes.
		oNextScreen = _NextScreen;

		WindowsManager.Instance.PushToFront( WindowID.ID.BackgroundWindow, this.GetDisplayIndex() );
	}

	public override void OnFadeOutComplete ()
	{
	}

	public override void OnFadeInComplete ()
	{
		LoadingWindow.m_AsyncOperation = Application.LoadLevelAsync( "Navigation" );
		Singleton<WindowsManager>.Instance.PushWindow( oNextScreen, 0, null, "Windows", this.GetDisplayIndex() );
	}
}
