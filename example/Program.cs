// The start: loads the launcher on the stand-in engine, goes to the main menu and plays the engine's and the player's
// part through the menu's windows and a run, printing each step, one line per game second of the run and each notable
// event. Exits 1 on any exception the engine counted, 2 unless the main menu is reached again at the end.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DaltaZo;

public static class Program
{
	/// <summary>
	/// The main loop's bound is 60 * 240 = 14400 host steps. If the main menu has not come back by
	/// then, s_Done stays false and Main returns 2.
	/// </summary>
	const int MaxFrames = 60 * 240;

	/// <summary>
	/// s_Kills counts every kill for the final tally. s_Fought is the count Play's give-up test
	/// reads, and Press sets it back to 2 on revive, so the player needs two more kills before
	/// stopping again.
	/// </summary>
	static int s_Kills, s_Fought, s_Chests, s_Hits, s_Deaths, s_Shots, s_Supers;
	static bool s_Paused, s_Revived, s_Restarted, s_GiveUp, s_Quit, s_Done;
	/// <summary>
	/// The -1 starting values mean "not yet": the first Tap passes its 0.3 s gate, and
	/// s_RestartTime is taken on the first playable frame after a restart.
	/// </summary>
	static float s_LastTap = -1f, s_Since, s_RestartTime = -1f, s_RunStart, s_FootstepsFrom;
	/// <summary>
	/// Starting s_Second at -1 makes the first Report of a run print its status line straight away,
	/// since (int)Time.time is never -1.
	/// </summary>
	static int s_Second = -1, s_LastArrows, s_Footsteps;
	static bool s_ElephantHeard, s_Step3;
	static HashSet<BaseEnemy.Type> s_KilledTypes = new HashSet<BaseEnemy.Type>();
	static HashSet<PropsSelector> s_Props = new HashSet<PropsSelector>();
	static float s_LastHealth;
	static string s_LastState = "";
	/// <summary>
	/// Each set holds the objects already reported, so each death, chest, icon or arrow target is
	/// counted or acted on once. s_Dead drops an enemy seen alive again, so its next death counts
	/// too.
	/// </summary>
	static HashSet<BaseEnemy> s_Dead = new HashSet<BaseEnemy>();
	static HashSet<Chest> s_Opened = new HashSet<Chest>();
	static HashSet<ChestReward> s_Icons = new HashSet<ChestReward>();
	static HashSet<BaseEnemy> s_ShotAt = new HashSet<BaseEnemy>();
	/// <summary>
	/// These hold the popups seen on the last frame. A change is what starts a print and the
	/// one-second wait before pressing.
	/// </summary>
	static Window s_Popup, s_Challenge;
	static GameplayManager s_Gameplay;
	/// <summary>
	/// These read private fields by reflection: the hero's state machine in HeroState, and the
	/// object a score pop-up is attached to in Popup.
	/// </summary>
	static FieldInfo s_StateField = typeof(Hero).GetField("m_StateMachine", BindingFlags.Instance | BindingFlags.NonPublic);
	static FieldInfo s_PopupTarget = typeof(FxScore).GetField("m_TargetGo", BindingFlags.Instance | BindingFlags.NonPublic);

