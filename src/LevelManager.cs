/*
 * Main-level ground streamer that chooses each new platform by difficulty tier, lock list and
 * height balance. Awake sets the static instance and mMainLevel, so the base class sends spawning
 * to PushPlatform and despawning to RemovePlatform. Start also registers Rollback with
 * GameplayManager. RemovePlatform counts passed blocks and moves up a tier when the next tier's
 * threshold is exceeded, appending the treasure-room platform. LateUpdate also records the index
 * of the platform under the Hero.
 */
using UnityEngine;
using System.Collections.Generic;
using RenneVan;
using DaltaZo;

public class LevelManager : GroundManager {
    [System.Serializable]
    public class LevelDifficulty{     
        public int m_BlockToAcheive;   
    	public List<int> m_AvailablePlatform;
    }
    public List<LevelDifficulty> m_DifficultySettings;

    [System.Serializable]
    public class LockPlatform
    {
        /// <summary>
        /// Platform index that PushPlatform excludes for m_TimeLocked more spawns.
        /// </summary>
        public int m_TimeLocked;
        public int m_PlatformIndex;
    }
    public List<LockPlatform> m_LockPlatform;

    private static LevelManager _instance;
    public int m_LoadedPlatform;
    public int mCurrentDifficulty;
    public int mBlockPassed;
    int mTreasureRoom = 12;

	public static LevelManager Instance 
    {
		get {
			return _instance;
		}
	}

    public override void Awake()
    {

        
        _instance = this;        
        mMainLevel = true;
        m_LoadedPlatform = 0;
    }
	public override void Start () {

        base.Start();

        GameplayManager.Instance.AddCallback(Rollback);
        
	}
	
	public override void LateUpdate () {
        
        if (!GameplayManager.Instance.IsPause)
        {    
            CheckPlatform ();
            GetPlayerPlatform();
        }
    }
    public override void PushPlatform() {        

        List<int> mAvailablePlatformList = new List<int>();

        bool mCanBeUsed = true;

      
        // Candidates are the current tier's platforms minus any index found in m_LockPlatform. If
        // all of them are locked, 15, 16 and 17 are used instead.
        for (int i = 0; i < m_DifficultySettings[mCurrentDifficulty].m_AvailablePlatform.Count; i++)
        {
            mCanBeUsed = true;
            for (int j = 0; j < m_LockPlatform.Count; j++)
            {
                if (m_DifficultySettings[mCurrentDifficulty].m_AvailablePlatform[i] == m_LockPlatform[j].m_PlatformIndex)
                {
                    mCanBeUsed = false;
                }                
            }

            if (mCanBeUsed)
            {
                mAvailablePlatformList.Add(m_DifficultySettings[mCurrentDifficulty].m_AvailablePlatform[i]);
            }
        }
        
        if (mAvailablePlatformList.Count == 0)
        {            
            mAvailablePlatformList.Add(15);
            mAvailablePlatformList.Add(16);
            mAvailablePlatformList.Add(17);
        }


        int mAddedPlatform;

        // Within ±5 of level the pick is uniform. Beyond that, candidates whose height would push
        // the total further in the same direction are dropped.
        if (mTotalNivelation > -5 && mTotalNivelation < 5)
        { 
            mAddedPlatform = mAvailablePlatformList[UnityEngine.Random.Range(0, mAvailablePlatformList.Count)];
        }
        else
        {


            float mAdd = 0;
            
            int mAddLast = 0;
            float mNivAdd = 1000;

            for (int i = 0; i < mAvailablePlatformList.Count; i++)
            {
                // A piece with no height entry counts as flat, not as the previous piece's height.
                mAdd = 0;
                for (int j = 0; j < Singleton<NivelationManager>.Instance.m_Nivelation.Count; j++)
                {
                    if (mAvailablePlatformList[i] == Singleton<NivelationManager>.Instance.m_Nivelation[j].m_PlatformIndex)
                    {
                        mAdd = Singleton<NivelationManager>.Instance.m_Nivelation[j].m_Nivelation;
                        j = Singleton<NivelationManager>.Instance.m_Nivelation.Count;
                    }
                }

                // Tracks the candidate that brings the total closest to zero; it is used only if
                // filtering leaves nothing. Example: a total of 7 with candidates of +3 and -4
                // keeps only -4 and picks it.
                if (Mathf.Abs(mTotalNivelation + mAdd) < mNivAdd )
                {
                    mNivAdd = Mathf.Abs(mTotalNivelation + mAdd);
                    mAddLast = mAvailablePlatformList[i];
                }

                if ((mTotalNivelation > 0 && mAdd > 0) || (mTotalNivelation < 0 && mAdd < 0))
                {
                    mAvailablePlatformList.RemoveAt(i);
                    i--;
                }

            }

            if (mAvailablePlatformList.Count > 0)
                mAddedPlatform = mAvailablePlatformList[UnityEngine.Random.Range(0, mAvailablePlatformList.Count)];
            else
                mAddedPlatform = mAddLast;
        }

        // Each spawn ages every lock by one and removes those that reach zero. This spawn's own
        // lock is added later by LockNewPlatform, so it starts with its full count.
        for (int i = 0; i < m_LockPlatform.Count; i++)
        {
            m_LockPlatform[i].m_TimeLocked -= 1;

            if (m_LockPlatform[i].m_TimeLocked <= 0)
            {
                m_LockPlatform.RemoveRange(i, 1);
                i--;
            }
        }
        // With the flat-ground cheat on, index 1000 ("Platform_Cheat") replaces the chosen piece;
        // the locks have already aged.
        if (!Singleton<CheatManager>.Instance.m_CheatFlatGround)
            AddPlatform(mAddedPlatform);
        else
        {
            AddPlatform(1000);
        }
    }

