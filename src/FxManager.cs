/*
 * Persistent singleton that spawns pooled effects and keeps the list of active FXPool instances,
 * so they can be paused, resumed, triggered by type or all sent back. ShowFX takes an object from
 * the pool named after the FxType, parents it and resets its local transform. It then registers
 * the object and can hook its rollback and fire an animator trigger. A nonzero delay routes the
 * same call through a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FxManager : Singleton<FxManager> 
{
    /// <summary>
    /// Member names double as pool keys through ToString, so renaming one changes which pool is
    /// looked up.
    /// </summary>
    public enum FxType
    {
        fxNoBlood,
        fxBlood,
        fxSlash,
        fxEnemySpear,
        fxArrow,
        fxArrowFlames,
        fxEnemyArrow_Destroyed,
        fxJump,
        fxEnemyBlock,
        fxBajiraoHurt,
        fxSpecial,
        fxTuto,
        fxShieldExplode,
        FxScore,
    };

    /// <summary>
    /// Filled by FXPool.OnUseObject and emptied by its pool and destroy paths.
    /// </summary>
    private List<FXPool> m_ListActiveFX;

	public override void Awake () 
    {
		base.Awake ();
        GameObject.DontDestroyOnLoad(this);
        m_ListActiveFX = new List<FXPool>();
	}

    public void PauseFx()
    {
        for (int i=0; i<m_ListActiveFX.Count; i++)
        {
            m_ListActiveFX[i].PauseFx();
        }
    }

    public void ResumeFx()
    {
        for (int i = 0; i < m_ListActiveFX.Count; i++)
        {
            m_ListActiveFX[i].ResumeFx();
        }
    }

    public GameObject ShowFX(FxType type, Transform parent, Vector3 position, bool rollback = false, float delay = 0.0f, string trigger = "")
    {
        if (parent == null)
        {
            return null;
        }

        // Only an exact 0 shows the effect now; a delayed call returns null, so the caller gets no
        // handle on the later effect.
        if (delay == 0f)
        {
            GameObject go = Singleton<PoolManager>.Instance.GetObjectForType(type.ToString(), true);

            if (go == null)
                return null;

            go.SetActive(true);
            go.transform.SetParent(parent);
            go.transform.localPosition = position;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

            FXPool fxpool = go.GetComponent<FXPool>();
            fxpool.OnUseObject();
            if (rollback == true)
            {
                GameplayManager.Instance.AddCallback(fxpool.Rollback);
            }

            if (!string.IsNullOrEmpty(trigger))
            {
                fxpool.PlayTrigger(trigger);
            }

            return go;
        }
        else
        {
            // If parent is destroyed during the wait, the null check at the top of ShowFX ends the
            // call.
            StartCoroutine(DelayFX(delay, type, parent, position, rollback, trigger));
        }

        return null;
    }

    IEnumerator DelayFX(float waitTime, FxType type, Transform parent, Vector3 position, bool rollback, string trigger)
    {
        yield return new WaitForSeconds(waitTime);

        ShowFX(type, parent, position, rollback, 0f, trigger);
    }

    public void AddActivePool(FXPool _fx)
    {
        m_ListActiveFX.Add(_fx);
    }

    public void RemoveActivePool(FXPool _fx)
    {
        m_ListActiveFX.Remove(_fx);
    }

    public void CallTriggerForFXType(FxType type, string trigger)
    {
        for (int i=0; i<m_ListActiveFX.Count; i++)
        {
            if (m_ListActiveFX[i].m_Type == type)
            {
                m_ListActiveFX[i].PlayTrigger(trigger);
            }
        }
    }

    public void StopAllActiveFX()
    {
        // Also cancels pending delayed effects.
        StopAllCoroutines();

        // Walks backwards because PoolObject removes the entry from this list.
        for (int i=m_ListActiveFX.Count-1; i>=0; i--)
        {
            m_ListActiveFX[i].PoolObject();
        }
    }
}