	static int Main()
	{
		// Each run saves into a fresh folder under the temp path, so it starts from an empty save.
		// The folder is deleted once the loop ends.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		// A fixed seed makes the engine's random choices repeat from run to run.
		UnityEngine.Random.InitState(7);
		Host.Reset();
		Host.OnEvent = (target, method) =>
		{
			if (method == "RateThisAppResult")
			{
				Print("rate this app: declined");
			}
			// Every footstep event adds one. Report prints the count and zeroes it every 10 s of
			// game time.
			s_Footsteps += method == "OnFootstep" ? 1 : 0;
		};
		LauncherScene.Load();
		GameplayScene.Register();

		// The player's save: gold earned earlier, to spend in the shop.
		ProgressionManager.Instance.GoldCoin += 1500;
		Print("launcher: " + ProgressionManager.Instance.GoldCoin + " gold in the save");
		WindowsManager.Instance.PushWindow(WindowID.ID.BackgroundWindow);
		((BackgroundWindow)Open(WindowID.ID.BackgroundWindow)).FadeIn(WindowID.ID.MainMenuWindow);
		Menu();

		// Each frame runs Step, then Report, then Play. Report therefore logs what the step
		// changed before the player reacts to it, and the quit check comes last.
		for (int frame = 0; frame < MaxFrames && !s_Done; frame++)
		{
			Host.Step();
			Report();
			Play();
			// s_Quit is only set in Play after the restart. Seeing the main menu open after that
			// ends the loop as a success.
			if (s_Quit && Open(WindowID.ID.MainMenuWindow) != null)
			{
				s_Done = true;
				Print("main menu again (scene " + EngineHost.LoadedLevelName + ")");
			}
		}
		Directory.Delete(Application.persistentDataPath, true);
		Print(string.Format("run over: {0} kills, {1} chests, {2} hits, {3} deaths, {4} arrows shot, {5} super attacks, revived {6}, restarted {7}; {8} exceptions",
			s_Kills, s_Chests, s_Hits, s_Deaths, s_Shots, s_Supers, s_Revived, s_Restarted, EngineHost.ExceptionCount));
		// Exceptions are checked first, so a run that reached the menu still exits 1 if the engine
		// counted any exception.
		if (EngineHost.ExceptionCount > 0)
		{
			return 1;
		}
		if (!s_Done)
		{
			Print("the run did not reach its end");
			return 2;
		}
		return 0;
	}

	static void Print(string line)
	{
		// The stamp is game time, six wide with two decimals: 3.5 prints as "[  3.50s]".
		Console.WriteLine(string.Format("[{0,6:F2}s] {1}", Time.time, line));
	}

	static Window Open(WindowID.ID id)
	{
		// The destroyed check comes before Instance is read, because asking for the singleton
		// between scenes would make a new one. A destroyed manager gives null, the same as a
		// closed window.
		return WindowsManager.IsDestroyed() ? null : WindowsManager.Instance.GetWindow(id);
	}

	static string HeroState()
	{
		// The hero's current state object is cast to Hero.HeroState and turned into its name.
		// Report and Play compare these names as strings.
		DRAVATRO_StateMachine.StateMachine sm = (DRAVATRO_StateMachine.StateMachine)s_StateField.GetValue(Hero.Instance);
		return ((Hero.HeroState)sm.CurrentState).ToString();
	}

