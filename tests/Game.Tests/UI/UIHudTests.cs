/*
 * Tests the HUD during a run of the Gameplay scene, along with the popups that follow a death. It
 * covers a pooled ChestReward that tracks its chest, the arrow, health, super attack and score
 * meters, the low-health music, pausing, combo scoring with pooled FxScore popups, and the result
 * popup's revive, retry and main menu paths. Load starts the scene behind StartLevelPopup, Run
 * presses Start and waits for the roar, and Die applies a deadly hit and waits for the result
 * popup. Time moves only through Host.Step and Host.Seconds, so each check waits the frames or
 * seconds needed before a change shows.
 */
using DaltaZo;
using RenneVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UIHudTests : EngineTest
    {
        [Fact]
        public void ChestRewardFollowsItsChestOnTheHudCanvasThenGoesBackToThePool()
        {
            // A camera tagged MainCamera, so Camera.main finds it, placed 10 units behind the z =
            // 0 plane the chest stands on.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0f, 0f, -10f);
            Sprite coin = new Sprite();
            // SetupReward for a coin chest must show this sprite, as the assertion after it
            // checks.
            GameplayScene.Set(SpriteManager.Instance, "m_Coin", coin);
            GameObject prefab;
            using (EngineHost.BuildingPrefab())
            {
                prefab = new GameObject("ChestReward", typeof(RectTransform));
                GameplayScene.Set(prefab.AddComponent<ChestReward>(), "m_Icon", UIMenuTests.Child(prefab, "Icon").AddComponent<Image>());
            }
            PoolManager pools = PoolManager.Instance;
            // The pool holds a single ChestReward, so getting the same object back at the end
            // proves the icon was returned to it.
            pools.m_Pools.Add(new PoolManager.PoolInfo { m_Name = "ChestReward", m_Prefab = prefab, m_Count = 1 });
            WindowsManager wm = UIMenuTests.Manager((WindowID.ID.HUDWindow, UIMenuTests.Prefab<HUDWindow>((w, go) => w.m_DeathFade = UIMenuTests.Child(go, "Fade"))));
            wm.PushWindow(WindowID.ID.HUDWindow);

            GameObject chestGo = new GameObject("Chest");
            chestGo.AddComponent<BoxCollider2D>();
            // The object stays inactive while Chest is added and set up, so Unity delays the
            // component's Awake until its fields and chest info are in place.
            chestGo.SetActive(false);
            Chest chest = chestGo.AddComponent<Chest>();
            GameplayScene.Set(chest, "m_ChestSprite", new[] { new GameObject("Closed"), new GameObject("Opened") });
            chest.m_ChestInfo = new Chest.ChestInfo { m_Type = Chest.RewardType.Coin };
            // The chest sits off centre, up and to the right, at the spot the test expects to
            // appear at 320, 180 on the HUD canvas. Moved to the origin, straight ahead of the
            // camera, the icon sits at the canvas centre.
            chestGo.transform.position = new Vector3(16f / 9f * 5f / 2f, 2.5f, 0f);
            chestGo.SetActive(true);
            Frames(1);

            // From the pool onto the HUD canvas: the reward's icon at the chest.
            GameObject icon = pools.GetObjectForType("ChestReward", false);
            // Placed under the "Windows_0" layer with worldPositionStays false, so its position
            // comes only from the anchoredPosition the reward sets.
            icon.transform.SetParent(wm.transform.Find("Windows_0"), false);
            icon.GetComponent<ChestReward>().SetupReward(chest);
            Assert.Same(coin, icon.GetComponentInChildren<Image>().sprite);
            // The position is checked a frame later because the icon follows the chest frame by
            // frame, as the move to the origin shows.
            Frames(1);
            RectTransform rt = (RectTransform)icon.transform;
            Assert.Equal(320f, rt.anchoredPosition.x, 1);
            Assert.Equal(180f, rt.anchoredPosition.y, 1);
            chestGo.transform.position = Vector3.zero;
            Frames(1);
            Assert.Equal(Vector2.zero, rt.anchoredPosition);

            // The chest gone, the icon is pooled again.
            Object.Destroy(chestGo);
            // Two frames pass for the reward to go back to the pool once its chest is destroyed.
            Frames(2);
            Assert.Same(icon, pools.GetObjectForType("ChestReward", true));
        }

        // The Gameplay scene loaded behind its start popup (intro already seen).
        static void Load()
        {
            Host.Reset();
            GameplayScene.Load(false);
            // Set before Host.Step runs the scene's first frame, so the scene opens on the start
            // popup.
            ProgressionManager.Instance.ShowIntroSequence = false;
            Host.Step(1);
        }

        // Start pressed, then the roar's clip ends: the run is on.
        static Hero Run()
        {
            ((StartLevelPopup)WindowsManager.Instance.GetWindow(WindowID.ID.StartLevelPopup)).OnClick_Start();
            // 1.2 seconds cover Start and the roar clip, and the check confirms the run has really
            // begun.
            Host.Seconds(1.2f);
            Assert.True(Hero.Instance.m_RoaredDone);
            return Hero.Instance;
        }

        [Fact]
        public void HudMetersLowHealthMusicAndPauseButton()
        {
            Load();
            HUDWindow hud = HUDWindow.Instance;
            // Starting values, hidden behind the paused start popup.
            Assert.False(hud.gameObject.activeSelf);
            // The starting state is 50 arrows, full health, a score of 0, an empty super attack
            // meter and the pause button showing paused.
            Assert.Equal("50", hud.m_ArrowAmount.text);
            Assert.Equal(1f, hud.m_HealthMeter.value);
            Assert.Equal("0", hud.m_Score.text);
            Assert.Equal(0f, hud.m_SuperAttackMeter.value);
            Assert.True(hud.m_PauseBtnAnimator.GetBool("Paused"));
            ProgressionManager.Instance.GoldCoin += 1000;
            // The extra 1000 gold lets the urumi be owned before the run starts.
            Assert.True(PowerupManager.Instance.Buy(ShopManager.ShopItemType.Urumi));
            Hero hero = Run();
            Assert.True(hud.gameObject.activeSelf);
            Assert.False(hud.m_PauseBtnAnimator.GetBool("Paused"));

            // Arrows: only a gain plays the gained animation.
            int fired = hud.m_ArrowAnimator.FiredTriggers.Count;
            // A loss of 1 changes the text without a trigger. The gain of 5 then takes 49 to 54
            // and fires exactly one trigger.
            GameplayManager.Instance.UpdateArrowAmount(-1);
            Assert.Equal("49", hud.m_ArrowAmount.text);
            Assert.Equal(fired, hud.m_ArrowAnimator.FiredTriggers.Count);
            GameplayManager.Instance.UpdateArrowAmount(5);
            Assert.Equal("54", hud.m_ArrowAmount.text);
            Assert.Equal(fired + 1, hud.m_ArrowAnimator.FiredTriggers.Count);

            SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.TowerArcherKilled);
            Assert.Equal(SuperAttackManager.Instance.SuperAttackMeterPercent, hud.m_SuperAttackMeter.value);

            // A hit to 25 %: the low-health loop replaces the game music, until health recovers.
            AudioManager audio = AudioManager.Instance;
            Assert.True(audio.IsPlaying(AudioID_Global.mu_game));
            // From a full meter, a melee hit of 75 leaves it at 0.25. That level starts the
            // low-health loop and its warning sound and stops the game music.
            hero.PlayerHit(HeroAttackZone.AttackType.Melee, 75);
            Assert.Equal(0.25f, hud.m_HealthMeter.value, 3);
            Assert.True(hud.m_PlayingLowHealth);
            Assert.True(audio.IsPlaying(AudioID_Global.mu_low_health_loop) && audio.IsPlaying(AudioID_Global.ui_low_healt));
            Assert.False(audio.IsPlaying(AudioID_Global.mu_game));
            // Leaving the chest room picks the music by the HUD's flag.
            audio.Stop(AudioID_Global.mu_low_health_loop);
            // The loop was stopped by hand first, so only the HUD's m_PlayingLowHealth flag can
            // make HandleExitChestRoomSound start it again.
            Object.FindObjectsOfType<LevelManager>()[0].HandleExitChestRoomSound();
            Assert.True(audio.IsPlaying(AudioID_Global.mu_low_health_loop));
            Assert.False(audio.IsPlaying(AudioID_Global.mu_game));
            // Healing 50 from the low level ends low health, stopping the loop and bringing back
            // the game music.
            hero.UpdatePlayerHealth(50);
            Assert.False(hud.m_PlayingLowHealth);
            Assert.False(audio.IsPlaying(AudioID_Global.mu_low_health_loop));
            Assert.True(audio.IsPlaying(AudioID_Global.mu_game));

            // The pause button opens the pause popup once.
            hud.OnClick_Pause();
            // The second call must not open a second PausePopup while the game is already paused.
            hud.OnClick_Pause();
            Assert.True(GameplayManager.Instance.IsPause);
            Assert.True(hud.m_PauseBtnAnimator.GetBool("Paused"));
            Assert.Single(WindowsManager.Instance.transform.Find("Popups_0").GetComponentsInChildren<PausePopup>());
            // One step passes so the popup is in place before Resume is pressed on it.
            Host.Step(1);
            ((PausePopup)WindowsManager.Instance.GetWindow(WindowID.ID.PausePopup)).OnClick_Resume();
            Assert.False(hud.m_PauseBtnAnimator.GetBool("Paused"));

            // Dying while low ends the low-health loop and brings no game music back.
            hero.UpdatePlayerHealth(-50);
            Assert.True(hud.m_PlayingLowHealth);
            hero.UpdatePlayerHealth(-100);
            Assert.False(audio.IsPlaying(AudioID_Global.mu_low_health_loop) || audio.IsPlaying(AudioID_Global.mu_game));
        }

        [Fact]
        public void ScoreTicksKillsWithMultipliersCombosAndFxScoreOnTheHud()
        {
            Load();
            Run();
            ScoreManager sm = ScoreManager.Instance;
            HUDWindow hud = HUDWindow.Instance;
            // About three ticks of 1 point a second, shown on the HUD; none while paused.
            int before = sm.CurrentScore;
            Host.Seconds(1f);
            // A range instead of an exact count allows for wherever the tick timer stands when the
            // second begins.
            Assert.InRange(sm.CurrentScore - before, 2, 4);
            Assert.Equal(sm.CurrentScore.ToString(), hud.m_Score.text);
            // Pausing stops the ticks. The kills below are scored by direct calls and do not need
            // time to run.
            GameplayManager.Instance.IsPause = true;
            before = sm.CurrentScore;
            Host.Seconds(1f);
            Assert.Equal(before, sm.CurrentScore);

            // Points x event multiplier (combo 2: 1.5, 3: 2, super: 3) x combo (+1 per 5 kills).
            Assert.Equal(15, sm.EnemyKilled(BaseEnemy.Type.Infantry, HeroAttackZone.AttackType.Melee, 2));
            Assert.Equal(20, sm.EnemyKilled(BaseEnemy.Type.Soldat, HeroAttackZone.AttackType.Melee, 3));
            Assert.Equal(30, sm.EnemyKilled(BaseEnemy.Type.Sergeant, HeroAttackZone.AttackType.Super, 1));
            Assert.Equal(20, sm.EnemyKilled(BaseEnemy.Type.Infantry, HeroAttackZone.AttackType.Drop, 1));
            Assert.Equal(30, sm.EnemyKilled(BaseEnemy.Type.Tower, HeroAttackZone.AttackType.Ranged, 1));
            Assert.Equal("x2", hud.m_ComboScore.text);
            Assert.Equal(60, sm.EnemyKilled(BaseEnemy.Type.Elephant, HeroAttackZone.AttackType.Ranged, 1));
            Assert.Equal((before + 175).ToString(), hud.m_Score.text);
            // A hit loses the combo.
            sm.LoseMultiplier(ScoreManager.LoseMultiplierEvent.HeroHitted);
            Assert.Equal("x1", hud.m_ComboScore.text);
            // The first kill after the loss is scored at x1, giving the same 30 the tower gave
            // before the combo rose.
            Assert.Equal(30, sm.EnemyKilled(BaseEnemy.Type.Tower, HeroAttackZone.AttackType.Ranged, 1));
            // So do 5 s without a kill, once not paused.
            for (int i = 0; i < 4; i++)
                sm.EnemyKilled(BaseEnemy.Type.Tower, HeroAttackZone.AttackType.Ranged, 1);
            // These four tower kills make five since the combo was lost, raising it to x2 again.
            // The hero is made invincible so no hit can drop the combo while time runs.
            Hero.Instance.Invincible = true;
            GameplayManager.Instance.IsPause = false;
            // After 4.9 seconds the combo still shows x2, and after 5.1 it shows x1, so it ends at
            // the 5 seconds without a kill.
            Host.Seconds(4.9f);
            Assert.Equal("x2", hud.m_ComboScore.text);
            Host.Seconds(0.2f);
            Assert.Equal("x1", hud.m_ComboScore.text);

            // FxScore: pooled, on the HUD, following its target until its clip ends.
            GameObject target = new GameObject("Target");
            // The target is 10 units in front of the camera and offset by 3 and 1, so the FxScore
            // lands away from the canvas centre.
            target.transform.position = Camera.main.transform.position + new Vector3(3f, 1f, 10f);
            sm.SpawnFxScore(target, 30);
            FxScore fx = hud.GetComponentInChildren<FxScore>();
            Assert.Equal("30", fx.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            // After one step the FxScore sits at the target's viewport position, mapped onto the
            // canvas as the offset from the centre times the screen size.
            Host.Step(1);
            Vector3 v = Camera.main.WorldToViewportPoint(target.transform.position);
            Vector2 expected = new Vector2((v.x - 0.5f) * Screen.width, (v.y - 0.5f) * Screen.height);
            Assert.True(Vector2.Distance(expected, ((RectTransform)fx.transform).anchoredPosition) < 0.01f);
            Host.Seconds(1f);
            // Once its clip has played, the FxScore is inactive and back under the pool's
            // transform.
            Assert.False(fx.gameObject.activeSelf);
            Assert.Same(PoolManager.Instance.transform, fx.transform.parent);
        }

        // The hero takes a deadly hit; its death sequence ends with the result popup.
        static ResultPopup Die(Hero hero)
        {
            // 1000 damage is far beyond the full meter, so the hit is deadly. Three seconds cover
            // the death sequence up to the result popup.
            hero.PlayerHit(HeroAttackZone.AttackType.Melee, 1000);
            Host.Seconds(3f);
            return (ResultPopup)WindowsManager.Instance.GetWindow(WindowID.ID.ResultPopup);
        }

        [Fact]
        public void ResultReviveThenRestartSavesAndReloadsGameplayThroughTheLoadingWindow()
        {
            Load();
            Hero hero = Run();
            Host.Seconds(1f);
            GameplayManager gm = GameplayManager.Instance;
            // The 7 gold collected is added to the gold total on retry, as the check further down
            // expects.
            gm.m_GoldCollected = 7;
            HUDWindow hud = HUDWindow.Instance;
            Assert.False(hud.m_DeathFade.activeSelf);
            ResultPopup result = Die(hero);
            int score = ScoreManager.Instance.CurrentScore;
            Assert.True(hud.m_DeathFade.activeSelf);
            Assert.Equal(score.ToString(), result.m_Score.text);
            // On this first run the best score shown equals the run's own score.
            Assert.Equal(score.ToString(), result.m_Highscore.text);
            Assert.Equal("Game Over", result.m_LabelTitle.text);
            Assert.True(result.m_ReviveButton.activeSelf);
            // The result popup stops time.
            Assert.Equal(0f, Time.timeScale);

            // Revive lifts the death fade and closes the popup.
            result.OnClick_Revive();
            // The fade lifts at once, but the popup is gone only after 1.2 seconds, by which time
            // time runs again.
            Assert.False(hud.m_DeathFade.activeSelf);
            Host.Seconds(1.2f);
            Assert.True(result == null);
            Assert.Equal(1f, Time.timeScale);
            result = Die(hero);

            // Retry: score and gold saved, then the loading window reloads Gameplay.
            score = ScoreManager.Instance.CurrentScore;
            int gold = ProgressionManager.Instance.GoldCoin;
            result.OnClick_Retry();
            Assert.Equal(score, ProgressionManager.Instance.CurrentScore);
            Assert.Equal(score, ProgressionManager.Instance.BestScore);
            // Gold grows by the 7 collected plus the score times m_ScoreToCoinsConversion,
            // truncated to an int.
            Assert.Equal(gold + 7 + (int)(score * ScoreManager.Instance.m_ScoreToCoinsConversion), ProgressionManager.Instance.GoldCoin);
            // Straight after retry the loading window is up and the HUD is closed, before any
            // scene has loaded.
            Assert.NotNull(WindowsManager.Instance.GetWindow(WindowID.ID.LoadingWindow));
            Assert.Null(WindowsManager.Instance.GetWindow(WindowID.ID.HUDWindow));
            // Gameplay reloads only once the loading window is shown.
            Host.Step(1);
            // One step later the host reports "Navigation" as the loaded level.
            Assert.Equal("Navigation", EngineHost.LoadedLevelName);
            Host.Seconds(1f);
            // A second later the old GameplayManager is destroyed and the new run waits at
            // StartLevelPopup. The loading window's static fields are back to None and null, so
            // the next load starts from nothing.
            Assert.True(gm == null);
            Assert.NotNull(WindowsManager.Instance.GetWindow(WindowID.ID.StartLevelPopup));
            Assert.Null(WindowsManager.Instance.GetWindow(WindowID.ID.LoadingWindow));
            Assert.Equal(SceneID.ID.None, LoadingWindow.m_NextScene);
            Assert.Null(LoadingWindow.m_AsyncOperation);
        }

        [Fact]
        public void ResultQuitSavesAndShowsTheMainMenuThroughTheLoadingWindow()
        {
            Load();
            // The main menu prefab is registered here because the quit path ends on
            // MainMenuWindow.
            WindowsManager.Instance.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = WindowID.ID.MainMenuWindow,
                m_Prefab = UIMenuTests.Prefab<MainMenuWindow>((w, go) => w.m_FacebookLabel = UIMenuTests.Label(go, "Facebook")) });
            ResultPopup result = Die(Run());
            int score = ScoreManager.Instance.CurrentScore;
            // Back does not resume a dead hero.
            Input.PressKey(KeyCode.Escape);
            Frames(1);
            Assert.NotNull(WindowsManager.Instance.GetWindow(WindowID.ID.ResultPopup));

            result.OnClick_MainMenu();
            Assert.Equal(score, ProgressionManager.Instance.CurrentScore);
            // Quitting leaves QuitCount one below QUIT_COUNT.
            Assert.Equal(ProgressionManager.QUIT_COUNT - 1, ProgressionManager.Instance.QuitCount);
            Host.Seconds(1f);
            Assert.True(result == null);
            Assert.True(GameplayManager.Instance == null);
            // The main menu lands on the "Windows_0" layer, the loading window is gone, its static
            // m_NextWindow is cleared, and time runs at normal speed.
            Assert.Same(WindowsManager.Instance.transform.Find("Windows_0"), WindowsManager.Instance.GetWindow(WindowID.ID.MainMenuWindow).transform.parent);
            Assert.Null(WindowsManager.Instance.GetWindow(WindowID.ID.LoadingWindow));
            Assert.Equal(WindowID.ID.None, LoadingWindow.m_NextWindow);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
