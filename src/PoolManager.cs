using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of objects by name, as the scene lists them. In Start each pool is filled with m_Count
/// inactive copies of its prefab (children of this object), then every GroundManager of the scene
/// is sent PoolDoneLoading.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
	[Serializable]
	public class PoolInfo
	{
		public string m_Name;
		public GameObject m_Prefab;
		public int m_Count;
	}

	public List<PoolInfo> m_Pools = new List<PoolInfo>();

	// Pooled (inactive) objects by pool name, and the pool of every object a pool made.
	Dictionary<string, List<GameObject>> m_Pooled;
	Dictionary<GameObject, string> m_PoolOf = new Dictionary<GameObject, string>();

	void Start()
	{
		Fill();
		HashSet<GameObject> done = new HashSet<GameObject>();
		foreach( GroundManager ground in FindObjectsOfType<GroundManager>() )
		{
			if( done.Add( ground.gameObject ) )
			{
				ground.gameObject.SendMessage( "PoolDoneLoading" );
			}
		}
	}

	// Once, in Start or at the first request if that comes first.
	void Fill()
	{
		if( m_Pooled != null )
		{
			return;
		}
		m_Pooled = new Dictionary<string, List<GameObject>>();
		foreach( PoolInfo pool in m_Pools )
		{
			m_Pooled[pool.m_Name] = new List<GameObject>();
			for( int i = 0; i < pool.m_Count; i++ )
			{
				Store( Make( pool ), pool.m_Name );
			}
		}
	}

	GameObject Make(PoolInfo i_Pool)
	{
		GameObject go = Instantiate( i_Pool.m_Prefab );
		m_PoolOf[go] = i_Pool.m_Name;
		return go;
	}

	/// <summary>
	/// An object of the named pool, taken out active at the scene's root and sent PoolOnStart. An
	/// empty pool makes a new one, unless i_OnlyPooled: then it gives null. An unknown name gives null.
	/// </summary>
	public GameObject GetObjectForType(string i_ObjectType, bool i_OnlyPooled)
	{
		Fill();
		List<GameObject> pooled;
		if( i_ObjectType == null || !m_Pooled.TryGetValue( i_ObjectType, out pooled ) )
		{
			return null;
		}
		pooled.RemoveAll( go => go == null );
		GameObject obj;
		if( pooled.Count > 0 )
		{
			obj = pooled[pooled.Count - 1];
			pooled.RemoveAt( pooled.Count - 1 );
		}
		else if( i_OnlyPooled )
		{
			return null;
		}
		else
		{
			obj = Make( m_Pools.Find( p => p.m_Name == i_ObjectType ) );
		}
		obj.transform.SetParent( null );
		obj.SetActive( true );
		obj.SendMessage( "PoolOnStart", SendMessageOptions.DontRequireReceiver );
		return obj;
	}

	/// <summary>
	/// Sends PoolOnDestroy, deactivates the object and takes it back into its pool. An object no
	/// pool made is only deactivated; one already pooled is left as it is.
	/// </summary>
	public void PoolObject(GameObject i_Object)
	{
		Fill();
		string poolName;
		if( i_Object == null || ( m_PoolOf.TryGetValue( i_Object, out poolName ) && m_Pooled[poolName].Contains( i_Object ) ) )
		{
			return;
		}
		i_Object.SendMessage( "PoolOnDestroy", SendMessageOptions.DontRequireReceiver );
		if( poolName != null )
		{
			Store( i_Object, poolName );
		}
		else
		{
			i_Object.SetActive( false );
		}
	}

	void Store(GameObject i_Object, string i_Pool)
	{
		i_Object.SetActive( false );
		i_Object.transform.SetParent( transform );
		m_Pooled[i_Pool].Add( i_Object );
	}
}
