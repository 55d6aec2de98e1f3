/*
 * Runs the in-game pause popup: opening it freezes time, effects, hero and audio, and destroying
 * it restores them. It shows the best score, the music, sound and gore toggles, and progress on
 * the current challenge, redrawing the whole view after each toggle. Quit and Restart each ask for
 * confirmation, may show a one-time rate dialog, then count down a per-action counter that can
 * trigger a rewarded video before the score is saved. Quitting loads the navigation scene with a
 * loading window that leads to the main menu. Restarting closes the popup and restarts the level.
 */
using UnityEngine;
using DaltaZo;
using TMPro;
using UnityEngine.UI;
using RenneVan;

public class PausePopup : Window {

    [UnityEngine.Header("Localization")]
    public TextMeshProUGUI m_LabelTitle;
    public TextMeshProUGUI m_LabelHighscore;
    public TextMeshProUGUI m_LabelCurrentChallenge;
    public TextMeshProUGUI m_LabelSettings;
    public TextMeshProUGUI m_LabelMusic;
    public TextMeshProUGUI m_LabelMusicON;
    public TextMeshProUGUI m_LabelMusicOFF;
    public TextMeshProUGUI m_LabelSound;
    public TextMeshProUGUI m_LabelSoundON;
    public TextMeshProUGUI m_LabelSoundOFF;
    public TextMeshProUGUI m_LabelGore;
    public TextMeshProUGUI m_LabelGoreON;
    public TextMeshProUGUI m_LabelGoreOFF;
    public TextMeshProUGUI m_LabelAllComplete;
    [Header("Music Setting")]
    public GameObject m_MusicActive;
    public GameObject m_MusicInactive;

    [Header("Sound Setting")]
    public GameObject m_SoundActive;
    public GameObject m_SoundInactive;

    [Header("Gore Setting")]
    public GameObject m_GoreActive;
    public GameObject m_GoreInactive;

    [Header("Current Challenge")]
    public TextMeshProUGUI m_NameChallenge;
    public TextMeshProUGUI m_Description;
    public TextMeshProUGUI m_Amount;
    public Slider m_ProgressBar;
    public GameObject m_AllCompleteChallenge;
    public GameObject m_ChallengeInfo;
    public GameObject m_ChallengeTitle;

    [Header("Highscore")]
    public TextMeshProUGUI m_Highscore;

    // Completion variables
    int mFinalDone;
    int mFinalTodo;
    int mAddedAmount;
    /// <summary>
    /// Set in SetupPopup and used only there, so they hold the values from the last redraw.
    /// </summary>
    float mPercentCompletion;

    /// <summary>
    /// Records which action the rate dialog interrupted, so RateThisAppCallback knows whether to
    /// continue with quitting or restarting.
    /// </summary>
    bool m_QuitAfterRateThisApp;


    /// <summary>
    /// Stores the time scale in use before pausing, so PauseExit restores that value rather than a
    /// fixed 1.
    /// </summary>
    float m_OldTimeScale = 1f;

    // Window methods
    protected override void Start()
    {
        base.Start();
        // Pausing runs before the view is filled, so time and audio are already frozen when the
        // popup appears.
        PauseStart();
        SetupPopup();
        SetLocalization();
    }

    protected override void OnDestroy()
    {
        // Every way this window is destroyed passes through here, so the pause is undone even when
        // the popup closes through Quit or Restart.
        PauseExit();
        base.OnDestroy();
    }

    public override bool OnBackButton()
    {
        // The back button acts exactly like the Resume button.
        OnClick_Resume();
        return true;
    }

    void PauseStart()
    {
        GameplayManager.Instance.IsPause = true;
        AudioManager.Instance.SetSnapshot("Paused", 0f);
        // The old scale must be read before it is set to zero, or PauseExit would restore zero and
        // the game would stay frozen.
        m_OldTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        FxManager.Instance.PauseFx();
        Hero.Instance.OnPauseStart();
        AudioManager.Instance.PauseAllSound();
    }



    void PauseExit()
    {
        AudioManager.Instance.SetSnapshot("Unpaused", 0f);
        FxManager.Instance.ResumeFx();
        // On Quit or Restart, OnAccept has already set the scale to 1, but this line then restores
        // whatever scale was saved at pause time.
        Time.timeScale = m_OldTimeScale;
        Hero.Instance.OnPauseExit();
        AudioManager.Instance.ResumeAllSound();
    }