	// One line per game second, and the events seen since the last frame.
	static void Report()
	{
		// Between scenes (the loading window) the game's singletons are not asked for: that would make new ones.
		if (GameplayManager.Instance == null || HUDWindow.Instance == null)
		{
			return;
		}
		Hero hero = Hero.Instance;
		// A new GameplayManager means a new run or scene. Arrows are re-baselined, and health is
		// set to 0 so that this frame cannot count as a hit, since health is never below 0.
		if (s_Gameplay != GameplayManager.Instance)
		{
			s_Gameplay = GameplayManager.Instance;
			s_LastArrows = s_Gameplay.m_ArrowAmount;
			s_LastHealth = 0f;
		}
		string state = HeroState();
		// States are edge-detected, so a super attack or a death is counted once, on the frame the
		// state is entered.
		if (state != s_LastState)
		{
			if (state == "SuperAttack" || state == "FlyingSuperAttack")
			{
				s_Supers++;
				Print("super attack");
			}
			if (state == "Dead")
			{
				s_Deaths++;
				// The death cause is a 20-unit ray down from the hero against the death-pit layer
				// only. A hit means a fall; anything else is reported as health running out.
				Print(Physics2D.Raycast(hero._transform.position, Vector2.down, 20f, 1 << Hero.m_LAYER_DEATHPIT).collider != null ? "death: fell into a pit" : "death: health at 0");
			}
			s_LastState = state;
		}
		// Truncating to int gives one line per whole second: going from 3.98 to 4.01 prints once,
		// for second 4.
		if ((int)Time.time != s_Second)
		{
			s_Second = (int)Time.time;
			List<string> windows = new List<string>();
			foreach (WindowID.ID id in Enum.GetValues(typeof(WindowID.ID)))
			{
				if (Open(id) != null)
				{
					windows.Add(id.ToString());
				}
			}
			Vector3 p = hero._transform.position;
			// An empty combo label is shown as x1.
			string multiplier = HUDWindow.Instance.m_ComboScore.text;
			Print(string.Format("{0,-11} x {1,5:F1} y {2,5:F1}  health {3,3}  arrows {4,2}  score {5,5} ({6})  combo step {7}  platforms {8}  enemies {9}  windows {10}",
				state, p.x, p.y, hero.CurrentPlayerHealth, GameplayManager.Instance.m_ArrowAmount, ScoreManager.Instance.CurrentScore,
				multiplier == "" ? "x1" : multiplier, hero.ComboStep, LevelManager.Instance.m_PlatformList.Count,
				EnemyManager.Instance.EnemiesList.Count, string.Join(",", windows)));
		}
		Window challenge = Open(WindowID.ID.ChallengeCompletePopup);
		// The assignment sits inside the test. A newly opened popup prints once, and a closed
		// popup resets s_Challenge to null without printing, so the next one prints again.
		if (challenge != s_Challenge && (s_Challenge = challenge) != null)
		{
			Print("challenge complete: " + ChallengeManager.Instance.CurrentChallengeDescription);
		}
		foreach (BaseEnemy enemy in UnityEngine.Object.FindObjectsOfType<BaseEnemy>())
		{
			if (!enemy.IsDead)
			{
				s_Dead.Remove(enemy);
			}
			else if (s_Dead.Add(enemy))
			{
				s_Kills++;
				s_Fought++;
				s_KilledTypes.Add(enemy.m_Type);
				// This records whether any kill came while attacking at combo step 3. It is one of
				// the conditions Play checks before the player stops.
				s_Step3 |= state == "Attack" && hero.ComboStep == 3;
				Print("kill: " + enemy.m_Type + Popup(enemy) + (state == "Attack" ? " at combo step " + hero.ComboStep : "") + " (score " + ScoreManager.Instance.CurrentScore + ", super meter " + SuperAttackManager.Instance.SuperAttackMeterPercent.ToString("P0") + ")");
			}
		}
		// This toggles on each change of the clip's playing state, so only starts and stops are
		// printed.
		if (RenneVan.AudioManager.Instance.IsPlaying(RenneVan.AudioID_Global.en_elephant) != s_ElephantHeard)
		{
			s_ElephantHeard = !s_ElephantHeard;
			Print(s_ElephantHeard ? "elephant in view: en_elephant plays" : "elephant gone: en_elephant stops");
		}
		// Only props not present last frame print their active children. Replacing the set forgets
		// props that are gone.
		HashSet<PropsSelector> props = new HashSet<PropsSelector>(UnityEngine.Object.FindObjectsOfType<PropsSelector>());
		foreach (PropsSelector prop in props)
		{
			if (!s_Props.Contains(prop))
			{
				foreach (Transform variant in prop.transform)
				{
					if (variant.gameObject.activeSelf)
					{
						Print("props: " + variant.name + " placed at " + prop.transform.parent.name + " of " + prop.transform.parent.parent.name);
					}
				}
			}
		}
		s_Props = props;
		// The footstep window starts when Menu presses play and restarts every 10 s of game time.
		if (Time.time >= s_FootstepsFrom + 10f)
		{
			Print("footsteps: " + s_Footsteps + " in the last 10 s, ba_run " + (RenneVan.AudioManager.Instance.IsPlaying(RenneVan.AudioID_Global.ba_run) ? "playing" : "silent"));
			s_Footsteps = 0;
			s_FootstepsFrom = Time.time;
		}
		foreach (Chest chest in UnityEngine.Object.FindObjectsOfType<Chest>())
		{
			// A chest counts as opened once its BoxCollider2D is disabled.
			if (!chest.GetComponent<BoxCollider2D>().enabled && s_Opened.Add(chest))
			{
				s_Chests++;
				Print("chest: " + chest.m_ChestInfo.m_Amount + " " + chest.m_ChestInfo.m_Type);
			}
		}
		HashSet<ChestReward> icons = new HashSet<ChestReward>(UnityEngine.Object.FindObjectsOfType<ChestReward>());
		foreach (ChestReward icon in icons)
		{
			if (!s_Icons.Contains(icon))
			{
				Print("chest icon: " + icon.GetComponentInChildren<UnityEngine.UI.Image>().sprite.name + " on " + icon.transform.parent.name);
			}
		}
		s_Icons = icons;
		// A drop in health while the hero is alive counts as a hit. The drop to 0 at death is not
		// counted.
		if (hero.CurrentPlayerHealth < s_LastHealth && !hero.IsDead)
		{
			s_Hits++;
			Print("hit: health " + hero.CurrentPlayerHealth);
		}
		s_LastHealth = hero.CurrentPlayerHealth;
		int arrows = GameplayManager.Instance.m_ArrowAmount;
		// A shot is any drop in the arrow count. Picking arrows up raises the count silently, and
		// two arrows lost in one frame count as one shot.
		if (arrows < s_LastArrows)
		{
			s_Shots++;
			Print("arrow shot, " + arrows + " left");
		}
		s_LastArrows = arrows;
	}

