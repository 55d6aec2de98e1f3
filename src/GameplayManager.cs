/*
 * Per-level controller reached through the static Instance set in Awake. Start resets challenge
 * state, builds the HUD hidden, pauses, and shows the start-level popup; LevelStart or the end of
 * the intro sequence unpauses and starts the hero's roar. During play it tracks gold and arrows
 * and pauses with a popup when the app resumes or regains focus. It also shows results on death,
 * reloads through the Navigation scene, and searches ahead of the hero for solid ground to respawn
 * on. RollBackLevel shifts tagged objects and registered callbacks left by a given amount.
 */
using UnityEngine;
using DaltaZo;
using RenneVan;
using System.Collections.Generic;
using System;

public class GameplayManager : MonoBehaviour
{
    #region Private/Protected Members
    /// <summary>
    /// Receives the distance shifted along x by RollBackLevel.
    /// </summary>
    public delegate void Callback(float amount);

    static GameplayManager _instance;
    public static GameplayManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool m_win = false;
    private bool m_isPause = false;
    /// <summary>
    /// The setter also refreshes the HUD pause button when a HUD exists.
    /// </summary>
    public bool IsPause
    {
        get
        {
            return m_isPause;
        }
        set
        {
            m_isPause = value;
            if (HUDWindow.Instance != null)
                HUDWindow.Instance.RefreshPauseBtnAnim();
        }
    }
    private HUDWindow m_HudWindow;

    public int m_GoldCollected;

    public bool m_FinishLoading = false;
    #endregion

    #region Public Members
    [HideInInspector]
    public float mProgression = 0.0f;

    [HideInInspector]
    public bool mRevive = false;

    /// <summary>
    /// Multicast delegate built by AddCallback and RemoveCallback; it is null while nothing is
    /// registered, hence the check in RollBackLevel.
    /// </summary>
    Callback Callbacks;
    #endregion


    #region Properties, Mono
    [Range(0f, 100f)]
    public float m_TowerArrowSpeed = 10f;
    [Range(0f, 100f)]
    public static float m_TriggerArrowSpeed = 7.5f;

    /// <summary>
    /// ChestManager reads this count to weight arrow rewards.
    /// </summary>
    public int      m_ArrowAmount               = 50;
    private List<GroundManager> m_GroundList         = new List<GroundManager>();

    public float mProgressionPerTiles           = 0.5f;

    private List<string> m_RollbackTags      = new List<string>();

    public void Awake()
    {
        _instance = this;

        m_FinishLoading = false;
            
        // Cleared first so the list holds just these three tags.
        m_RollbackTags.Clear();
        m_RollbackTags.Add("Enemy");
        m_RollbackTags.Add("Arrow");
        m_RollbackTags.Add("Player");
    }

    // Use this for initialization
    void Start()
    {
        IntroScreen();
        m_GoldCollected = 0;

        ChallengeManager.Instance.ResetBattleVars();
        ChallengeManager.Instance.mChallengeComplete = false;

        // Pushed and then fetched so its meters can be set before it is hidden until LevelStart.
        WindowsManager.Instance.PushWindow(WindowID.ID.HUDWindow, 0, null, "Windows", 0);
        m_HudWindow = WindowsManager.Instance.GetWindow(WindowID.ID.HUDWindow) as HUDWindow;
        m_HudWindow.UpdateArrowAmount(m_ArrowAmount, true);
        m_HudWindow.UpdateHealthMeter(1.0f);
        m_HudWindow.SetScore(0);
        m_HudWindow.UpdateSuperAttackMeter(0.0f);
        m_HudWindow.gameObject.SetActive(false);

        Input.multiTouchEnabled = false;

        GameplayManager.Instance.IsPause = true;

        WindowsManager.Instance.PushWindow(WindowID.ID.StartLevelPopup, 0, null, "Popups", 0);

        // First tint pass after 0.1 s; SetLevelTint then reschedules itself every second.
        Invoke("SetLevelTint", 0.1f);
    }


    void OnDestroy()
    {
        Input.multiTouchEnabled = true;

        // Music is stopped only while the AudioManager singleton still exists.
        if (!AudioManager.IsDestroyed())
        {
            if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_game))
                AudioManager.Instance.Stop(AudioID_Global.mu_game);