    void SetLocalization()
    {
        m_LabelTitle.text = LocalizationManager.Instance.GetString(LocID.id_Pause_Title);
        m_LabelHighscore.text = LocalizationManager.Instance.GetString(LocID.id_Pause_Highscore);
        // The heading uses the current challenge's name as a localization key.
        m_LabelCurrentChallenge.text = LocalizationManager.Instance.GetString(ChallengeManager.Instance.CurrentChallengeName);
        m_LabelSettings.text = LocalizationManager.Instance.GetString(LocID.id_Pause_Settings);
        m_LabelMusic.text = LocalizationManager.Instance.GetString(LocID.id_Settings_Music);
        m_LabelMusicON.text = LocalizationManager.Instance.GetString(LocID.id_Settings_On);
        m_LabelMusicOFF.text = LocalizationManager.Instance.GetString(LocID.id_Settings_Off);
        m_LabelSound.text = LocalizationManager.Instance.GetString(LocID.id_Settings_Sound);
        m_LabelSoundON.text = LocalizationManager.Instance.GetString(LocID.id_Settings_On);
        m_LabelSoundOFF.text = LocalizationManager.Instance.GetString(LocID.id_Settings_Off);
        m_LabelGore.text = LocalizationManager.Instance.GetString(LocID.id_Settings_Gore);
        m_LabelGoreON.text = LocalizationManager.Instance.GetString(LocID.id_Settings_On);
        m_LabelGoreOFF.text = LocalizationManager.Instance.GetString(LocID.id_Settings_Off);
        m_LabelAllComplete.text = LocalizationManager.Instance.GetString(LocID.id_Challenge_AllComplete);
    }

    void SetupPopup()
    {
        // Score
        m_Highscore.text = ProgressionManager.Instance.BestScore.ToString();
        
        // Settings
        m_SoundActive.SetActive(OptionsManager.Instance.SoundsActive);
        // Each setting has an "on" object and an "off" object, and exactly one of each pair is
        // shown.
        m_SoundInactive.SetActive(!OptionsManager.Instance.SoundsActive);
        m_MusicActive.SetActive(OptionsManager.Instance.MusicActive);
        m_MusicInactive.SetActive(!OptionsManager.Instance.MusicActive);
        m_GoreActive.SetActive(OptionsManager.Instance.GoreActive);
        m_GoreInactive.SetActive(!OptionsManager.Instance.GoreActive);

        // Challenge
        if (ChallengeManager.Instance.m_CurrentChallenge >= ChallengeManager.Instance.mChallengeList.Count)
        {
            // An index at or past the list count means every challenge is finished, so the "all
            // complete" panel replaces the title and details.
            m_AllCompleteChallenge.SetActive(true);
            m_ChallengeTitle.SetActive(false);
            m_ChallengeInfo.SetActive(false);
            m_Amount.text = string.Empty;
        }
        else
        {
            m_ChallengeInfo.SetActive(true);
            m_AllCompleteChallenge.SetActive(false);
            m_ChallengeTitle.SetActive(true);
            mFinalTodo = ChallengeManager.Instance.CurrentChallengeAmount;
            mFinalDone = ChallengeManager.Instance.CurrentCompletion();
            mAddedAmount = ChallengeManager.Instance.m_ChallengeAddedAmount;

            // Progress is counted from the added amount. With amount 15, completion 8 and added 5,
            // the bar gets (8-5)/(15-5) = 0.3 and the label reads "3 / 10".
            mPercentCompletion = (float)(mFinalDone - mAddedAmount) / (float)(mFinalTodo - mAddedAmount);
            if (mPercentCompletion > 1) { mPercentCompletion = 1; }

            // This clamp comes after the ratio is computed, so it only affects the label. With
            // completion 20, the ratio 1.5 is capped at 1 above and the label shows "10 / 10".
            if (mFinalDone > mFinalTodo) { mFinalDone = mFinalTodo; }
            m_Amount.text = string.Format("{0} / {1}", mFinalDone - mAddedAmount, mFinalTodo - mAddedAmount);
            m_ProgressBar.value = mPercentCompletion;
            m_Description.text = ChallengeManager.Instance.CurrentChallengeDescription;
            m_NameChallenge.text = LocalizationManager.Instance.GetString(ChallengeManager.Instance.CurrentChallengeName);
        }
    }

    public void OnClick_Sound()
    {
        // The inverted current value goes out as a message, and SetupPopup then re-reads
        // OptionsManager to redraw the toggle objects.
        MessageManager.Broadcast<bool>("EnableSound", !OptionsManager.Instance.SoundsActive);
        SetupPopup();
    }