	// The player: presses the popups' buttons, pauses once, fights, then stops playing until the hero dies.
	static void Play()
	{
		if (GameplayManager.Instance == null)
		{
			return;
		}
		Hero hero = Hero.Instance;
		// The first open popup in this order is the one handled.
		Window popup = Open(WindowID.ID.StartLevelPopup) ?? Open(WindowID.ID.TutorialPopup) ?? Open(WindowID.ID.ConfirmationPopup) ?? Open(WindowID.ID.PausePopup) ?? Open(WindowID.ID.ResultPopup);
		if (popup != s_Popup)
		{
			s_Popup = popup;
			// The wait uses unscaled time, which keeps advancing when Time.timeScale is 0, so a
			// popup that stops game time is still pressed after one second.
			s_Since = Time.unscaledTime;
			if (popup != null)
			{
				Print("popup: " + popup.GetType().Name + (popup is TutorialPopup ? " \"" + ((TutorialPopup)popup).m_Text.text + "\"" : ""));
			}
		}
		if (popup != null)
		{
			if (Time.unscaledTime - s_Since >= 1f)
			{
				Press(popup);
			}
			// While any popup is open the player does nothing else.
			return;
		}
		if (GameplayManager.Instance.IsPause || hero.IsDead || !hero.m_RoaredDone)
		{
			return;
		}
		if (s_Restarted)
		{
			if (s_RestartTime < 0f)
			{
				s_RestartTime = Time.time;
			}
			// Six game seconds into the restarted run, pause is pressed with s_Quit set. Press
			// then chooses Quit on the pause popup, and Main ends once the menu shows.
			if (!s_Quit && Time.time - s_RestartTime > 6f)
			{
				s_Quit = true;
				Print("pause pressed");
				HUDWindow.Instance.OnClick_Pause();
				return;
			}
		}
		// Once per process, 16 s after play was pressed, the app loses pause and focus for 10
		// steps, then gets them back.
		if (!s_Paused && Time.time - s_RunStart > 16f)
		{
			s_Paused = true;
			Print("application paused and resumed");
			EngineHost.ApplicationPause(true);
			EngineHost.ApplicationFocus(false);
			Host.Step(10);
			EngineHost.ApplicationPause(false);
			EngineHost.ApplicationFocus(true);
			return;
		}
		// The player stops fighting only once all of these hold: four kills, a chest, a shot if
		// the bow is owned, a super if the urumi is owned, a combo-step-3 kill, and a Tower and an
		// Elephant killed. The hero then stands until killed.
		if (!s_GiveUp && s_Fought >= 4 && s_Chests >= 1 && (s_Shots >= 1 || !PowerupManager.Instance.IsBowActive) && (s_Supers >= 1 || !PowerupManager.Instance.IsUrumiActive)
			&& s_Step3 && s_KilledTypes.Contains(BaseEnemy.Type.Tower) && s_KilledTypes.Contains(BaseEnemy.Type.Elephant))
		{
			s_GiveUp = true;
			Print("the player stops playing");
		}
		if (!s_GiveUp)
		{
			Fight(hero);
		}
	}

	// The score pop-up shown for the enemy, if any.
	static string Popup(BaseEnemy enemy)
	{
		foreach (FxScore popup in UnityEngine.Object.FindObjectsOfType<FxScore>())
		{
			// The pop-up belonging to this enemy is the FxScore whose private target is the
			// enemy's object. Its text is appended after " +".
			if ((GameObject)s_PopupTarget.GetValue(popup) == enemy.gameObject)
			{
				return " +" + popup.GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
			}
		}
		return "";
	}

