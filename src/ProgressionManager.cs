/*
 * Keeps the player's progression in a singleton that survives scene loads. The surviving
 * instance's Awake puts every field at its default. It then hands LoadGame, SaveGame and ResetData
 * to SaveGameManager, so the save system decides when each one runs. Property setters and DoRevive
 * then trigger a save. LoadGame and SaveGame stream the same fields in the same order, so the two
 * must always change together or existing saves will be misread.
 */
using System.Collections.Generic;
using System.IO;
using DravatroSerialization;

/// <summary>
/// The player's saved progression. Every change is saved at once through SaveGameManager.
/// </summary>
public class ProgressionManager : Singleton<ProgressionManager>
{
	/// <summary>
	/// One tutorial's state, keyed by m_Id. Its fields are public so LoadGame can read into them by
	/// ref.
	/// </summary>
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

	/// <summary>
	/// QuitCount and RestartCount start at these values and go back to them on ResetData.
	/// </summary>
	public const int QUIT_COUNT = 3;
	public const int RESTART_COUNT = 5;

	private List<TutorialInfo> m_TutorialInfoData;
	private bool m_ShowIntroSequence;
	private int m_GoldCoin;
	private int m_LastScore;
	private int m_CurrentScore;
	private int m_BestScore;
	private int m_QuitCount;
	private int m_RestartCount;
	private bool m_RateThisAppDone;
	private int m_ReviveCount;

	/// <summary>
	/// A null list is replaced by an empty one, so SaveGame can always read Count. Only assigning
	/// the property saves; adding to the list or editing its items does not save by itself.
	/// </summary>
	public List<TutorialInfo> TutorialInfoData { get { return m_TutorialInfoData; } set { m_TutorialInfoData = value ?? new List<TutorialInfo>(); Changed(); } }
	public bool ShowIntroSequence { get { return m_ShowIntroSequence; } set { m_ShowIntroSequence = value; Changed(); } }
	public int GoldCoin { get { return m_GoldCoin; } set { m_GoldCoin = value; Changed(); } }
	public int LastScore { get { return m_LastScore; } set { m_LastScore = value; Changed(); } }
	public int CurrentScore { get { return m_CurrentScore; } set { m_CurrentScore = value; Changed(); } }
	public int BestScore { get { return m_BestScore; } set { m_BestScore = value; Changed(); } }
	public int QuitCount { get { return m_QuitCount; } set { m_QuitCount = value; Changed(); } }
	public int RestartCount { get { return m_RestartCount; } set { m_RestartCount = value; Changed(); } }
	public bool RateThisAppDone { get { return m_RateThisAppDone; } set { m_RateThisAppDone = value; Changed(); } }
	/// <summary>
	/// Read-only here; DoRevive is the only way to change it, adding one and saving.
	/// </summary>
	public int ReviveCount { get { return m_ReviveCount; } }

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
		// Only the object that the singleton holds as Instance resets and registers, so the save
		// callbacks are registered just once.
		if (ReferenceEquals(Instance, this))
		{
			// Reset runs before registration, so the fields hold defaults even if no save is ever
			// loaded.
			ResetData();
			// The key is the type name, "ProgressionManager" for this class.
			Singleton<SaveGameManager>.Instance.Register(GetType().ToString(), LoadGame, SaveGame, ResetData);
		}
	}

	public void DoRevive()
	{
		m_ReviveCount++;
		Changed();
	}

	private void Changed()
	{
		// Each call saves everything, so setting three properties in a row saves three times.
		Singleton<SaveGameManager>.Instance.Save();
	}

	/// <summary>
	/// A fresh game: no gold or scores, the intro shows, the video counters are full.
	/// </summary>
	private void ResetData()
	{
		m_TutorialInfoData = new List<TutorialInfo>();
		m_ShowIntroSequence = true;
		// No setter runs here, so a reset does not save by itself.
		m_GoldCoin = m_LastScore = m_CurrentScore = m_BestScore = m_ReviveCount = 0;
		m_QuitCount = QUIT_COUNT;
		m_RestartCount = RESTART_COUNT;
		m_RateThisAppDone = false;
	}

	/// <summary>
	/// Reads nine values in SaveGame's order, then the tutorial count, then three values per entry.
	/// No setter runs, so loading never triggers a save. A count of 0 leaves an empty list.
	/// </summary>
	private void LoadGame(BinaryReader i_Input)
	{
		DravatroSerializer<bool>.Read(i_Input, ref m_ShowIntroSequence);
		DravatroSerializer<int>.Read(i_Input, ref m_GoldCoin);
		DravatroSerializer<int>.Read(i_Input, ref m_LastScore);
		DravatroSerializer<int>.Read(i_Input, ref m_CurrentScore);
		DravatroSerializer<int>.Read(i_Input, ref m_BestScore);
		DravatroSerializer<int>.Read(i_Input, ref m_QuitCount);
		DravatroSerializer<int>.Read(i_Input, ref m_RestartCount);
		DravatroSerializer<bool>.Read(i_Input, ref m_RateThisAppDone);
		DravatroSerializer<int>.Read(i_Input, ref m_ReviveCount);
		int count = 0;
		DravatroSerializer<int>.Read(i_Input, ref count);
		m_TutorialInfoData = new List<TutorialInfo>();
		for (int i = 0; i < count; i++)
		{
			// The constructor arguments are placeholders; the next three reads overwrite every
			// field.
			TutorialInfo info = new TutorialInfo(0, false, false);
			DravatroSerializer<int>.Read(i_Input, ref info.m_Id);
			DravatroSerializer<bool>.Read(i_Input, ref info.m_Completed);
			DravatroSerializer<bool>.Read(i_Input, ref info.m_Enabled);
			m_TutorialInfoData.Add(info);
		}
	}

	private void SaveGame(BinaryWriter i_Output)
	{
		DravatroSerializer<bool>.Write(i_Output, m_ShowIntroSequence);
		DravatroSerializer<int>.Write(i_Output, m_GoldCoin);
		DravatroSerializer<int>.Write(i_Output, m_LastScore);
		DravatroSerializer<int>.Write(i_Output, m_CurrentScore);
		DravatroSerializer<int>.Write(i_Output, m_BestScore);
		DravatroSerializer<int>.Write(i_Output, m_QuitCount);
		DravatroSerializer<int>.Write(i_Output, m_RestartCount);
		DravatroSerializer<bool>.Write(i_Output, m_RateThisAppDone);
		DravatroSerializer<int>.Write(i_Output, m_ReviveCount);
		// The count comes before the entries so LoadGame knows how many follow. For example, two
		// tutorials are written as 2, then id, completed, enabled, then the same three again.
		DravatroSerializer<int>.Write(i_Output, m_TutorialInfoData.Count);
		foreach (TutorialInfo info in m_TutorialInfoData)
		{
			DravatroSerializer<int>.Write(i_Output, info.m_Id);
			DravatroSerializer<bool>.Write(i_Output, info.m_Completed);
			DravatroSerializer<bool>.Write(i_Output, info.m_Enabled);
		}
	}
}
