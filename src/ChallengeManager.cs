using System.Collections.Generic;

public class ChallengeManager : Singleton<ChallengeManager>
{
	public class Challenge
	{
		public int mAmount_toAcheive;
	}

	public List<Challenge> mChallengeList = new List<Challenge>();
	public int m_ChallengeComplete;
	public int m_CurrentChallenge;
	/// <summary>
	/// Progress baseline of the current challenge: its progress counts from this amount.
	/// </summary>
	public int m_ChallengeAddedAmount;
	public bool mChallengeComplete;

	public bool ShowRateThisApp { get; set; }

	public int CurrentChallengeAmount
	{
		get { return 0; }
	}

	public string CurrentChallengeDescription
	{
		get { return null; }
	}

	public string CurrentChallengeIconName
	{
		get { return null; }
	}

	public int CurrentChallengeReward
	{
		get { return 0; }
	}

	public string CurrentChallengeName
	{
		get { return null; }
	}

	public int CurrentCompletion()
	{
		return 0;
	}

	public void ResetBattleVars()
	{
	}

	public void NextChallenge()
	{
	}

	public void AddTotalScore(int i_Score)
	{
	}

	public void ShieldedCombo3Killed()
	{
	}

	public void ShieldedArrowKilled()
	{
	}

	public void SoldierKilled()
	{
	}

	public void KillRider()
	{
	}

	public void ArcherKilled()
	{
	}

	public void JumpCliff()
	{
	}

	public void KillEnemies_WhitoutHit()
	{
	}

	public void KilledWithFireArrow()
	{
	}

	public void KillEnemy(HeroAttackZone.AttackType i_Type)
	{
	}

	public void ArrowKill(int i_KillCount, bool i_ShotInAir)
	{
	}

	public void ArrowBreaked()
	{
	}

	public void PlayerHit()
	{
	}

	public void SuperAttackPerformed()
	{
	}

	public void StartOneShotSuperAttack()
	{
	}
}
