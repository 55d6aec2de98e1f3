/*
 * Singleton that keeps the list of live enemies, runs queued spawner callbacks and hands out death
 * animation variations without repeats. It also tracks game time, which sets the difficulty
 * factor. Enemies add and remove themselves from the list when enabled or disabled. Spawners queue
 * callbacks, and a coroutine runs one per frame after a 0.25 s delay. Game time advances only
 * while the manager is active, not trigger-paused, gameplay is unpaused and the hero is alive.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class EnemyManager : Singleton<EnemyManager>
{
	[System.Serializable]
	public class InfantryData
	{
		[Range(0.0f, 600.0f)]   		public float m_ProgressionTime;				//The time to reach the max game factor.
		
		[Range(0.1f, 25.0f)]    		public float m_TimeMin              = 3f;	//Infantry min time before next spawn.
		[Range(0.1f, 25.0f)]    		public float m_TimeMax              = 5f;		//Infantry max time before next spawn.
		
		[Range(0f, 60)]  				public float m_WaveIntervalMin       = 10f;	//Wave min interval.
		[Range(0f, 60)]  				public float m_WaveIntervalMax       = 10f;	//Wave max interval.
		
		[Range(0.0f,1.0f)] 				public float m_GuardSpawnChance      = 0.33f;	//Guard spawn chance.
		[Range(0.0f,1.0f)] 				public float m_RunnerSpawnChance     = 0.33f;	//Runner spawn chance.
		[Range(0.0f,1.0f)] 				public float m_ShooterSpawnChance    = 0.33f;	//Shooter spawn chance.
	};
	
	// ---------------------------------
	public InfantryData m_Min;
	/// <summary>
	/// Only m_Max.m_ProgressionTime is read here, by GetGameFactor.
	/// </summary>
	public InfantryData m_Max;
	
	public delegate void SpawnCallback();

	public bool m_ActiveSpawner = true;
	private bool m_IsActive = true;
	
	/// <summary>
	/// FIFO queue that SpawnEnemies drains from the front.
	/// </summary>
	private List<SpawnCallback> m_SpawnCallback = new List<SpawnCallback>();
	private List<BaseEnemy> m_EnemiesList = new List<BaseEnemy>();
	
	/// <summary>
	/// Per enemy type, a bag of variation indices not yet used in the current round; one dictionary
	/// for each DeathType.
	/// </summary>
	Dictionary<BaseEnemy.Type, List<int>> m_RandomDeathNoGoreAnimID = new Dictionary<BaseEnemy.Type, List<int>>();
	Dictionary<BaseEnemy.Type, List<int>> m_RandomDeathMinorAnimID = new Dictionary<BaseEnemy.Type, List<int>>();
	Dictionary<BaseEnemy.Type, List<int>> m_RandomDeathMajorAnimID = new Dictionary<BaseEnemy.Type, List<int>>();
	Dictionary<BaseEnemy.Type, List<int>> m_RandomDeathSpecialAnimID = new Dictionary<BaseEnemy.Type, List<int>>();
	
	private bool m_IsInTriggerPaused = false;
	
	private float m_GameTime;

	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public float GetGameFactor()
	{
		// Elapsed game time over the progression time. At 150 s with 600 s it is 0.25, and it is
		// not clamped, so it passes 1 later. A progression time of 0 gives an infinite or NaN
		// float.
		return m_GameTime / m_Max.m_ProgressionTime;
	}

	public bool IsActive
	{
		get { return m_IsActive; }
		set { m_IsActive = value; }
	}
	
	public bool IsInTriggerPaused
	{
		get { return m_IsInTriggerPaused; }
	}
	
	/// <summary>
	/// Ignored while inactive. Turning the pause on immediately pools every invisible enemy that
	/// did not come from a spawner.
	/// </summary>
	public void SetTriggerPaused(bool triggerPaused)
	{
		if(IsActive)
		{
			m_IsInTriggerPaused = triggerPaused;
			
			if(m_IsInTriggerPaused)
			{
				DestroyAllInvisibleEnemies();
			}
		}
	}
	
	public List<BaseEnemy> EnemiesList
	{
		get{return m_EnemiesList;}
	}
	
	public void AddSpawnCallback(SpawnCallback spawnCallback)
	{
		// The drain starts only when the queue is empty, so callbacks added during a drain join
		// the running one; once it finishes, the next add starts a new one.
		if(m_SpawnCallback.Count == 0)
			StartCoroutine(SpawnEnemies());
		
		m_SpawnCallback.Add(spawnCallback);
	}
	
	private IEnumerator SpawnEnemies()
	{
		// Spawns begin 0.25 s after the first callback is queued.
		yield return new WaitForSeconds(0.25f);

		while(m_SpawnCallback.Count > 0)
		{
			if(m_SpawnCallback[0] != null)
			{
				// The callback runs before removal, then the loop waits a frame, so at most one
				// spawn happens per frame.
				m_SpawnCallback[0]();
				m_SpawnCallback.RemoveAt(0);
			}
			
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Works like a shuffle bag. With i_NumAnim 3 the bag starts as [0,1,2]; drawing 1 leaves
	/// [0,2], and after three draws the empty bag is refilled. i_NumAnim is read only when a bag is
	/// created or refilled.
	/// </summary>
	public int GetRandomAnimID(BaseEnemy.Type i_Type, BaseEnemy.DeathType i_DeathType, int i_NumAnim)
	{
		Dictionary<BaseEnemy.Type, List<int>> l_Dictionary = m_RandomDeathNoGoreAnimID;
		
		switch(i_DeathType)
		{
		case BaseEnemy.DeathType.NoGore: l_Dictionary = m_RandomDeathNoGoreAnimID; break;
		case BaseEnemy.DeathType.Minor: l_Dictionary = m_RandomDeathMinorAnimID; break;
		case BaseEnemy.DeathType.Major: l_Dictionary = m_RandomDeathMajorAnimID; break;
		case BaseEnemy.DeathType.Special: l_Dictionary = m_RandomDeathSpecialAnimID; break;
		}
		
		if(!l_Dictionary.ContainsKey(i_Type))
		{
			l_Dictionary.Add(i_Type, GetNewIDList(i_NumAnim));
		}
		else if(l_Dictionary[i_Type].Count <= 0)
		{
			l_Dictionary[i_Type] = GetNewIDList(i_NumAnim);
		}
		
		//Get random ID in the List
		int l_Index = Random.Range(0, l_Dictionary[i_Type].Count);
		
		//Copy Value of the random ID
		int l_ID = l_Dictionary[i_Type][l_Index];
		
		//Remove the random ID so it cannot be picked again
		l_Dictionary[i_Type].RemoveAt(l_Index);
		
		return l_ID;
	}
	
	private List<int> GetNewIDList(int i_NumAnim)
	{
		List<int> l_NewList = new List<int>();
		
		// Indices 0 to i_NumAnim-1, in the range that Hit writes into the animator variation
		// float.
		for(int i = 0; i < i_NumAnim; i++)
		{
			l_NewList.Add(i);
		}
		
		return l_NewList;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Stops a running spawn drain so no callback fires after the manager is gone.
		StopAllCoroutines();
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//MONOBEHAVIOUR
	/////////////////////////////////////////////////////////////////////////////
	void Start()
	{
		m_IsActive = true;
		m_IsInTriggerPaused = false;
		m_GameTime = 0.0f;
	}
	
	void Update() 
	{
		// Game time stops during trigger pause, game pause or hero death, which also holds the
		// difficulty factor.
		if(m_IsActive && !IsInTriggerPaused
		&& GameplayManager.Instance != null && !GameplayManager.Instance.IsPause
		&& Hero.Instance != null && !Hero.Instance.IsDead)
			m_GameTime += Time.deltaTime;	
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public void AddEnemy(BaseEnemy i_Enemy)
	{
		m_EnemiesList.Add(i_Enemy);
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public void RemoveEnemy(BaseEnemy i_Enemy)
	{
		// A missing enemy is ignored, since List.Remove then returns false.
		m_EnemiesList.Remove(i_Enemy);
	}
	
	//////////////////////////////////////////////////////////////////////////////
	// Shoot
	//////////////////////////////////////////////////////////////////////////////
	public void SpawnArrow(Transform i_SapwnPoint, float i_Speed)
	{
		// The spawn point's local right axis sets the arrow's direction, so rotating the spawn
		// point aims it.
		Vector3 l_Dir = i_SapwnPoint.right;
		Vector3 l_SpawnPosition = i_SapwnPoint.position;
		//Arrow(s) always look at the hero at a constant speed.
		ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 13, l_SpawnPosition, l_Dir.normalized, i_Speed, false, 1);
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	private void DestroyAllInvisibleEnemies()
	{
		for( int i=0 ; i < m_EnemiesList.Count ; i++)
		{
			//Distroying infantries that are behind the hero and that
			//comes from a continuous infantry spawner (so, not from a wave spawner)
			if(m_EnemiesList[i].m_IsComingFromSpawner == false
			   && m_EnemiesList[i].IsVisible() == false)
			{
				// Enemies from spawners stay even when they are off screen.
				PoolManager.Instance.PoolObject(m_EnemiesList[i].gameObject);
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public void RemoveAllEnemies()
	{
		//Unity don't search the 'BaseEnemy' it search in the child class 'Infantry' child of 'BaseEnemy'
		BaseEnemy[] l_Enemies = (BaseEnemy[])FindObjectsOfType(typeof(BaseEnemy));
	
		// FindObjectsOfType returns active objects of BaseEnemy and its subclasses, so this pools
		// every active enemy whether or not it is in m_EnemiesList.
		foreach(BaseEnemy l_Enemy in l_Enemies)
		{
			l_Enemy.Hide();
		}
	}
}
