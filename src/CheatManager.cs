public class CheatManager : Singleton<CheatManager>
{
	public bool m_CheatFlatGround;

	public void AddArrow(int i_Amount)
	{
	}
}
