/*
 * Fills a grid with one panel per entry in ChallengeManager's challenge list: entries before
 * m_ChallengeComplete get the done panel, the entry at that index gets the current panel with its
 * progress, and later entries get the locked panel. Progress for the current challenge counts from
 * m_ChallengeAddedAmount, not from zero. The Facebook button posts a feed entry when the user is
 * logged in, or else asks for a login with publish permission, and is disabled after a successful
 * post.
 */
using UnityEngine;
using RenneVan; 
using DaltaZo;

public class ChallengePopup : Window {

	public GameObject mGrid;
	public GameObject mPanel_Current;
	public GameObject mPanel_Done;
	public GameObject mPanel_Lock;
	public ButtonMultiple m_FacebookBtn;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();

		SetupPopup ();

		m_FacebookBtn.disabled = false;
	}

	void SetupPopup()
	{
		int completePanels = ChallengeManager.Instance.m_ChallengeComplete;

		float p = 0;
		int currentTotal = 0;
		int totalNeeded = 0;

		// Progress is computed only while the current index is inside the list; otherwise p and
		// both totals stay 0.
		if( ChallengeManager.Instance.m_CurrentChallenge < ChallengeManager.Instance.mChallengeList.Count )
		{
			int amount = ChallengeManager.Instance.CurrentChallengeAmount;
			int current = ChallengeManager.Instance.CurrentCompletion ();
			int added = ChallengeManager.Instance.m_ChallengeAddedAmount;

			// Progress since the added amount: with amount 10, added 4 and current 7, p is 3 / 6 =
			// 0.5, shown as 3 of 6.
			p = (float)(current - added) / (amount - added);

			currentTotal = current - added;
			totalNeeded = amount - added;
		}
		for( int i = 0; i < ChallengeManager.Instance.mChallengeList.Count; i++ )
		{
			GameObject go = null;
			// The three comparisons cover every index, so go is always set before it is used
			// below.
			if( i < completePanels ) go = Instantiate( mPanel_Done );
			else if( i == completePanels ) go = Instantiate( mPanel_Current );
			else if( i > completePanels ) go = Instantiate( mPanel_Lock );

			go.transform.SetParent( mGrid.transform );
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			ChallengePanel panel = go.GetComponent<ChallengePanel>();
			if( i < completePanels )
			{
				// Completed panels show the full target as both current and needed, with progress
				// 1.
				panel.initPanel( i, true, ChallengeManager.Instance.mChallengeList[i].mAmount_toAcheive, 
				                       ChallengeManager.Instance.mChallengeList[i].mAmount_toAcheive, 1f, false);
			}
			else if( i == completePanels )
			{
				panel.initPanel( i, false, currentTotal, totalNeeded, p, false);
			}
			else if( i > completePanels )
			{
				// Locked panels show 0 of the target, with progress 0 and the last flag set to
				// true.
				panel.initPanel( i, false, 0, 
				                 ChallengeManager.Instance.mChallengeList[i].mAmount_toAcheive, 0f, true);
			}
		}
	}

	public void OnClick_Facebook()
	{
		string link = "http://game-portal.example/#!/the-game";
		string title = Singleton< LocalizationManager >.Instance.GetString(LocID.id_Facebook_PostChallenge_Title);
		string caption = Singleton< LocalizationManager >.Instance.GetString(LocID.id_Facebook_PostChallenge_Caption);
		// The description gets "current/total", for example "3/10" when the current index is 3 of
		// 10 challenges.
		string description = string.Format(Singleton< LocalizationManager >.Instance.GetString(LocID.id_Facebook_PostChallenge_Desc), ChallengeManager.Instance.m_CurrentChallenge + "/"+ChallengeManager.Instance.mChallengeList.Count );
		string picture = "http://images.game-portal.example/gaming/icon-1024.png";

		if( FacebookManager.Instance.IsUserLoggedIn() )
		{
			FacebookManager.Instance.OpenFeedDialog( 
				FacebookManager.Instance.GetUserID(),
				link,
				title,
				caption,
				description,
				picture,
				FBFeedCallback);
		}
		else
		{
			// When logged out, only the login is started here; the feed dialog is not opened in
			// this call.
			FacebookManager.Instance.Login ( FBLoginCallback, "publish_actions" );
		}
	}
	private void FBLoginCallback( FacebookManager.CBRESULT ao_Result, string ao_Error )
	{
	}
	private void FBFeedCallback( FacebookManager.CBRESULT ao_Result, string ao_Error )
	{
		if( ao_Result == FacebookManager.CBRESULT.OK ) 
		{
			// A successful post disables the button.
			m_FacebookBtn.disabled = true;
		}
	}

	public void OnClick_OK()
    {
        Singleton<WindowsManager>.Instance.RemoveWindow(WindowID.ID.ChallengePopup);
    }

}
