/*
 * With two or more children, activates one random child and deactivates the rest; fewer children
 * are left untouched.
 */
using UnityEngine;

public class PropsSelector : MonoBehaviour {

    public void PoolOnStart()
    {
        int iChildCount = transform.childCount;
        if (iChildCount > 1)
        {
            for (int i = 0; i < iChildCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            transform.GetChild(Random.Range(0, iChildCount)).gameObject.SetActive(true);
        }
    }
}
