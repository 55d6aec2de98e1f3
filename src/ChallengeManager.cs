using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using DaltaZo;

/// <summary>
/// The challenges of Resources/Challenges.txt, played one at a time in the file's order. The game
/// reports its events here. Lifetime counts (key "kind" or "kind:param") are saved and a challenge
/// counts them from the m_ChallengeAddedAmount baseline taken when it became current; bests that
/// last one run (score of one run, enemies of one arrow, of one super attack, of one streak
/// without a hit) are not saved and start again each run.
/// </summary>
public class ChallengeManager : Singleton<ChallengeManager>
{
	public class Challenge
	{
		public string m_Kind;
		public string m_Param;
		public int mAmount_toAcheive;
		public int m_Reward;
		public string m_Icon;
		public string m_Name;
		public string m_Description;

		public string Key
		{
			get { return m_Param == "-" ? m_Kind : m_Kind + ":" + m_Param; }
		}
	}

	public List<Challenge> mChallengeList = new List<Challenge>();
	public int m_ChallengeComplete;
	public int m_CurrentChallenge;
	/// <summary>
	/// Progress baseline of the current challenge: its progress counts from this amount.
	/// </summary>
	public int m_ChallengeAddedAmount;
	public bool mChallengeComplete;

	Dictionary<string, int> m_Totals = new Dictionary<string, int>();
	Dictionary<string, int> m_RunBest = new Dictionary<string, int>();
	List<float> m_KillTimes = new List<float>();
	int m_RunScore;
	int m_SuperAttackKills;

	public bool ShowRateThisApp { get; set; }

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
		if( !ReferenceEquals( Instance, this ) )
			return;

