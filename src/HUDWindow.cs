using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DaltaZo;
using RenneVan;

/// <summary>
/// The in-game HUD: arrows, health, score, combo multiplier, super attack meter and the pause
/// button. It also swaps the game music for the low-health loop while health is low.
/// </summary>
public class HUDWindow : Window
{
	public static HUDWindow Instance { get; private set; }

	public bool m_PlayingLowHealth;

	public TextMeshProUGUI m_ArrowAmount;
	/// <summary>
	/// Gets the "ArrowGained" trigger when arrows were gained.
	/// </summary>
	public Animator m_ArrowAnimator;
	public Slider m_HealthMeter;
	public TextMeshProUGUI m_Score;
	public TextMeshProUGUI m_ComboScore;
	public Slider m_SuperAttackMeter;
	/// <summary>
	/// Its "Paused" bool follows GameplayManager.IsPause.
	/// </summary>
	public Animator m_PauseBtnAnimator;
	public GameObject m_DeathFade;

	/// <summary>
	/// Health at or below this ratio (and above 0) is low.
	/// </summary>
	public float m_LowHealthRatio = 0.3f;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		ShowDeathFade( false );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if( Instance == this )
		{
			Instance = null;
		}
	}

	public void RefreshPauseBtnAnim()
	{
		m_PauseBtnAnimator.SetBool( "Paused", GameplayManager.Instance.IsPause );
	}

	/// <summary>
	/// The pause button: pauses and opens the pause popup, as an application pause does. Ignored
	/// while the game is already paused (start popup, tutorial, result, pause).
	/// </summary>
	public void OnClick_Pause()
	{
		if( GameplayManager.Instance.IsPause )
		{
			return;
		}
		GameplayManager.Instance.IsPause = true;
		WindowsManager.Instance.PushWindow( WindowID.ID.PausePopup, 0, null, "Popups", 0 );
		MessageManager.Broadcast<bool>( "Pause", true );
	}

	public void UpdateArrowAmount(int i_Amount, bool i_Gained)
	{
		m_ArrowAmount.text = i_Amount.ToString();
		if( i_Gained )
		{
			m_ArrowAnimator.SetTrigger( "ArrowGained" );
		}
	}

	/// <param name="i_Ratio">0..1.</param>
	public void UpdateHealthMeter(float i_Ratio)
	{
		m_HealthMeter.value = i_Ratio;

		// Dying (0) ends the low-health loop without restarting the game music.
		bool low = i_Ratio > 0f && i_Ratio <= m_LowHealthRatio;
		if( low == m_PlayingLowHealth )
		{
			return;
		}
		m_PlayingLowHealth = low;

		AudioManager audio = AudioManager.Instance;
		if( low )
		{
			audio.Stop( AudioID_Global.mu_game );
			audio.Play( AudioID_Global.mu_low_health_loop );
			audio.Play( AudioID_Global.ui_low_healt );
		}
		else
		{
			audio.Stop( AudioID_Global.mu_low_health_loop );
			audio.Stop( AudioID_Global.ui_low_healt );
			if( i_Ratio > 0f )
			{
				audio.Play( AudioID_Global.mu_game );
			}
		}
	}

	public void SetScore(int i_Score)
	{
		m_Score.text = i_Score.ToString();
	}

	/// <param name="i_Ratio">0..1.</param>
	public void UpdateSuperAttackMeter(float i_Ratio)
	{
		m_SuperAttackMeter.value = i_Ratio;
	}

	public void SetComboScore(int i_Multiplier)
	{
		m_ComboScore.text = "x" + i_Multiplier;
	}

	public void ShowDeathFade(bool i_Show)
	{
		m_DeathFade.SetActive( i_Show );
	}
}
