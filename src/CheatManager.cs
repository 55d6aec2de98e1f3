/// <summary>
/// Debug settings and helpers. Chests give their arrows through AddArrow.
/// </summary>
public class CheatManager : Singleton<CheatManager>
{
	/// <summary>
	/// When set, LevelManager lays only the flat Platform_Cheat.
	/// </summary>
	public bool m_CheatFlatGround;

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
	}

	public void AddArrow(int i_Amount)
	{
		GameplayManager.Instance.UpdateArrowAmount(i_Amount);
	}
}
