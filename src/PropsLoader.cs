/*
 * Swaps a placeholder for a prop taken from the pool by name, parents it at this object's origin
 * and can fire an Animator trigger on it. RemoveRandomProps hands the prop back to the pool.
 */
using UnityEngine;

public class PropsLoader : MonoBehaviour
{
    public string sPropsName;
    public GameObject _showPlace;
    
    [HideInInspector]
    public string m_GUID;

    private GameObject mPropsObj;
	
	public string m_Trigger;

	public void SetRandomProps()
	{
		if (gameObject == null)
			return;

		// The placeholder is destroyed before the device-level check, so a device that fails the
		// check ends up with neither placeholder nor prop.
		if(_showPlace != null)
			DestroyImmediate(_showPlace, true);

		LowEndDestroy lowEndComp = gameObject.GetComponent<LowEndDestroy>();
		if(lowEndComp != null && !lowEndComp.HasRequiredDeviceLevel())
			return;

        mPropsObj = PoolManager.Instance.GetObjectForType(sPropsName, true);
        if (mPropsObj == null)
            return;

        mPropsObj.transform.parent = transform;
        mPropsObj.transform.localPosition = Vector3.zero;
		
		Animator animComp = mPropsObj.GetComponent<Animator>();
		if (animComp != null && !string.IsNullOrEmpty(m_Trigger))
		{
			animComp.SetTrigger(m_Trigger);
		}
	}

	public void RemoveRandomProps()
	{
		if (mPropsObj != null)
            PoolManager.Instance.PoolObject(mPropsObj);
	}
}
