/*
 * Removes its game object at start on devices ranked below the configured minimum level;
 * HasRequiredDeviceLevel reports that same comparison.
 */
using UnityEngine;

public class LowEndDestroy : MonoBehaviour
{
	[SerializeField]
	private ApplicationManager.DeviceLevel m_MinDeviceLevel = ApplicationManager.DeviceLevel.Normal;

	private void Start()
	{
		if( Singleton<ApplicationManager>.Instance.m_DeviceLevel < m_MinDeviceLevel )
		{
			Destroy(gameObject);
		}
	}

	public bool HasRequiredDeviceLevel()
	{
		return Singleton<ApplicationManager>.Instance.m_DeviceLevel >= m_MinDeviceLevel;
	}
}
