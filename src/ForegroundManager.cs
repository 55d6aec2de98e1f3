/*
 * Parallax foreground layer driven by camera motion. While the game runs on a Normal device level,
 * each LateUpdate slides every spawned piece left by a share of the camera's horizontal move.
 * Pieces that pass the mirror of the spawn x are destroyed. The whole layer is also shifted
 * vertically by a bounded share of the camera's vertical move. At random intervals it pulls a
 * piece named m_ForegroundName plus a number from the pool, avoiding the numbers used just before.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForegroundManager : MonoBehaviour
{
    private static ForegroundManager _instance;
    private Transform _transform;
    
    public string m_ForegroundName           = "Foreground_";
    /// <summary>
    /// Count of variants; ids are drawn from 1 to this value.
    /// </summary>
    public int mForeground_Type              = 2;

    public float mPercentageMovement         = 0.5f;

    public float m_Y_Axis_Buffer             = 5.0f;
    public float m_Y_Axis_PercentageMovement = 0.1f;

    /// <summary>
    /// Vertical offset from the start height, kept within plus or minus m_Y_Axis_Buffer.
    /// </summary>
    private float mCurrentAxisY              = 0.0f;

    private Vector3 mOriginPos;
    public Vector3 mSpawnPos;

    private List<GameObject> m_ForegroundList = new List<GameObject>();

    public float mMinSpawnTime               = 1.0f;
    public float mRandomSpawnTime            = 1.5f;
    private float mTimeTODO                  = 0.0f;
    private float mTimeDone                  = 0.0f;

    /// <summary>
    /// Recently used ids, newest first.
    /// </summary>
    private List<int> m_LockForeground = new List<int>();

    public static ForegroundManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        _transform = transform;
    }

    // Use this for initialization
    void Start()
    {
        mOriginPos = _transform.localPosition;
        SetRandomTime();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Singleton<ApplicationManager>.Instance.m_DeviceLevel == ApplicationManager.DeviceLevel.Normal &&
            Time.timeScale > 0.0f &&
            GameplayManager.Instance.IsPause == false &&
            Hero.Instance.IsDead == false)
        {
            Move_X();
            Move_Y();

            mTimeDone += Time.deltaTime;
            if (mTimeDone > mTimeTODO)
            {
                SetRandomTime();

                SpawnForeground();
            }
        }
    }

    private void SetRandomTime()
    {
        // Float Random.Range includes both ends, so the defaults wait 1 to 2.5 seconds.
        mTimeTODO = mMinSpawnTime + UnityEngine.Random.Range(0.0f, mRandomSpawnTime);
        mTimeDone = 0.0f;
    }

    private void SpawnForeground()
    {
        bool find    = false;
        int found_id = 0;
        // Rerolls until the id is not locked; the trim below keeps the lock list shorter than
        // mForeground_Type, so a free id remains and the loop ends, and with the default 2 the ids
        // alternate.
        while (find == false)
        {
            find = true;
            found_id  = UnityEngine.Random.Range(1, mForeground_Type+1);
            for (int i=0; i<m_LockForeground.Count; i++)
            {
                if (found_id == m_LockForeground[i])
                {
                    find = false;
                    i = m_LockForeground.Count;
                }
            }
        }


        m_LockForeground.Insert(0, found_id);
        if (m_LockForeground.Count > 2 || m_LockForeground.Count >= mForeground_Type)
            m_LockForeground.RemoveAt(m_LockForeground.Count - 1);
            
        string foreground_name = m_ForegroundName;
        foreground_name+=found_id.ToString();

        GameObject go = PoolManager.Instance.GetObjectForType(foreground_name, false);
        go.transform.parent = _transform;
        go.transform.localPosition = mSpawnPos;
        
        m_ForegroundList.Add(go);
    }

    private void Move_X()
    {
        Vector3 tmpPos;
        for (int i=0; i<m_ForegroundList.Count; i++)
        {
            tmpPos = m_ForegroundList[i].transform.localPosition;
            tmpPos.x -= CameraManager.Instance.LastFrameMove.x * mPercentageMovement;

            // The i-- makes up for Remove shifting the next piece into slot i.
            if (tmpPos.x < -mSpawnPos.x)
            {
                GameObject go = m_ForegroundList[i];
                m_ForegroundList.Remove(go);
                Destroy(go);
                i--;
            }
            else
                m_ForegroundList[i].transform.localPosition = tmpPos;

            
        }
    }

    private void Move_Y()
    {
        // Subtracted so the layer moves against the camera; with a buffer of 5 the offset stops at
        // 5 or -5.
        mCurrentAxisY -= CameraManager.Instance.LastFrameMove.y * m_Y_Axis_PercentageMovement;
        if (mCurrentAxisY > m_Y_Axis_Buffer)
            mCurrentAxisY = m_Y_Axis_Buffer;
        if (mCurrentAxisY < -m_Y_Axis_Buffer)
            mCurrentAxisY = -m_Y_Axis_Buffer;

        Vector3 tmpPos = _transform.localPosition;
        tmpPos.y = mCurrentAxisY + mOriginPos.y;
        _transform.localPosition = tmpPos;
    }
}
