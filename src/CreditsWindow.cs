/*
 * Shows the credits with the scroller held paused for one second after start, and closes the
 * window on Back.
 */
using UnityEngine;

using DaltaZo;

public class CreditsWindow : Window 
{
	public CreditsScroller m_Scroller;

	protected override void Start ()
	{
		base.Start ();

		m_Scroller.IsPaused = true;

		Invoke( "StartScrollingDelayed", 1.0f );
	}

	void StartScrollingDelayed()
	{
		m_Scroller.IsPaused = false;
	}

	public void OnClick_Back()
	{
		CloseWindow(false);
	}
}