	static void Press(Window popup)
	{
		if (popup is StartLevelPopup)
		{
			Print("start pressed");
			((StartLevelPopup)popup).OnClick_Start();
		}
		else if (popup is TutorialPopup)
		{
			Print("tap to go on");
			Host.Tap();
		}
		else if (popup is ResultPopup)
		{
			ResultPopup result = (ResultPopup)popup;
			Print("result: score " + result.m_Score.text + ", best " + result.m_Highscore.text);
			// The first result popup revives and lets fighting resume. Every later one retries,
			// which starts the restart and quit sequence in Play.
			if (!s_Revived)
			{
				s_Revived = true;
				s_GiveUp = false;
				s_Fought = 2;
				Print("revive");
				result.OnClick_Revive();
			}
			else
			{
				s_Restarted = true;
				Print("restart");
				result.OnClick_Retry();
			}
		}
		else if (popup is ConfirmationPopup)
		{
			Print("yes pressed: \"" + ((ConfirmationPopup)popup).m_TitleLabel.text + "\"");
			((ConfirmationPopup)popup).OnClick_Accept();
		}
		else if (s_Quit)
		{
			Print("quit pressed");
			((PausePopup)popup).OnClick_Quit();
		}
		else
		{
			Print("resume pressed");
			((PausePopup)popup).OnClick_Resume();
		}
	}

	// ---- the menus, through their buttons

	// Steps until the window is open and shown (its fade in done).
	static T Wait<T>(WindowID.ID id) where T : Window
	{
		// The wait takes up to 600 steps for the window to open, then half a second more for its
		// fade. If it never opens, the cast of null returns null.
		for (int i = 0; i < 600 && Open(id) == null; i++)
		{
			Host.Step();
		}
		Host.Seconds(0.5f);
		return (T)Open(id);
	}

	// A ButtonMultiple pressed and released where it was pressed.
	static void Click(ButtonMultiple button)
	{
		// One event is used for both down and up. Its dragging flag is false, so ButtonMultiple
		// fires its m_OnClick.
		PointerEventData e = new PointerEventData();
		button.OnPointerDown(e);
		button.OnPointerUp(e);
		Host.Seconds(0.4f);
	}

	static string OnOff(bool on)
	{
		return on ? "on" : "off";
	}

