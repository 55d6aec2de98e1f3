/*
 * Accumulates the player's score and a combo multiplier. TriggerScoreEvent is the one path that
 * adds points: a per-event base score, times a per-multiplier factor, times the current combo
 * multiplier, sent to ChallengeManager and shown on the HUD. EnemyKilled maps enemy and attack
 * types to those two indices and then advances the combo. Update awards PerSecond points at a
 * fixed interval while the hero is alive and the game is not paused. It also runs down the combo
 * timer, whose expiry calls LoseMultiplier.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreManager : Singleton<ScoreManager>
{
	#region Public enum

	/// <summary>
	/// Integer values index m_ScoreForEvents, so the list order must follow this enum.
	/// </summary>
	public enum ScoreEvent
	{
		InfantryKilledWithMeleeAttack = 0,
		InfantryKilledWithRangeAttack,
		InfantryKilledWithDropAttack,
		TowerOrElephantKilled,

		DestroyAnArrow,

		PerSecond,
	}

	public enum LoseMultiplierEvent
	{
		HeroHitted = 0,
		HeroDied,
		HeroMiss,
		EnemyMissed,
		TimeOut,
	}

	/// <summary>
	/// Integer values index m_ScoreMultiplierForEvents, so the list order must follow this enum.
	/// </summary>
	public enum ScoreEventMultiplier
	{
		EnemyKilledWithSuperAttack = 0,

		EnemyKilledWithCombo2,
		EnemyKilledWithCombo3,

		Default,
	}

	#endregion

	[SerializeField]
	private int m_MaxScoreComboMultiplier				= 5;
	
	/// <summary>
	/// Kills needed for each combo step, and the seconds a combo lasts without a kill.
	/// </summary>
	[SerializeField]
	private float m_ScoreCombo_KillForIncrement			= 5;
	[SerializeField]
	private float m_ScoreCombo_TimeBuffer				= 5;
	
	/// <summary>
	/// Kills counted toward the next step, and the seconds left before the combo drops.
	/// </summary>
	private float m_ScoreCombo_KillForIncrementDone		= 0;
	private float m_ScoreCombo_TimeDone					= 0;

	[FollowEnum(typeof(ScoreEvent), 0)]
	[SerializeField]
	private List<int> m_ScoreForEvents;

	[SerializeField]
	[FollowEnum( typeof(ScoreEventMultiplier), 0 )]
	private List<float> m_ScoreMultiplierForEvents;
	
	private int m_CurrentScore							= 0;
	private int m_CurrentScoreComboMultiplier			= 1;
	
	private HUDWindow m_HudWindow;
	
	/// <summary>
	/// Seconds between PerSecond awards; the default 0.33 gives about three awards each second.
	/// </summary>
	[SerializeField]
	private float m_TimeUpdateDelay						= 0.33f;			// every N seconds
	
	public float m_ScoreToCoinsConversion				= 0.1f;

	/// <summary>
	/// Start sets this to the current time, so the first PerSecond award comes one interval later.
	/// </summary>
	float m_LastTime = float.MinValue;

	#region public accessor

	public int CurrentScore { get { return m_CurrentScore; } }
	#endregion

	#region Monobehaviour
	void Start()
	{
		m_LastTime = Time.time;
		m_HudWindow = Singleton<DaltaZo.WindowsManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
	}

	private void Update()
	{
		// Score only accrues once the hero's m_RoaredDone flag is set; the combo timer also stops
		// while paused or while the hero is dead.
		if(!GameplayManager.Instance.IsPause && !Singleton<Hero>.Instance.IsDead && Singleton<Hero>.Instance.m_RoaredDone)
		{
			// every N seconds
			if(Time.time - m_LastTime >= m_TimeUpdateDelay)
			{
				// Resetting to the current time, not adding the interval, drops each frame's
				// overshoot, so awards come slightly less often than the interval.
				m_LastTime = Time.time;
				TriggerScoreEvent(ScoreEvent.PerSecond, ScoreEventMultiplier.Default);
			}
			
			UpdateScoreMultiplierTimer();
		}
	}
	#endregion

	#region private methods
	private void UpdateScoreMultiplierTimer()
	{
		// Update score multiplier combo duration
		if(m_CurrentScoreComboMultiplier > 1)
		{
			// The timer runs only while the multiplier is above 1; EnemyKilled refills it to
			// m_ScoreCombo_TimeBuffer on every kill.
			m_ScoreCombo_TimeDone -= Time.deltaTime;

			if(m_ScoreCombo_TimeDone < 0)
				LoseMultiplier(LoseMultiplierEvent.TimeOut);
		}
	}
	#endregion

	#region public methods

	public void LoseMultiplier(LoseMultiplierEvent _event)
	{
		// A hero hit or death, or the combo timer running out, resets the combo. Other events match
		// no case and change nothing.
		switch(_event)
		{
		case LoseMultiplierEvent.HeroHitted:
		case LoseMultiplierEvent.HeroDied:
		case LoseMultiplierEvent.TimeOut:
			m_ScoreCombo_KillForIncrementDone = 0;
			m_CurrentScoreComboMultiplier = 1;

			// Update UI
			if(m_HudWindow != null) 
				m_HudWindow.SetComboScore(m_CurrentScoreComboMultiplier);
			break;
		}
	}
	
	/// <summary>
	/// Takes an "FxScore" object from the pool and sets it up with the score and the effect it
	/// follows.
	/// </summary>
	public void SpawnFxScore(GameObject parent, int score)
	{
		GameObject fxGo = Singleton<PoolManager>.Instance.GetObjectForType("FxScore", false);
		FxScore fx = fxGo.GetComponent<FxScore>();
		fx.SetupFxScore(score, parent);
	}

	/// <summary>
	/// Example with the defaults: the fifth counted kill, each within 5 seconds of the last, raises
	/// the multiplier from 1 to 2, up to a cap of 5. The kill's own score uses the multiplier from
	/// before the increase.
	/// </summary>
	public int EnemyKilled(BaseEnemy.Type enemyType, HeroAttackZone.AttackType attackType, int comboStep)
	{
		ScoreEventMultiplier multiplier = ScoreEventMultiplier.Default;
		switch (attackType)
		{
		case HeroAttackZone.AttackType.Super:
			multiplier = ScoreEventMultiplier.EnemyKilledWithSuperAttack;
			break;

		case HeroAttackZone.AttackType.Melee:
			if(comboStep > 1)
			{
				// Builds the member name from the step, so step 2 maps to EnemyKilledWithCombo2
				// and step 3 to EnemyKilledWithCombo3.
				multiplier = (ScoreEventMultiplier)System.Enum.Parse(typeof(ScoreEventMultiplier), "EnemyKilledWithCombo" + comboStep); 
			}
			break;
			
		case HeroAttackZone.AttackType.Ranged:
		case HeroAttackZone.AttackType.Drop:
		default:
			multiplier = ScoreEventMultiplier.Default;
			break;
		}
		
		// PerSecond is the fallback for enemy types not listed below, so such kills score like a
		// time tick.
		ScoreEvent scoreEvent = ScoreEvent.PerSecond;
		switch (enemyType)
		{
		case BaseEnemy.Type.Sergeant:
		case BaseEnemy.Type.Soldat:
		case BaseEnemy.Type.Infantry:
			switch (attackType)
			{
			case  HeroAttackZone.AttackType.Melee:
				scoreEvent = ScoreEvent.InfantryKilledWithMeleeAttack;
				break;
				
			case  HeroAttackZone.AttackType.Ranged:
				scoreEvent = ScoreEvent.InfantryKilledWithRangeAttack;
				break;
				
			case  HeroAttackZone.AttackType.Drop:
				scoreEvent = ScoreEvent.InfantryKilledWithDropAttack;
				break;

			case HeroAttackZone.AttackType.Super:
				// Super attacks on infantry score as melee kills, while their factor is the
				// super-attack one chosen above.
				scoreEvent = ScoreEvent.InfantryKilledWithMeleeAttack;
				break;
			}
			break;
			
		case BaseEnemy.Type.Elephant:
		case BaseEnemy.Type.Tower:
			scoreEvent = ScoreEvent.TowerOrElephantKilled;
			break;
		}
		

		int score = TriggerScoreEvent(scoreEvent, multiplier);

		// Score Combo
		switch (attackType)
		{
		case HeroAttackZone.AttackType.Melee:
		case HeroAttackZone.AttackType.Ranged:
		case HeroAttackZone.AttackType.Drop:
		case HeroAttackZone.AttackType.Super:

			// Each listed attack type refreshes the combo timer and counts toward the next step;
			// the count restarts at 0 on reaching the threshold, even when the multiplier is
			// already at its cap.
			m_ScoreCombo_TimeDone = m_ScoreCombo_TimeBuffer;
			m_ScoreCombo_KillForIncrementDone++;

			if(m_ScoreCombo_KillForIncrementDone >= m_ScoreCombo_KillForIncrement)
			{
				m_ScoreCombo_KillForIncrementDone = 0;
				if(m_CurrentScoreComboMultiplier < m_MaxScoreComboMultiplier)
				{
					m_CurrentScoreComboMultiplier++;
					if(m_HudWindow != null)
						m_HudWindow.SetComboScore(m_CurrentScoreComboMultiplier);
				}
			}
			break;
		}
		
		return score;
	}
	
	/// <summary>
	/// Returns 0 and adds nothing while no HUD window can be found. A missing list entry gives base
	/// 0 or factor 1. Example: base 100, factor 1.5 and combo 3 give 450; base 10, factor 0.33 and
	/// combo 1 give 3.3, truncated to 3.
	/// </summary>
	public int TriggerScoreEvent(ScoreEvent scoreEvent, ScoreEventMultiplier scoreEventMultiplier)
	{
		if(m_HudWindow == null)
		{
			m_HudWindow = Singleton<DaltaZo.WindowsManager>.Instance.GetWindow(DaltaZo.WindowID.ID.HUDWindow) as HUDWindow;
		}
		
		if(m_HudWindow == null) 
			return 0;
		
		int scoreToAdd      = 0;
		float scoreMultiplier = 1;
		
		if(m_ScoreForEvents.Count > (int) scoreEvent)
		{
			scoreToAdd = m_ScoreForEvents[(int) scoreEvent];
		}

		if( m_ScoreMultiplierForEvents.Count > (int) scoreEventMultiplier)
		{
			scoreMultiplier = m_ScoreMultiplierForEvents[ (int) scoreEventMultiplier ];
		}
		
		scoreToAdd = (int) (scoreToAdd * scoreMultiplier * m_CurrentScoreComboMultiplier);
		
		Singleton<ChallengeManager>.Instance.AddTotalScore( scoreToAdd );
		
		m_CurrentScore += scoreToAdd;
		
		// Update UI
		m_HudWindow.SetScore(m_CurrentScore);
		
		return scoreToAdd;
	}
	#endregion
}
