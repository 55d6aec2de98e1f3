using UnityEngine;

/// <summary>
/// One live instance per type. Instance gives the one that woke, else one found in the scene, else
/// a new one on a new GameObject named after the type. A second instance that wakes while one lives
/// destroys its own component and leaves the first in place.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;
	private static bool m_InstanceDestroyed;

	/// <summary>
	/// Set before base.Awake() to keep the object across scene loads.
	/// </summary>
	public bool m_DontDestroyOnLoad = false;

	public static T Instance
	{
		get
		{
			if( m_Instance == null )
			{
				T[] found = FindObjectsOfType<T>();
				m_Instance = ( found.Length > 0 ) ? found[0] : new GameObject( typeof(T).Name ).AddComponent<T>();
				m_InstanceDestroyed = false;
			}
			return m_Instance;
		}
	}

	/// <summary>
	/// True once the instance was destroyed (and no new one has woken since). Teardown code checks
	/// it so as not to create a new instance through Instance.
	/// </summary>
	public static bool IsDestroyed()
	{
		return m_InstanceDestroyed;
	}

	public virtual void Awake()
	{
		if( m_Instance != null && m_Instance != this )
		{
			Destroy( this );
			return;
		}
		m_Instance = this as T;
		m_InstanceDestroyed = false;
		if( m_DontDestroyOnLoad )
		{
			DontDestroyOnLoad( gameObject );
		}
	}

	public virtual void OnDestroy()
	{
		if( ReferenceEquals( m_Instance, this ) )
		{
			m_InstanceDestroyed = true;
		}
	}
}