	static void Menu()
	{
		MainMenuWindow menu = Wait<MainMenuWindow>(WindowID.ID.MainMenuWindow);
		Print(string.Format("main menu (scene {0}): {1}, {2}, {3}, {4}, Facebook {5}", EngineHost.LoadedLevelName, menu.m_LabelBtnPlay.text,
			menu.m_LabelBtnSettings.text, menu.m_LabelBtnChallenge.text, menu.m_LabelBtnShop.text, menu.m_FacebookLabel.text));

		// Settings: the toggles, help, credits, the Facebook login and logout.
		menu.OnClick_Settings();
		OptionPopup options = Wait<OptionPopup>(WindowID.ID.OptionPopup);
		OptionsManager opt = OptionsManager.Instance;
		// Each toggle is pressed twice, so the settings end as they started. Both states are
		// printed.
		for (int i = 0; i < 2; i++)
		{
			options.OnClick_Sound();
			options.OnClick_Music();
			options.OnClick_Gore();
			Print(string.Format("settings: sound {0}, music {1}, gore {2} (icons: sound {3})", OnOff(opt.SoundsActive), OnOff(opt.MusicActive),
				OnOff(opt.GoreActive), OnOff(options.m_SoundActive.activeSelf)));
		}
		options.OnClick_Help();
		HelpPopup help = Wait<HelpPopup>(WindowID.ID.HelpPopup);
		Print("help: " + help.m_ParentPanels.childCount + " pages");
		ScrollRect scroll = help.m_ScrollRectHelper.ScrollRect;
		PointerEventData drag = new PointerEventData { button = PointerEventData.InputButton.Left, pressPosition = new Vector2(300f, 150f), position = new Vector2(300f, 150f) };
		help.m_ScrollRectHelper.OnBeginDrag(drag);
		// The helper and the ScrollRect both get every drag event, as they would from the event
		// system.
		scroll.OnBeginDrag(drag);
		for (int i = 0; i <= 6; i++)
		{
			// The finger moves left, then holds still before it lifts.
			drag.delta = new Vector2(i < 6 ? -50f : 0f, 0f);
			drag.position += drag.delta;
			scroll.OnDrag(drag);
			Host.Step();
		}
		help.m_ScrollRectHelper.OnEndDrag(drag);
		scroll.OnEndDrag(drag);
		// Two seconds are left for the helper to settle on a page before it is read.
		Host.Seconds(2f);
		// CurrentPanel counts from 0, so 1 is added to print the page number.
		Print("help: page dragged to page " + (help.m_ScrollRectHelper.CurrentPanel + 1) + ", dot " + Dot(help) + " lit");
		help.OnClick_OK();
		Host.Seconds(0.5f);
		Print("help: OK, main menu in front " + (Open(WindowID.ID.MainMenuWindow) == menu));
		options.OnClick_Credits();
		CreditsWindow credits = Wait<CreditsWindow>(WindowID.ID.CreditsWindow);
		Host.Seconds(2f);
		Print("credits: scrolled " + ((RectTransform)credits.m_Scroller.transform).anchoredPosition.y.ToString("F0"));
		credits.OnClick_Back();
		Host.Step();
		Print("credits: back, closed " + (Open(WindowID.ID.CreditsWindow) == null));
		// The first press logs in and the second logs out, with both labels printed each time.
		for (int i = 0; i < 2; i++)
		{
			options.OnClick_Facebook();
			Host.Step();
			Print("facebook: logged in " + FacebookManager.Instance.IsUserLoggedIn() + ", settings label " + options.m_FacebookLabel.text + ", menu label " + menu.m_FacebookLabel.text);
		}
		options.OnClick_OK();
		Host.Step();

		// The challenge list: share (a login first, as the player is logged out), then OK.
		menu.OnClick_Challenge();
		ChallengePopup challenges = Wait<ChallengePopup>(WindowID.ID.ChallengePopup);
		ChallengePanel[] panels = challenges.mGrid.GetComponentsInChildren<ChallengePanel>();
		// The list is indexed by m_ChallengeComplete, so the current challenge's panel is the one
		// at that position.
		Print("challenges: " + panels.Length + " listed, current \"" + panels[ChallengeManager.Instance.m_ChallengeComplete].m_Name.text + "\" " + panels[ChallengeManager.Instance.m_ChallengeComplete].m_Amount.text);
		for (int i = 0; i < 2; i++)
		{
			Click(challenges.m_FacebookBtn);
			Print("challenges: share pressed, logged in " + FacebookManager.Instance.IsUserLoggedIn() + ", share button disabled " + challenges.m_FacebookBtn.disabled);
		}
		challenges.OnClick_OK();
		Host.Step();

		// The shop: the bow and the urumi from the save's gold, then a health pack with none left.
		menu.OnClick_Shop();
		ShopWindow shop = Wait<ShopWindow>(WindowID.ID.ShopWindow);
		ShopItemPanel[] items = shop.GetComponentsInChildren<ShopItemPanel>();
		foreach (ShopManager.ShopItemType item in new[] { ShopManager.ShopItemType.Bow, ShopManager.ShopItemType.Urumi, ShopManager.ShopItemType.HealthPack })
		{
			// Panels are picked by enum value, which relies on the shop's panels being in
			// ShopItemType order.
			ShopItemPanel panel = items[(int)item];
			Click(panel.GetComponent<ButtonMultiple>());
			// The description is read between the two clicks, so it holds what the first click
			// shows. The second click answers it.
			string asked = panel.m_LabelDescription.text;
			Click(panel.GetComponent<ButtonMultiple>());
			Print(string.Format("shop: {0} for {1}: \"{2}\" -> {3}, gold {4}", panel.m_LabelTitle[0].text, panel.m_LabelCoins[0].text, asked,
				panel.GetPanelState(), shop.m_LabelGold.text));
		}
		Print("shop: bow " + (PowerupManager.Instance.IsBowActive ? "owned" : "not owned") + ", urumi " + (PowerupManager.Instance.IsUrumiActive ? "owned" : "not owned"));
		shop.OnClick_Back();
		Host.Step();
		Print("shop: back, closed " + (Open(WindowID.ID.ShopWindow) == null));

		Print("play pressed");
		menu.OnClick_Play();
		// The run clock used by the 16 s pause and the footstep window both start at the play
		// press.
		s_RunStart = s_FootstepsFrom = Time.time;
	}

