/*
 * Copies the camera's rotation onto each listed object, or onto this object when the list is
 * empty; with no camera it does nothing.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	public Camera m_Camera;
	public GameObject[] m_GameObjects;
	
	public void LookAtCamera()
	{
		if(m_Camera == null)
		{
			return;
		}
	
		if(m_GameObjects.Length > 0)
		{
			foreach(GameObject go in m_GameObjects)
			{
				go.transform.rotation = m_Camera.transform.rotation;
			}
		}
		else
		{
			transform.rotation = m_Camera.transform.rotation;
		}
	}
}
