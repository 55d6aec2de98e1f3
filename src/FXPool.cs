/*
 * Pooled visual effect that joins FxManager's active list through OnUseObject and leaves it
 * whenever PoolObject returns it to the pool (also reached on going off screen and from the
 * animation end event), dropping any GameplayManager rollback callback at the same time; it also
 * leaves the list on destroy.
 */
using UnityEngine;

public class FXPool : MonoBehaviour 
{
    [SerializeField]
    private Animator m_Animator;

    private AnimatorUpdateMode m_AnimatorUpdateMode;

    public FxManager.FxType m_Type;
    
    [Range(0f, 25f)]
    public float m_ReturnInPool = 1.5f;
    
    void Awake() 
    {
        // Starts unregistered so a freshly made instance is not counted as active.
        OnPoolObject();
    }
    
    void PoolOnStart() 
    {
        // A value of 0 means no timed return.
        if (m_ReturnInPool > 0)
        {
                Invoke("PoolObject", m_ReturnInPool);
        }
    }

    void PoolOnDestroy()
    {
        CancelInvoke("PoolObject");
    }

    public void OnBecameInvisible()
    {
        PoolObject();
    }

    public void OnDestroy()
    {
        // Skipped during teardown once the FxManager singleton is already gone.
        if (!Singleton<FxManager>.IsDestroyed())
        {
            Singleton<FxManager>.Instance.RemoveActivePool(this);
        }
    }

    public void PoolObject()
    {
        OnPoolObject();
        PoolManager.Instance.PoolObject(gameObject);
    }

    public void OnPoolObject()
    {
        if (GameplayManager.Instance)
        {
            GameplayManager.Instance.RemoveCallback(Rollback);
        }
        Singleton<FxManager>.Instance.RemoveActivePool(this);
    }

    public void OnUseObject()
    {
        Singleton<FxManager>.Instance.AddActivePool(this);
    }

    public void PlayTrigger(string trigger)
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(PlayTriggerAsync(trigger));
        }
    }

    System.Collections.IEnumerator PlayTriggerAsync(string trigger)
    {
        yield return new WaitForEndOfFrame();
        m_Animator.SetTrigger(trigger);
    }

    public void EventAnimEnd()
    {
        PoolObject();
    }

    public void PauseFx()
    {
        m_AnimatorUpdateMode = m_Animator.updateMode;
        // Normal mode follows Time.timeScale, so the animation freezes while time is stopped; the
        // previous mode is saved for ResumeFx.
        m_Animator.updateMode = AnimatorUpdateMode.Normal;
    }

    public void ResumeFx()
    {
        m_Animator.updateMode = m_AnimatorUpdateMode;
    }

    public void Rollback(float mAmount)
    {
        Vector3 pos = transform.position;
        pos.x -= mAmount;
        transform.position = pos;
    }

}