    public void OnClick_Music()
    {
        MessageManager.Broadcast<bool>("EnableMusic", !OptionsManager.Instance.MusicActive);
        SetupPopup();
    }

    public void OnClick_Gore()
    {
        MessageManager.Broadcast<bool>("EnableGore", !OptionsManager.Instance.GoreActive);
        SetupPopup();
    }

    public void OnClick_Quit()
    {
        // Quitting only proceeds once the confirmation popup's accept callback fires.
        ConfirmationPopup.LoadPopup(QuitMessagePopupLoaded);
    }

    protected void QuitMessagePopupLoaded(ConfirmationPopup ao_Popup)
    {
        ao_Popup.SetInfoPopup(LocalizationManager.Instance.GetString(LocID.id_Quit_Title),
                             LocalizationManager.Instance.GetString(LocID.id_Quit_Text));
        ao_Popup.callback_Accept = OnAcceptQuit;
    }

    int ScoreMoney()
    {
        // Converts the run score to coins, with the cast truncating. A score of 1200 at a rate of
        // 0.05 gives 60 coins.
        int coins = (int)(ScoreManager.Instance.CurrentScore * ScoreManager.Instance.m_ScoreToCoinsConversion);
        return coins;
    }

    void SaveScore()
    {
        // The challenge reward is paid and the next challenge started only if the current one is
        // complete and still within the list.
        if(ChallengeManager.Instance.mChallengeComplete)
        {
            if(ChallengeManager.Instance.m_CurrentChallenge < ChallengeManager.Instance.mChallengeList.Count)
            {
                ProgressionManager.Instance.GoldCoin += ChallengeManager.Instance.CurrentChallengeReward;
                ChallengeManager.Instance.NextChallenge();
            }
        }

        // The coins picked up during the run and the coins earned from the score are both added to
        // the gold total.
        ProgressionManager.Instance.GoldCoin += GameplayManager.Instance.m_GoldCollected + ScoreMoney();
        // The previous run's score moves to LastScore before CurrentScore is overwritten with this
        // run's score.
        ProgressionManager.Instance.LastScore = ProgressionManager.Instance.CurrentScore;
        ProgressionManager.Instance.CurrentScore = ScoreManager.Instance.CurrentScore;

        if (ScoreManager.Instance.CurrentScore > ProgressionManager.Instance.BestScore)
        {
            ProgressionManager.Instance.BestScore = ScoreManager.Instance.CurrentScore;
        }
    }

    public void OnAcceptQuit()
    {
        // close any tutorial popup
        WindowsManager.Instance.RemoveWindow(WindowID.ID.TutorialPopup);
        // Time is resumed here so that the scene change, the ad and the rate dialog run at normal
        // speed.
        Time.timeScale = 1f;

        // When the rate dialog opens, quitting is postponed until RateThisAppCallback runs.
        if (RateThisApp())
        {
            m_QuitAfterRateThisApp = true;
        }
        else
        {
            GoToMainMenu();
        }
    }

    void GoToMainMenu()
    {
        // QuitCount counts down one per quit, and the ad check starts only once it reaches zero or
        // below.
        ProgressionManager.Instance.QuitCount--;

        if (ProgressionManager.Instance.QuitCount <= 0)
        {
            string zone = AdColonyManager.Instance.GetZoneID("Quit");

            if(AdColony.IsVideoAvailable(zone))
            {
                //revive player at max health
                ProgressionManager.Instance.DoRevive();
                // The counter is reset only when a video is actually shown, so if no video is
                // available, the next quit tries again.
                ProgressionManager.Instance.QuitCount = ProgressionManager.QUIT_COUNT;

                AdColony.OnVideoStarted = OnVideoStarted;
                AdColony.OnVideoFinished = OnMainMenuVideoFinished;
                AdColony.ShowVideoAd(zone);
            }
            else
            {
                // With no video, the same finishing path runs directly, passing true.
                OnMainMenuVideoFinished(true);
            }
        }
        else
        {
            OnMainMenuVideoFinished(true);
        }
    }

    void OnVideoStarted()
    {
        AudioManager.Instance.Pause(AudioID_Global.mu_result);
    }

