/*
 * Relays this object's became-visible and became-invisible events as messages to another
 * GameObject. Nothing is sent without a target, and missing receivers are ignored.
 */
using UnityEngine;

public class VisibilityNotifier : MonoBehaviour {

	public GameObject m_GameObjToNotify = null;
	public void OnBecameInvisible() {
		if(m_GameObjToNotify != null)
			m_GameObjToNotify.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
	}

	public void OnBecameVisible() {
		if(m_GameObjToNotify != null)		
			m_GameObjToNotify.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
	}

}
