using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// Scene marker that queues one spawn each time it is enabled during gameplay. Its children are
/// editor previews of each enemy type.
/// </summary>
[System.Serializable]
public class EnemySpawner : MonoBehaviour
{
	public enum Type : int
	{
		TowerEnemy = 0,
		SoldatEnemy,
		SergeantEnemy,
		ElephantEnemy,
		InfantryEnemy
	};
	
	public Type m_Type = Type.SoldatEnemy;
	public float m_ChanceToSpawn = 1f;
	
	public float m_GuardSpawnChance     = 0.33f;	//Guard spawn chance.
	public float m_RunnerSpawnChance    = 0.33f;	//Runner spawn chance.
	public float m_ShooterSpawnChance   = 0.33f;	//Shooter spawn chance.
	
	public float m_FootTargetWeight     = 50f;
	public float m_HeadTargetWeight     = 50f;

	private GameObject[] m_EnemyGameObj;
	
	void OnEnable()
	{
		// The preview children are always hidden at runtime.
		if(GameplayManager.Instance != null)
		{
			//Force children to false for enemy spawner (always).
			for( int i = 0 ; i < transform.childCount ; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			
			EnemyManager.Instance.AddSpawnCallback(Spawn);
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public void SetupVisual()
	{
		//In editor only.
		if (!Application.isPlaying)
		{
			// Slot order must match the Type enum, from tower at 0 to infantry at 4, because
			// UpdateVisual shows the child whose index equals (int)m_Type. Each named child must
			// exist.
			m_EnemyGameObj = new GameObject[5];
			m_EnemyGameObj[0] = transform.FindChild("tower").gameObject;
			m_EnemyGameObj[1] = transform.FindChild("soldat").gameObject;
			m_EnemyGameObj[2] = transform.FindChild("sergeant").gameObject;
			m_EnemyGameObj[3] = transform.FindChild("elephant").gameObject;
			m_EnemyGameObj[4] = transform.FindChild("infantry").gameObject;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	public void UpdateVisual()
	{
		int l_Count = 0;

		if(m_EnemyGameObj == null) 
			return;
		
		foreach( GameObject l_Obj in m_EnemyGameObj)
		{
			bool l_Active = ( (int)(m_Type) == l_Count);
			l_Obj.SetActive(l_Active);
			l_Count++;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////////
	//
	//////////////////////////////////////////////////////////////////////////////
	private void Spawn()
	{
		// The random value can be exactly 0 and the test uses <=, so even a chance of 0 can spawn.
		if(EnemyManager.Instance.m_ActiveSpawner && UnityEngine.Random.Range(0f, 1f) <= m_ChanceToSpawn)
		{
			// The pool key is the enum member's name, such as "SoldatEnemy", so renaming a member
			// changes which pool is used.
			GameObject l_Enemy = PoolManager.Instance.GetObjectForType(m_Type.ToString(), true);
		
			//If no more object in the pool, don't spawn them.
			if(l_Enemy == null)
			{
				return;
			}

			l_Enemy.transform.position = this.transform.position;
			if(m_Type == EnemySpawner.Type.InfantryEnemy)
			{
				//Get the Infantry to reset it with the right values because it was already setted before with old values.
				Infantry l_Infantry = l_Enemy.GetComponent<Infantry>();
				float l_Randomize = UnityEngine.Random.Range(0f, 1f); //Used to randomize the values.
				
				//Set the values of the Infantry enemy depending of his % for each possible action.
				if(l_Randomize <= m_GuardSpawnChance)
				{
					l_Infantry.m_Style = Infantry.Style.guard;
				}
				else
				{
					l_Infantry.m_Style = Infantry.Style.runner;
				}
				
				// Runs after the style is set so the reused infantry picks up the new style.
				l_Infantry.Reset();
			}
			else if(m_Type == EnemySpawner.Type.TowerEnemy || m_Type == EnemySpawner.Type.ElephantEnemy)
			{
				//Get the Tower to set it with the spawner's target weights.
				Tower l_Tower = l_Enemy.GetComponent<Tower>();

				l_Tower.m_FootTargetWeight = m_FootTargetWeight;
				l_Tower.m_HeadTargetWeight = m_HeadTargetWeight;
			}
			
			// The flag exempts this enemy from DestroyAllInvisibleEnemies.
			l_Enemy.GetComponent<BaseEnemy>().m_IsComingFromSpawner = true;
		}
	}
}
