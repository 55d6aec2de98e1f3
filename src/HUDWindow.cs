using DaltaZo;

public class HUDWindow : Window
{
	public static HUDWindow Instance { get; private set; }

	public bool m_PlayingLowHealth;

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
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
	}

	public void UpdateArrowAmount(int i_Amount, bool i_Gained)
	{
	}

	/// <param name="i_Ratio">0..1.</param>
	public void UpdateHealthMeter(float i_Ratio)
	{
	}

	public void SetScore(int i_Score)
	{
	}

	/// <param name="i_Ratio">0..1.</param>
	public void UpdateSuperAttackMeter(float i_Ratio)
	{
	}

	public void SetComboScore(int i_Multiplier)
	{
	}

	public void ShowDeathFade(bool i_Show)
	{
	}
}