		TextAsset list = Resources.Load<TextAsset>( "Challenges" );
		foreach( string line in list.text.Split( '\n' ) )
		{
			string[] f = line.Trim().Split( ' ' );
			if( f.Length < 5 || f[0].StartsWith( "#" ) )
				continue;
			int n = mChallengeList.Count + 1;
			mChallengeList.Add( new Challenge { m_Kind = f[0], m_Param = f[1], mAmount_toAcheive = int.Parse( f[2] ), m_Reward = int.Parse( f[3] ),
				m_Icon = f[4], m_Name = "id_Challenge" + n + "_Name", m_Description = "id_Challenge" + n + "_Description" } );
		}
		Singleton<SaveGameManager>.Instance.Register( "Challenges", LoadData, SaveData, ResetData );
	}

	Challenge Current
	{
		get { return m_CurrentChallenge < mChallengeList.Count ? mChallengeList[m_CurrentChallenge] : null; }
	}

	public int CurrentChallengeAmount
	{
		get { return Current == null ? 0 : m_ChallengeAddedAmount + Current.mAmount_toAcheive; }
	}

	public string CurrentChallengeDescription
	{
		get { return Current == null ? string.Empty : LocalizationManager.Instance.GetString( Current.m_Description ); }
	}

	public string CurrentChallengeIconName
	{
		get { return Current == null ? "challenge_icon_Gold" : Current.m_Icon; }
	}

	public int CurrentChallengeReward
	{
		get { return Current == null ? 0 : Current.m_Reward; }
	}

	/// <summary>
	/// A localization key; once every challenge is done, the all-complete text's key.
	/// </summary>
	public string CurrentChallengeName
	{
		get { return Current == null ? LocID.id_Challenge_AllComplete.ToString() : Current.m_Name; }
	}

	public int CurrentCompletion()
	{
		return Current == null ? 0 : Get( m_Totals, Current.Key ) + Get( m_RunBest, Current.Key );
	}

	public void ResetBattleVars()
	{
		m_RunBest.Clear();
		m_KillTimes.Clear();
		m_RunScore = 0;
		m_SuperAttackKills = 0;
	}

	/// <summary>
	/// The current challenge was paid (PausePopup.SaveScore): the next one counts from now.
	/// </summary>
	public void NextChallenge()
	{
		if( Current == null )
			return;
		m_CurrentChallenge++;
		m_ChallengeComplete = m_CurrentChallenge;
		mChallengeComplete = false;
		ResetBattleVars();
		m_ChallengeAddedAmount = Current == null ? 0 : Get( m_Totals, Current.Key );
		Singleton<SaveGameManager>.Instance.Save();
	}

	public void AddTotalScore(int i_Score)
	{
		m_RunScore += i_Score;
		Add( "AddTotalScore", i_Score );
		Best( "AddTotalScore:Run", m_RunScore );
	}

	public void ShieldedCombo3Killed()
	{
		Add( "ShieldedCombo3Killed", 1 );
	}

	public void ShieldedArrowKilled()
	{
		Add( "ShieldedArrowKilled", 1 );
	}

	public void SoldierKilled()
	{
		Add( "SoldierKilled", 1 );
	}

	public void KillRider()
	{
		Add( "KillRider", 1 );
	}

	public void ArcherKilled()
	{
		Add( "ArcherKilled", 1 );
	}

	public void JumpCliff()
	{
		Add( "JumpCliff", 1 );
	}

	/// <summary>
	/// An enemy died: counts the kills of the last (param) seconds since the hero was last hit.
	/// </summary>
	public void KillEnemies_WhitoutHit()
	{
		Challenge c = Current;
		if( c == null || c.m_Kind != "KillEnemies_WhitoutHit" )
			return;
		float seconds = float.Parse( c.m_Param, CultureInfo.InvariantCulture );
		m_KillTimes.Add( Time.time );
		m_KillTimes.RemoveAll( t => Time.time - t > seconds );
		Best( c.Key, m_KillTimes.Count );
	}

	public void KilledWithFireArrow()
	{
		Add( "KilledWithFireArrow", 1 );
	}

	public void KillEnemy(HeroAttackZone.AttackType i_Type)
	{
		if( i_Type == HeroAttackZone.AttackType.Super || i_Type == HeroAttackZone.AttackType.Drop )
		{
			m_SuperAttackKills++;
			Best( "StartOneShotSuperAttack", m_SuperAttackKills );
		}
		Add( "KillEnemy:" + i_Type, 1 );
	}

	public void ArrowKill(int i_KillCount, bool i_ShotInAir)
	{
		Best( "ArrowKill:Pierce", i_KillCount );
		if( i_ShotInAir )
			Add( "ArrowKill:Air", 1 );
		Add( "ArrowKill", 1 );
	}

	public void ArrowBreaked()
	{
		Add( "ArrowBreaked", 1 );
	}

	public void PlayerHit()
	{
		m_KillTimes.Clear();
	}

	public void SuperAttackPerformed()
	{
		Add( "SuperAttackPerformed", 1 );
	}

	/// <summary>
	/// A super or drop attack starts: its kills are counted apart from the previous one's.
	/// </summary>
	public void StartOneShotSuperAttack()
	{
		m_SuperAttackKills = 0;
	}

	static int Get(Dictionary<string, int> i_Counts, string i_Key)
	{
		int value;
		return i_Counts.TryGetValue( i_Key, out value ) ? value : 0;
	}

	void Add(string i_Key, int i_Amount)
	{
		m_Totals[i_Key] = Get( m_Totals, i_Key ) + i_Amount;
		CheckComplete();
	}

	void Best(string i_Key, int i_Value)
	{
		if( i_Value > Get( m_RunBest, i_Key ) )
			m_RunBest[i_Key] = i_Value;
		CheckComplete();
	}

	// The first time in a run that the current challenge reaches its amount: the reward waits for
	// the run to be saved (PausePopup.SaveScore).
	void CheckComplete()
	{
		if( mChallengeComplete || Current == null || CurrentCompletion() < CurrentChallengeAmount )
			return;
		mChallengeComplete = true;
		if( !ProgressionManager.Instance.RateThisAppDone )
			ShowRateThisApp = true;
		WindowsManager.Instance.PushWindow( WindowID.ID.ChallengeCompletePopup, 0, null, "Popups", 0 );
	}

	void LoadData(BinaryReader i_Input)
	{
		m_CurrentChallenge = Math.Min( i_Input.ReadInt32(), mChallengeList.Count );
		m_ChallengeComplete = m_CurrentChallenge;
		m_ChallengeAddedAmount = i_Input.ReadInt32();
		m_Totals.Clear();
		for( int n = i_Input.ReadInt32(); n > 0; n-- )
			m_Totals[i_Input.ReadString()] = i_Input.ReadInt32();
	}

	void SaveData(BinaryWriter i_Output)
	{
		i_Output.Write( m_CurrentChallenge );
		i_Output.Write( m_ChallengeAddedAmount );
		i_Output.Write( m_Totals.Count );
		foreach( KeyValuePair<string, int> pair in m_Totals )
		{
			i_Output.Write( pair.Key );
			i_Output.Write( pair.Value );
		}
	}

	void ResetData()
	{
		m_CurrentChallenge = m_ChallengeComplete = m_ChallengeAddedAmount = 0;
		mChallengeComplete = false;
		m_Totals.Clear();
		ResetBattleVars();
	}
}
