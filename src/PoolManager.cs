using UnityEngine;

public class PoolManager : Singleton<PoolManager>
{
	/// <summary>
	/// An object of the named type, or null.
	/// </summary>
	public GameObject GetObjectForType(string i_ObjectType, bool i_OnlyPooled)
	{
		return null;
	}

	public void PoolObject(GameObject i_Object)
	{
	}
}
