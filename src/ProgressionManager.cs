using System.Collections.Generic;

public class ProgressionManager : Singleton<ProgressionManager>
{
	public class TutorialInfo
	{
		public int m_Id;
		public bool m_Completed;
		public bool m_Enabled;

		public TutorialInfo(int i_Id, bool i_Completed, bool i_Enabled)
		{
			m_Id = i_Id;
			m_Completed = i_Completed;
			m_Enabled = i_Enabled;
		}
	}

	public List<TutorialInfo> TutorialInfoData { get; set; } = new List<TutorialInfo>();
	public bool ShowIntroSequence { get; set; }
	public int GoldCoin { get; set; }
	public int LastScore { get; set; }
	public int CurrentScore { get; set; }
	public int BestScore { get; set; }
	public int QuitCount { get; set; }
	public int RestartCount { get; set; }
	public bool RateThisAppDone { get; set; }

	public void DoRevive()
	{
	}
}