	static int Dot(HelpPopup help)
	{
		// The result is the 1-based index of the lit dot; with no dot lit, FindIndex gives -1 and
		// this returns 0.
		return Array.FindIndex(help.m_Dots, d => d.sprite == help.m_SpriteDot_ACTIVE) + 1;
	}

	static void Fight(Hero hero)
	{
		Vector3 p = hero._transform.position;
		// Pits come first: while grounded, a pit ahead is jumped over before any enemy is
		// considered.
		if (hero.IsGround && PitAhead(p))
		{
			Print("jump over a pit");
			Host.SwipeUp();
			return;
		}
		// A super attack is swiped only at a full meter, on the ground, outside slow motion, with
		// at least one enemy visible.
		if (SuperAttackManager.Instance.SuperAttackMeterPercent == 1f && hero.IsGround && !SlowMoManager.Instance.IsActive && Visible() > 0)
		{
			Host.SwipeRight();
			return;
		}
		BaseEnemy target = null;
		foreach (BaseEnemy enemy in EnemyManager.Instance.EnemiesList)
		{
			float d = enemy.transform.position.x - p.x;
			// The target is the nearest live enemy from 0.5 behind to 12 ahead. With enemies at dx
			// 3 and 7, the one at 3 is chosen.
			if (!enemy.IsDead && d > -0.5f && d < 12f && (target == null || d < target.transform.position.x - p.x))
			{
				target = enemy;
			}
		}
		if (target == null)
		{
			return;
		}
		float dx = target.transform.position.x - p.x;
		bool ranged = PowerupManager.Instance.IsBowActive && GameplayManager.Instance.m_ArrowAmount > 0 && hero.IsGround;
		if (target.m_Type == BaseEnemy.Type.Soldat)
		{
			// A Soldat is jumped when 3.2 to 4.6 ahead on the ground, then struck with a tap in
			// the air once within 1.2.
			if (hero.IsGround && dx > 3.2f && dx < 4.6f)
			{
				Host.SwipeUp();
			}
			else if (!hero.IsGround && Mathf.Abs(dx) < 1.2f)
			{
				Tap();
			}
		}
		else if ((target.m_Type == BaseEnemy.Type.Sergeant || target.m_Type == BaseEnemy.Type.Tower) && ranged && dx > 5f && dx < 10f && s_ShotAt.Add(target))
		{
			Print("aim at the " + target.m_Type);
			Host.Drag(new Vector2(900f, 360f), new Vector2(680f, 340f), 10);
		}
		else if (dx < 2.6f)
		{
			Tap();
		}
	}

	static void Tap()
	{
		// Taps are at least 0.3 game seconds apart. The second test lets a tap through whenever
		// Time.time is below the stored time.
		if (Time.time - s_LastTap >= 0.3f || Time.time < s_LastTap)
		{
			s_LastTap = Time.time;
			Host.Tap();
		}
	}

	static bool PitAhead(Vector3 p)
	{
		// The ray starts 2.6 ahead and 1.5 up and looks 8 down at platforms and pits. A pit is
		// reported when nothing is hit or the first hit is a death pit.
		RaycastHit2D hit = Physics2D.Raycast(new Vector2(p.x + 2.6f, p.y + 1.5f), Vector2.down, 8f, (1 << Hero.m_LAYER_PLATFORM) | (1 << Hero.m_LAYER_DEATHPIT));
		return hit.collider == null || hit.collider.gameObject.layer == Hero.m_LAYER_DEATHPIT;
	}

	static int Visible()
	{
		int n = 0;
		foreach (BaseEnemy enemy in EnemyManager.Instance.EnemiesList)
		{
			// Only enemies both alive and visible are counted.
			n += !enemy.IsDead && enemy.IsVisible() ? 1 : 0;
		}
		return n;
	}
}