    void OnMainMenuVideoFinished(bool i_Shown)
    {
        // Grounds are repooled and looping sounds stopped before the score is saved and the
        // windows are swapped for the loading window.
        GameplayManager.Instance.RepoolAllGrounds();
        StopSounds();
        SaveScore();
        WindowsManager.Instance.RemoveWindow(WindowID.ID.PausePopup);
        WindowsManager.Instance.RemoveWindow(WindowID.ID.HUDWindow);

        LoadingWindow.m_NextWindow = WindowID.ID.MainMenuWindow;
        WindowsManager.Instance.PushWindow(WindowID.ID.LoadingWindow);
        MessageManager.Broadcast("QuitGameplay");
        // The loading window is pushed before the scene loads, and it is told to open the main
        // menu next.
        Application.LoadLevelAsync("Navigation");
    }

    public void OnClick_Restart()
    {
        ConfirmationPopup.LoadPopup(RestartMessagePopupLoaded);
    }

    protected void RestartMessagePopupLoaded(ConfirmationPopup ao_Popup)
    {
        ao_Popup.SetInfoPopup(LocalizationManager.Instance.GetString(LocID.id_Restart_Title),
                             LocalizationManager.Instance.GetString(LocID.id_Restart_Text));
        ao_Popup.callback_Accept = OnAcceptRestart;
    }

    public void OnAcceptRestart()
    {
        WindowsManager.Instance.RemoveWindow(WindowID.ID.TutorialPopup);
        Time.timeScale = 1f;
        // Restart stops the looping sounds before any dialog, while Quit stops them later in
        // OnMainMenuVideoFinished.
        StopSounds();

        if (RateThisApp())
        {
            // Setting this to false makes the rate dialog's callback go on to GoToGame.
            m_QuitAfterRateThisApp = false;
        }
        else
        {
            GoToGame();
        }
    }

    void StopSounds()
    {
        if(AudioManager.Instance.IsPlaying(AudioID_Global.mu_chest))
            AudioManager.Instance.Stop(AudioID_Global.mu_chest);
        if (AudioManager.Instance.IsPlaying(AudioID_Global.mu_low_health_loop))
            AudioManager.Instance.Stop(AudioID_Global.mu_low_health_loop);
        if (AudioManager.Instance.IsPlaying(AudioID_Global.ui_low_healt))
            AudioManager.Instance.Stop(AudioID_Global.ui_low_healt);
    }

    void GoToGame()
    {
        // Works like GoToMainMenu but uses a separate restart counter, reset to RESTART_COUNT,
        // with the same ad zone.
        ProgressionManager.Instance.RestartCount--;

        if (ProgressionManager.Instance.RestartCount <= 0)
        {
            string zone = AdColonyManager.Instance.GetZoneID("Quit");

            if(AdColony.IsVideoAvailable(zone))
            {
                //revive player at max health
                ProgressionManager.Instance.DoRevive();
                ProgressionManager.Instance.RestartCount = ProgressionManager.RESTART_COUNT;

                AdColony.OnVideoStarted = OnVideoStarted;
                AdColony.OnVideoFinished = OnRestartVideoFinished;
                AdColony.ShowVideoAd(zone);
            }
            else
            {
                OnRestartVideoFinished(true);
            }
        }
        else
        {
            OnRestartVideoFinished(true);
        }
    }

    void OnRestartVideoFinished(bool i_Shown)
    {
        SaveScore();
        // The score is saved before the popup closes and the level restarts, so this run's results
        // are kept.
        CloseWindow(false);
        GameplayManager.Instance.RestartLvl();
    }

    public void OnClick_Resume()
    {
        // The pause flag is cleared before the window closes, and the broadcast tells listeners
        // that the pause has ended.
        GameplayManager.Instance.IsPause = false;
        CloseWindow(false);
        MessageManager.Broadcast<bool>("Pause", false);
    }

    bool RateThisApp()
    {
        if (ChallengeManager.Instance.ShowRateThisApp)
        {
            // The flag is cleared before the dialog is requested, so the dialog is offered at most
            // once for each time the flag is set. The return value says whether a dialog was
            // shown.
            ChallengeManager.Instance.ShowRateThisApp = false;
            return CoreFunctionalities.Instance.ShowRateThisAppDialog("Rate the App", "So, you enjoyed playing Blazing Bajirao? Take a moment to rate the game!", 
                "Rate this app", "No thanks", RateThisAppCallback);
        }
        return false;
    }

    void RateThisAppCallback(bool ab_Result)
    {
        // Whichever answer the player gives is stored, and then the interrupted quit or restart
        // goes ahead.
        ProgressionManager.Instance.RateThisAppDone = ab_Result;
        if (m_QuitAfterRateThisApp)
        {
            GoToMainMenu();
        }
        else
        {
            GoToGame();
        }
    }
}
