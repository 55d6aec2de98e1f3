/*
 * Streams platforms along the x axis around a target transform, which is the Hero. m_PlatformList
 * runs from oldest to newest. Each LateUpdate, unless the game is paused, CheckPlatform drops the
 * front platform once the target is more than mDistanceSpawn past its end, and appends one when
 * the back platform's end is less than mDistanceSpawn ahead. New platforms come from PoolManager
 * by name and are placed so that their StartPoint meets the previous EndPoint. On the main level,
 * subclasses take over spawning and despawning through the PushPlatform, RemovePlatform and
 * LockNewPlatform hooks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GroundManager : MonoBehaviour
{
	public Platform m_FirstPlatform;
	public Transform m_PlatformHolder;
	public Transform m_Target;
	[HideInInspector]
	public List<Platform> m_PlatformList = new List<Platform>();
	public string m_PlatformName = "Platform_";
    [HideInInspector]
    public bool mMainLevel;
    public int mPlatform_Type = 2;
    public float mDistanceSpawn = 32f;
    public float mTotalNivelation;
    //LEVEL TINT
    public Gradient m_levelTint;
    public Material m_GroundMat;
    public Material m_GroundEdge;
    bool m_ActiveTutorial;

    /// <summary>
    /// Returns each listed platform to the pool except the first platform, which is matched by
    /// instance ID. The list keeps its entries afterwards.
    /// </summary>
    public void RepoolAllPlatform()
    {
        foreach (Platform platform in m_PlatformList) {

            if (m_FirstPlatform == null || (m_FirstPlatform != null && platform.GetInstanceID() != m_FirstPlatform.GetInstanceID())) {
			
				if (platform != null) {
					
					Singleton<PoolManager>.Instance.PoolObject(platform.gameObject);
				}
			} 
		}

	}
    public virtual void Awake() {
        

    }

	public virtual void Start () {		
        // The list is recreated with the first platform at index 0, because AddPlatform positions
        // each new piece against the last entry.
        m_Target = Singleton<Hero>.Instance._transform;

        m_PlatformList = new List<Platform>();
		m_PlatformList.Add (m_FirstPlatform);
        GameplayManager.Instance.RegisterGroundManager(this);

        if (m_FirstPlatform != null)
        {            
            // The ground path's first two shared materials are cached for SetGradientTint. Because
            // they are shared, the tint reaches every renderer that uses them.
            MeshRenderer mr = m_FirstPlatform._GroundPath.GetComponent<MeshRenderer>();

            m_GroundMat = mr.sharedMaterials[0];
            m_GroundEdge = mr.sharedMaterials[1];
        }

        SetGradientTint();      
    }


	public virtual void LateUpdate () {
        
        if (!GameplayManager.Instance.IsPause)        
            CheckPlatform ();
		
	}
    public void CheckPlatform() {

        if (m_PlatformList.Count > 0 && m_PlatformList[0]._transform != null) {
            // Example: with mDistanceSpawn 32, a front platform at x 0 whose EndPoint.x is 20 is
            // removed once the target passes x 52.
            if ((m_Target.position.x - (m_PlatformList[0]._transform.position.x + m_PlatformList[0].EndPoint.x)) > mDistanceSpawn) {

                GameObject oldestPlatform = m_PlatformList[0].gameObject;
                m_PlatformList.Remove(m_PlatformList[0]);

                // The first platform is destroyed rather than pooled; every later platform goes
                // back to PoolManager.
                if (m_FirstPlatform != null && oldestPlatform.GetInstanceID() == m_FirstPlatform.gameObject.GetInstanceID())
                {
                    Destroy(oldestPlatform);
                }
                else
                {
                    Singleton<PoolManager>.Instance.PoolObject(oldestPlatform);
                }

                if (mMainLevel)
                    RemovePlatform();
            }
        }

		if (m_PlatformList.Count > 0) {

			if (m_PlatformList.Count > (m_PlatformList.Count - 1)) {
				if (m_PlatformList [m_PlatformList.Count - 1] != null && m_PlatformList [m_PlatformList.Count - 1]._transform != null) {
                    if ((m_PlatformList[m_PlatformList.Count - 1]._transform.position.x + m_PlatformList[m_PlatformList.Count - 1].EndPoint.x) - m_Target.position.x < mDistanceSpawn) {

                        // A pending tutorial step on the main level forces that platform and turns
                        // enemies off. The first ordinary spawn after it clears m_ActiveTutorial
                        // and turns enemies back on two seconds later.
                        int lPlatformIndex = Singleton<TutorialManager>.Instance.GetNextTutorialStepToShow();

                        if (mMainLevel && lPlatformIndex!=TutorialManager.INVALID_ID)
                        {
                            m_ActiveTutorial = true;
                            Singleton<EnemyManager>.Instance.IsActive = false;
                            AddPlatform(lPlatformIndex);      
                        }
                        else
                        {
                            if (m_ActiveTutorial)
                            {
                                m_ActiveTutorial = false;
                                StartCoroutine(ActivateEnemiesDelayed());                                
                            }

                            if (!mMainLevel)
                                AddPlatform();
                            else
                                PushPlatform();
                        }
                    }
				}
			}
		}
	}

    IEnumerator ActivateEnemiesDelayed()
    {
        yield return new WaitForSeconds(2f);

        Singleton<EnemyManager>.Instance.IsActive = true;
    }

    public void AddPlatform(int mFixPlatform = 0){

        Singleton<TutorialManager>.Instance.SetPlatformShown(mFixPlatform);

		// The integer Random.Range excludes its upper bound, so this picks from 1 to
		// mPlatform_Type; with the default of 2 it gives 1 or 2.
		int platformIndex = Random.Range (1, mPlatform_Type + 1);

        if (mFixPlatform != 0)
        {
            platformIndex = mFixPlatform;
        }


        string lName = m_PlatformName; 
		// Indices below 10 get a leading zero: 7 gives "Platform_07", 12 gives "Platform_12".
		if (platformIndex < 10) {
			lName += "0" + platformIndex.ToString ();
		} else
			lName += platformIndex.ToString ();

        // Index 1000 and indices 100 to 200 override the numbered name; for example, 150 gives
        // "Platform_Tutorial_150".
        if (mFixPlatform == 1000)
            lName = m_PlatformName + "Cheat";

        if (mFixPlatform >= 100 && mFixPlatform <= 200)
        {                        
            lName = m_PlatformName + "Tutorial_" + mFixPlatform;
        }

        GameObject lGameObject = Singleton<PoolManager>.Instance.GetObjectForType (lName, false);

		Platform lPlatform = lGameObject.GetComponent<Platform> ();
		lPlatform._transform.parent = m_PlatformHolder;
		// Aligns the new StartPoint with the last platform's EndPoint in x and y, while z stays at
		// the last platform's value. Example: last platform at x 40 with EndPoint.x 20, and a new
		// StartPoint.x of -10, places the new one at x 70.
		Vector3 position = m_PlatformList [m_PlatformList.Count - 1]._transform.position;
        position.x += (m_PlatformList[m_PlatformList.Count - 1].EndPoint.x - lPlatform.StartPoint.x);
        position.y += (m_PlatformList[m_PlatformList.Count - 1].EndPoint.y - lPlatform.StartPoint.y);
        lPlatform._transform.position = position;
        m_PlatformList.Add (lPlatform);
        if (mMainLevel)
        {
            // mTotalNivelation is the running height drift that LevelManager.PushPlatform tries to
            // hold near zero.
            mTotalNivelation += lPlatform.Nivelation;
            LockNewPlatform(mFixPlatform, lPlatform.mTimeOut);
        }
	}

    public virtual void LockNewPlatform(int _PlatformIndex, int _timeLocked)
    {
        
    }
    public virtual void PushPlatform()
    {
    }
    public virtual void RemovePlatform()
    {
    }

    public void PoolDoneLoading()
    {
        
        if (!mMainLevel)
            m_FirstPlatform.PoolOnStart();

    }
    

    /// <summary>
    /// Shifts every listed platform left by mAmount, so their spacing is kept.
    /// </summary>
    public virtual void Rollback(float mAmount)
    {
        foreach (Platform lPlatform in m_PlatformList)
        {
            Vector3 pos = lPlatform._transform.position;
            pos.x -= mAmount;
            lPlatform._transform.position = pos;
        }
    }

    public virtual void SetGradientTint()
    {
        Color lColor = m_levelTint.Evaluate(Singleton<EnemyManager>.Instance.GetGameFactor());
                        
        m_GroundMat.SetColor("_Color", lColor );
        m_GroundEdge.SetColor("_Color", lColor);
    }
}
