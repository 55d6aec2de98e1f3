/*
 * Shows the current challenge as completed: description and icon come from ChallengeManager, then
 * a four-state StateMachine, ticked from Update, plays a timed card flip. The challenge shows for
 * 2 seconds, the icon turns to 90 degrees on Y over 0.2 seconds, the gold sprite and reward text
 * are set, the icon turns back over 0.2 seconds, and after 3 more seconds the window closes. All
 * states share mTimerDone, which each state's LOAD callback resets to zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DaltaZo;
using RenneVan;
using DRAVATRO_StateMachine;

public class ChallengeCompletePopup : Window {

	public enum resultState
	{
		ShowChallenge,
		FlipHide,
		FlipShow,
		ShowCoins,
	};

	public TextMeshProUGUI	m_Description;
	public TextMeshProUGUI	m_Reward;
	public Image 			m_Icon;
	StateMachine 			m_StateMachine;
	private float			mTimerDone = 0;
	private float			mTimer_ShowChallenge = 2f;
	private float			mTimer_FlipHide = 0.2f;
	private float			mTimer_FlipShow = 0.2f;
	private float			mTimer_ShowCoins = 3f;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		// The reward stays blank until FlipShow fills it, so the coins only appear after the flip.
		m_Reward.text = string.Empty;
		AudioManager.Instance.Play(AudioID_Global.ui_challenge, null );
		SetupPopup ();
	}

	void SetupPopup()
	{
		m_Description.text = ChallengeManager.Instance.CurrentChallengeDescription;
		m_Icon.sprite = Resources.Load (ChallengeManager.Instance.CurrentChallengeIconName, typeof(Sprite)) as Sprite;

		// Every state and callback is registered before SetState so ShowChallenge has its handlers
		// when it becomes current.
		m_StateMachine = new StateMachine();
		m_StateMachine.AddState((int)resultState.ShowChallenge);
		m_StateMachine.AddState((int)resultState.FlipHide);
		m_StateMachine.AddState((int)resultState.FlipShow);
		m_StateMachine.AddState((int)resultState.ShowCoins);
		
		m_StateMachine.AddCallback((int)resultState.ShowChallenge,	StateMachine.CallbackType.LOAD, 	OnShowChallengeEnter);
		m_StateMachine.AddCallback((int)resultState.ShowChallenge,	StateMachine.CallbackType.UPDATE, 	OnShowChallengeUpdate);
		m_StateMachine.AddCallback((int)resultState.FlipHide,		StateMachine.CallbackType.LOAD, 	OnFlipHideEnter);
		m_StateMachine.AddCallback((int)resultState.FlipHide,		StateMachine.CallbackType.UPDATE, 	OnFlipHideUpdate);
		m_StateMachine.AddCallback((int)resultState.FlipShow,		StateMachine.CallbackType.LOAD, 	OnFlipShowEnter);
		m_StateMachine.AddCallback((int)resultState.FlipShow,		StateMachine.CallbackType.UPDATE, 	OnFlipShowUpdate);
		m_StateMachine.AddCallback((int)resultState.ShowCoins,		StateMachine.CallbackType.LOAD, 	OnShowCoinsEnter);
		m_StateMachine.AddCallback((int)resultState.ShowCoins,		StateMachine.CallbackType.UPDATE, 	OnShowCoinsUpdate);

		m_StateMachine.SetState((int)resultState.ShowChallenge);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
		// The whole flip sequence advances only through this call, so the timers count real frame
		// time while the window updates.
		m_StateMachine.OnUpdate();
	}

	void OnShowChallengeEnter(){ mTimerDone = 0f; }
	void OnShowChallengeUpdate()
	{ 
		mTimerDone += Time.deltaTime; 
		if( mTimerDone > mTimer_ShowChallenge ) 
		{
			m_StateMachine.SetState((int)resultState.FlipHide);
		}
	}
	void OnFlipHideEnter(){ mTimerDone = 0f; }
	void OnFlipHideUpdate()
	{ 
		mTimerDone += Time.deltaTime;
		// Fraction of the flip, capped at 1: after 0.1 of 0.2 seconds it is 0.5, giving 45
		// degrees, and the icon ends edge-on at 90.
		float value = mTimerDone/mTimer_FlipHide;
		if( value > 1f )value = 1f;
		m_Icon.transform.localEulerAngles = new Vector3(0, value * 90, 0);

		if( mTimerDone > mTimer_FlipHide ) 
		{
			m_StateMachine.SetState((int)resultState.FlipShow);
		}
	}
	void OnFlipShowEnter()
	{ 
		mTimerDone = 0f; 
		// The sprite is swapped while the icon is edge-on at 90 degrees, so the change is not
		// seen.
		m_Icon.sprite = Resources.Load ("challenge_icon_Gold", typeof(Sprite)) as Sprite;
		m_Reward.text = "+" + ChallengeManager.Instance.CurrentChallengeReward.ToString();
	}
	void OnFlipShowUpdate()
	{ 
		mTimerDone += Time.deltaTime; 
		// Runs from 1 down to 0, turning the icon back from 90 to 0; it divides by mTimer_FlipHide
		// while the exit test uses mTimer_FlipShow, and both are 0.2 seconds.
		float value = 1f - (mTimerDone/mTimer_FlipHide);
		if( value < 0f )value = 0f;
		m_Icon.transform.localEulerAngles = new Vector3(0, value * 90, 0);
		
		if( mTimerDone > mTimer_FlipShow ) 
		{
			m_StateMachine.SetState((int)resultState.ShowCoins);
		}
	}
	void OnShowCoinsEnter(){ mTimerDone = 0f; }
	void OnShowCoinsUpdate()
	{ 
		mTimerDone += Time.deltaTime; 
		// After the coins have shown for 3 seconds the popup closes itself.
		if( mTimerDone > mTimer_ShowCoins ) 
		{
			CloseWindow();
		}
	}
}
