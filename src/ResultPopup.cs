using UnityEngine;
using TMPro;
using DaltaZo;
using RenneVan;

/// <summary>
/// Pushed by GameplayManager when the hero dies. It is a PausePopup, so the game stays paused under
/// it and its restart and quit are the pause popup's own (score and gold saved first); it adds the
/// run's score, the best score counting this run, the result music and one revive a run.
/// </summary>
public class ResultPopup : PausePopup
{
	public TextMeshProUGUI m_LabelScore;
	public TextMeshProUGUI m_Score;
	public GameObject m_ReviveButton;

	protected override void Start()
	{
		base.Start();

		int score = ScoreManager.Instance.CurrentScore;
		m_LabelTitle.text = LocalizationManager.Instance.GetString( LocID.id_Result_Title );
		m_LabelHighscore.text = LocalizationManager.Instance.GetString( LocID.id_Result_Highscore );
		m_LabelScore.text = LocalizationManager.Instance.GetString( LocID.id_Result_Score );
		m_Score.text = score.ToString();
		m_Highscore.text = Mathf.Max( score, ProgressionManager.Instance.BestScore ).ToString();
		// GameplayManager.mRevive is set by the revive of this run.
		m_ReviveButton.SetActive( !GameplayManager.Instance.mRevive );

		AudioManager.Instance.Play( AudioID_Global.mu_result );
		// The pause popup's quit does not remove this window: it goes when the run is left.
		MessageManager.AddListener( "QuitGameplay", OnQuitGameplay );
	}

	protected override void OnDestroy()
	{
		MessageManager.RemoveListener( "QuitGameplay", OnQuitGameplay );
		if( AudioManager.Instance.IsPlaying( AudioID_Global.mu_result ) )
		{
			AudioManager.Instance.Stop( AudioID_Global.mu_result );
		}
		base.OnDestroy();
	}

	public override bool OnBackButton()
	{
		// The pause popup's back resumes play, which a dead hero cannot.
		return true;
	}

	public void OnClick_Revive()
	{
		if( GameplayManager.Instance.mRevive )
		{
			return;
		}
		GameplayManager.Instance.RespawnPlayer();
		if( HUDWindow.Instance != null )
		{
			HUDWindow.Instance.ShowDeathFade( false );
		}
		// Unpauses and closes, as the pause popup's resume.
		OnClick_Resume();
	}

	public void OnClick_Retry()
	{
		OnAcceptRestart();
	}

	public void OnClick_MainMenu()
	{
		OnAcceptQuit();
	}

	void OnQuitGameplay()
	{
		CloseWindow( false );
	}
}