            if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_ambiance))
                AudioManager.Instance.Stop(AudioID_Global.mu_ambiance);
        }
    }

    public void OnApplicationPause(bool i_Pause)
    {
        // On return from the background, pauses and opens the pause popup unless a pause, result
        // or start popup is already up.
        if (!i_Pause &&
            (WindowsManager.Instance.GetWindow(WindowID.ID.PausePopup) as PausePopup) == null &&
            (WindowsManager.Instance.GetWindow(WindowID.ID.ResultPopup) as ResultPopup) == null &&
            (WindowsManager.Instance.GetWindow(WindowID.ID.StartLevelPopup) as StartLevelPopup) == null)
        {

            GameplayManager.Instance.IsPause = true;

            WindowsManager.Instance.PushWindow(WindowID.ID.PausePopup, 0, null, "Popups", 0);

            MessageManager.Broadcast<bool>("Pause", true);
        }
    }

    public void OnApplicationFocus(bool i_Focus)
    {
        // Same as OnApplicationPause, run when focus comes back.
        if (i_Focus &&
            (WindowsManager.Instance.GetWindow(WindowID.ID.PausePopup) as PausePopup) == null &&
            (WindowsManager.Instance.GetWindow(WindowID.ID.ResultPopup) as ResultPopup) == null &&
            (WindowsManager.Instance.GetWindow(WindowID.ID.StartLevelPopup) as StartLevelPopup) == null)
        {
            GameplayManager.Instance.IsPause = true;

            WindowsManager.Instance.PushWindow(WindowID.ID.PausePopup, 0, null, "Popups", 0);

            MessageManager.Broadcast<bool>("Pause", true);
        }
    }

    public void LevelStart()
    {
        m_HudWindow.gameObject.SetActive(true);

        // With the intro on, the unpause waits for OnIntroSequenceOver.
        if(ProgressionManager.Instance.ShowIntroSequence)
        {
            OptionsManager.Instance.StartIntroSequence(m_HudWindow.transform);
        }
        else
        {
            IsPause = false;
            Hero.Instance.StartRoar();
        }
    }

    public void OnIntroSequenceOver()
    {
        IsPause = false;
        // Cleared so later starts skip the intro.
        ProgressionManager.Instance.ShowIntroSequence = false;
        Hero.Instance.StartRoar();
    }

    void ShowStartLevelPopups()
    {
    }

    void IntroScreen()
    {
    }

    public void OutroScreen(WindowID.ID _NextScreen)
    {
    }



    public void AddAmountCoins(int amount)
    {
        m_GoldCollected += amount;
    }

    public void PlayerDied()
    {
        ShowResultScreen();
    }

    void ShowResultScreen()
    {
        // Paused before the music stops and the result popup opens.
        GameplayManager.Instance.IsPause = true;
        
        if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest))
            AudioManager.Instance.Stop(AudioID_Global.mu_chest);

        if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_game))
            AudioManager.Instance.Stop(AudioID_Global.mu_game);

        if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_ambiance))
            AudioManager.Instance.Stop(AudioID_Global.mu_ambiance);

        WindowsManager.Instance.PushWindow(WindowID.ID.ResultPopup, 0, null, "Popups", 0);
    }


    public void RestartLvl()
    {
        // Grounds go back to the pool and m_NextScene is set before the Navigation scene loads.
        GameplayManager.Instance.RepoolAllGrounds();
        ChallengeManager.Instance.ResetBattleVars();

        LoadingWindow.m_NextScene = SceneID.ID.Gameplay;
        WindowsManager.Instance.RemoveWindow(WindowID.ID.HUDWindow, 0);
        WindowsManager.Instance.PushWindow(WindowID.ID.LoadingWindow, 0, null, "Windows", 0);
        Application.LoadLevelAsync("Navigation");

    }

    /// <summary>
    /// Looks for a stretch of ground ahead of the hero. Rays start 25 units above the hero and
    /// reach 50 down. A window of four rays at x offsets (mCurrentBuffer + i) * mSpawnOffset, for i
    /// from 0 to 3, is accepted only if all four hit a platform, and the spawn point is where ray 1
    /// lands. With an offset of 2.5, the first window tests +0, +2.5, +5 and +7.5.
    /// </summary>
    public void RespawnPlayer()
    {
        mRevive = true;

        ProgressionManager.Instance.DoRevive();

        float mRayDist = 50.0f;
        float mSpawnOffset = 2.5f;
        int mBufferGround = 3;

        int mCurrentBuffer = 0;
        Vector3 mSpawnPosition = Vector3.zero;
        Vector3 mHeroPos = Vector3.zero;
        Vector3 rayPos = Vector3.zero;

        mHeroPos.x = Hero.Instance._transform.position.x;
        mHeroPos.y = Hero.Instance._transform.position.y + mRayDist / 2.0f;
        mHeroPos.z = Hero.Instance._transform.position.z;
        mSpawnPosition.z = mHeroPos.z;

        bool find = false;
        while (find == false)
        {
            find = true;
            for (int i = 0; i < mBufferGround + 1; i++)
            {
                rayPos = mHeroPos;
                rayPos.x += (mCurrentBuffer + i) * mSpawnOffset;
                RaycastHit2D hit;
                // The mask holds both layers, so a ray stops on whichever it meets first.
                hit = Physics2D.Raycast(rayPos, -Vector2.up, mRayDist, (1 << Hero.m_LAYER_PLATFORM) | (1 << Hero.m_LAYER_DEATHPIT));

                if (hit.collider != null)
                {
                    if (hit.collider.gameObject.layer == Hero.m_LAYER_PLATFORM)
                    {
                        // Only the second ray sets the spawn point; a value left by a failed
                        // window is overwritten by the next success, since success needs ray 1 on
                        // a platform too.
                        if (i == 1)
                        {
                            mSpawnPosition.x = hit.point.x;
                            mSpawnPosition.y = hit.point.y;
                        }
                    }
                    else if (hit.collider.gameObject.layer == Hero.m_LAYER_DEATHPIT)
                    {
                        find = false;
                    }
                }
                else
                {
                    find = false;
                }

                // Setting i past the end leaves the for loop once a window fails.
                if (!find)
                    i = mBufferGround + 1;
            }

            mCurrentBuffer++;

            // If not find any ground free, decreases the Space between spawn section and the player
            if (mCurrentBuffer > 20)
            {
                // After 21 windows fail, the search starts over with the step cut by 0.5: 2.5,
                // 2.0, 1.5, 1.0, then 0.5 falls below 1 and the level restarts.
                mCurrentBuffer = 0;
                mSpawnOffset -= 0.5f;

                if (mSpawnOffset < 1.0f)
                {
                    find = true;
                    RestartLvl();
                    // The level reloads, so there is no ground to respawn the hero on.
                    return;
                }
            }
        }

        Hero.Instance.doRespawn(mSpawnPosition);
    }


    public void RegisterGroundManager(GroundManager _ground)
    {
        m_GroundList.Add(_ground);
    }

    /// <summary>
    /// Reschedules itself each second, so tints keep being refreshed through the level.
    /// </summary>
    public void SetLevelTint()
    {
        foreach (GroundManager data in m_GroundList)
        {
            data.SetGradientTint();
        }

        Invoke("SetLevelTint", 1.0f);
    }

    public void RepoolAllGrounds()
    {
        foreach (GroundManager data in m_GroundList)
        {
            data.RepoolAllPlatform();
        }
    }

    public void RemoveLevelTiles()
    {
    }

    #endregion

    #region Public FCT
    public void AddCallback(Callback callback)
    {
        Callbacks += callback;
    }
    public void RemoveCallback(Callback callback)
    {
        Callbacks -= callback;
    }
    /// <summary>
    /// Moves every active object tagged Enemy, Arrow or Player left by mAmount, then lets
    /// registered callbacks such as FXPool.Rollback apply the same shift.
    /// </summary>
    public void RollBackLevel(float mAmount)
    {
        for (int i = 0; i < m_RollbackTags.Count; ++i)
        {
            GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(m_RollbackTags[i]);
            foreach (GameObject taggedObject in taggedObjects)
            {
                Vector3 p = taggedObject.transform.position;
                p.x -= mAmount;
                taggedObject.transform.position = p;
            }
        }

        if (Callbacks != null)
        {
            Callbacks(mAmount);
        }
    }

    /// <summary>
    /// The amount may be negative; the HUD gets true only on a gain, and the empty sound plays only
    /// when the count lands exactly on 0.
    /// </summary>
    public void UpdateArrowAmount(int amount)
    {
        m_ArrowAmount						+= amount;
        m_HudWindow.UpdateArrowAmount(m_ArrowAmount, amount > 0);

        if (m_ArrowAmount == 0)
        {
            AudioManager.Instance.Play(AudioID_Global.ba_arrow_empty);
        }
    }

    public bool IsInTutorial()
    {
        // The tutorial counts as running while its popup window exists.
        return WindowsManager.Instance.GetWindow(WindowID.ID.TutorialPopup) != null;
    }
    #endregion
}