    public override void RemovePlatform()
    {
        base.RemovePlatform();
        mBlockPassed += 1;

        // Example: if tier 1 needs 10, passing the 11th block raises the tier, appends platform 12
        // and takes one off mBlockPassed.
        if (mCurrentDifficulty+1 < m_DifficultySettings.Count && mBlockPassed > m_DifficultySettings[mCurrentDifficulty + 1].m_BlockToAcheive)
        {
            mCurrentDifficulty += 1;

            AddPlatform(mTreasureRoom);

            mBlockPassed--;
        }
        GameplayManager.Instance.RemoveLevelTiles();
    }
    public override void LockNewPlatform(int _PlatformIndex, int _timeLocked)
    {  
        // Only a positive timeout creates a lock. Several locks for one index can coexist, and
        // each ages separately.
        if (_timeLocked > 0)
        {
            LockPlatform mLocker = new LockPlatform();
            mLocker.m_PlatformIndex = _PlatformIndex;
            mLocker.m_TimeLocked = _timeLocked;
            m_LockPlatform.Add(mLocker);
        }
    }

    private void GetPlayerPlatform()
    {
        foreach (Platform lPlatform in m_PlatformList)
        {
            // Takes the first platform in list order whose start and end x strictly bracket the
            // Hero. If none does, m_LoadedPlatform keeps its last value.
            if (Singleton<Hero>.Instance._transform.position.x > lPlatform._transform.position.x + lPlatform.StartPoint.x)
            {
                if (Singleton<Hero>.Instance._transform.position.x < lPlatform._transform.position.x + lPlatform.EndPoint.x)
                {
                    m_LoadedPlatform = lPlatform.mIndex;
                    break;
                }
            }
        }

       
    }

    public void HandleExitChestRoomSound()
    {
        HUDWindow lHUDWindow = WindowsManager.Instance.GetWindow(WindowID.ID.HUDWindow) as HUDWindow;

        if (lHUDWindow != null)
        {
            // Plays the low-health loop if the HUD flags it, otherwise the game music, then stops
            // the chest music if it is still playing.
            if(!lHUDWindow.m_PlayingLowHealth)
                RenneVan.AudioManager.Instance.Play(AudioID_Global.mu_game);

            if (lHUDWindow.m_PlayingLowHealth)
                RenneVan.AudioManager.Instance.Play(AudioID_Global.mu_low_health_loop);
        }

        if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest))
            AudioManager.Instance.Stop(AudioID_Global.mu_chest);
    }

    public void HandleEnterChestRoomSound()
    {
        if (!AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest))
            AudioManager.Instance.Play(AudioID_Global.mu_chest);
    }

    public void ChangeDifficulty(int _difficulty)
    {
        // Moves by a relative step clamped to the valid tiers, then sets mBlockPassed to that
        // tier's threshold, as if the tier had just been entered.
        mCurrentDifficulty += _difficulty;



        if (mCurrentDifficulty > m_DifficultySettings.Count -1)
            mCurrentDifficulty = m_DifficultySettings.Count -1;

        if (mCurrentDifficulty < 0)
            mCurrentDifficulty = 0;

        mBlockPassed = m_DifficultySettings[mCurrentDifficulty].m_BlockToAcheive;
      
    }
}
