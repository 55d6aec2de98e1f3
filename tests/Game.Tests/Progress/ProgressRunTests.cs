/*
 * Plays whole runs on the engine host to check what carries across runs and scenes. This covers
 * bought powerups and consumables, the intro flag, option and pause toggles with sound and gore,
 * quit and restart through confirmation popups with their counters, cheat ground, chest arrows and
 * low-end object removal. Open and Prefab register a minimal window prefab so that a window the
 * scene lacks can be pushed; Window only fetches a window already open. StartRun presses the start
 * button and waits out the roar.
 */
using System;
using System.Linq;
using RenneVan;
using DaltaZo;
using UnityEngine;
using Xunit;
using static Game.Tests.Progress.ProgressKit;
using Item = ShopManager.ShopItemType;

namespace Game.Tests.Progress
{
	public class ProgressRunTests : EngineTest
	{
		/// <summary>
		/// Host.Reset runs before every test, since xUnit builds a new instance of the class for
		/// each test.
		/// </summary>
		public ProgressRunTests()
		{
			Host.Reset();
		}

		/// <summary>
		/// Video availability is set back to false so that a test which turned it on does not
		/// affect the next.
		/// </summary>
		public override void Dispose()
		{
			AdColony.SetVideoAvailable(false);
			base.Dispose();
		}

		/// <summary>
		/// Registers the prefab first, pushes the window with the "Popups" argument and steps two
		/// frames before fetching it.
		/// </summary>
		static T Open<T>(WindowID.ID id) where T : Window
		{
			Prefab<T>(id);
			WindowsManager.Instance.PushWindow(id, 0, null, "Popups");
			Host.Step(2);
			return (T)WindowsManager.Instance.GetWindow(id);
		}

		/// <summary>
		/// Builds a bare RectTransform object inside the BuildingPrefab block, wires the added
		/// window component there, and lists it in the manager's prefabs under the given id.
		/// </summary>
		static void Prefab<T>(WindowID.ID id) where T : Window
		{
			GameObject prefab;
			using (EngineHost.BuildingPrefab())
			{
				prefab = new GameObject(id.ToString(), typeof(RectTransform));
				Wire(prefab.AddComponent<T>());
			}
			WindowsManager.Instance.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = id, m_Prefab = prefab });
		}

		static T Window<T>(WindowID.ID id) where T : Window
		{
			return (T)WindowsManager.Instance.GetWindow(id);
		}

		/// <summary>
		/// Returns true only if the bank has at least one source and all of them are muted. First
		/// throws if no handler carries the bank's name.
		/// </summary>
		static bool Muted(AudioBankID bank)
		{
			AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioHandler>().First(h => h.m_BankName == bank.ToString()).GetComponentsInChildren<AudioSource>();
			return sources.Length > 0 && sources.All(a => a.mute);
		}

		// The start popup's button, then the roar ends.
		static void StartRun()
		{
			// Two frames are stepped before the start popup is fetched; 1.5 s covers the roar.
			Host.Step(2);
			((StartLevelPopup)WindowsManager.Instance.GetWindow(WindowID.ID.StartLevelPopup)).OnClick_Start();
			Host.Seconds(1.5f);
		}

		[Fact]
		public void PowerupsShapeTheRunAndConsumablesAreUsedUp()
		{
			ProgressionManager.Instance.ShowIntroSequence = false;
			ProgressionManager.Instance.GoldCoin = 10000;
			// 10000 gold buys every shop item once.
			foreach (Item item in Enum.GetValues(typeof(Item)))
				Assert.True(PowerupManager.Instance.Buy(item));
			// A run takes one of each held consumable: the second pack is for the next run.
			Assert.True(PowerupManager.Instance.Buy(Item.HealthPack));
			GameplayScene.Load(false);
			StartRun();
			Hero hero = Hero.Instance;
			SuperAttackManager super = SuperAttackManager.Instance;
			// With everything bought, the hero has fire arrows, 150 max health and the bow, and a
			// kill is worth 0.15 of the meter. The meter must still be filled before the super
			// attack is allowed.
			Assert.Equal(ProjectileSpawner.ProjectileType.FireArrow, hero.CurrentProjectileType);
			Assert.Equal(150f, hero.GetPlayerMaxHealth());
			Assert.True(hero.CanThrowArrow());
			super.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.InfantryKilled);
			Assert.Equal(0.15f, super.SuperAttackMeterPercent, 3);
			Assert.False(hero.CanUseSuperAttack());
			super.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
			Assert.True(hero.CanUseSuperAttack());

			// The restarted run has no consumable left; the bow and urumi stay.
			GameplayManager.Instance.RestartLvl();
			Host.Seconds(1f);
			StartRun();
			// After the restart, the projectile is a plain Arrow and a kill is worth 0.1, while
			// max health stays at 150.
			Assert.Equal(ProjectileSpawner.ProjectileType.Arrow, Hero.Instance.CurrentProjectileType);
			Assert.Equal(150f, Hero.Instance.GetPlayerMaxHealth());
			Assert.True(Hero.Instance.CanThrowArrow());
			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.InfantryKilled);
			Assert.Equal(0.1f, SuperAttackManager.Instance.SuperAttackMeterPercent, 3);

			// After RestartGame every consumable quantity reads 0, including the extra health
			// pack.
			RestartGame();
			foreach (PowerupManager.Consumable c in Enum.GetValues(typeof(PowerupManager.Consumable)))
				Assert.Equal(0, PowerupManager.Instance.GetConsumableData(c).m_Qty);
		}

		[Fact]
		public void WithoutPowerupsNoBowNoSuperAttack()
		{
			ProgressionManager.Instance.ShowIntroSequence = false;
			GameplayScene.Load(false);
			StartRun();
			// With nothing bought, Fill leaves the meter at 0.
			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
			Assert.Equal(0f, SuperAttackManager.Instance.SuperAttackMeterPercent);
			Assert.False(Hero.Instance.CanUseSuperAttack());
			Assert.False(Hero.Instance.CanThrowArrow());
		}
	
		[Fact]
		public void TheFirstRunPlaysTheIntroThenPlayResumesAndTheFlagClears()
		{
			// ShowIntroSequence keeps its default here, so the start button brings up the intro
			// inside the HUD. The game stays paused until the intro object is destroyed, and then
			// the roar fires.
			GameplayScene.Load(false);
			Host.Step(2);
			Window<StartLevelPopup>(WindowID.ID.StartLevelPopup).OnClick_Start();
			Host.Step(2);
			IntroSequence intro = Window<HUDWindow>(WindowID.ID.HUDWindow).GetComponentInChildren<IntroSequence>();
			Assert.NotNull(intro);
			Assert.True(GameplayManager.Instance.IsPause);
			Host.Seconds(Host.IntroLength + 0.5f);
			Assert.True(intro == null);
			Assert.False(GameplayManager.Instance.IsPause);
			Assert.Contains("Roar", Hero.Instance.GetComponentInChildren<Animator>().FiredTriggers);

			// Outside gameplay the option popup replays it.
			RestartGame();
			Host.Reset();
			// The played intro cleared the flag, and the cleared flag survives RestartGame.
			Assert.False(ProgressionManager.Instance.ShowIntroSequence);
			OptionPopup options = Open<OptionPopup>(WindowID.ID.OptionPopup);
			options.OnClick_Intro();
			Host.Step(1);
			intro = options.GetComponentInChildren<IntroSequence>();
			Assert.NotNull(intro);
			Host.Seconds(Host.IntroLength + 0.5f);
			Assert.True(intro == null);
		}

		[Fact]
		public void OptionAndPauseTogglesFlipTheSettingsAndGoreOffSparesTheBlood()
		{
			ProgressionManager.Instance.ShowIntroSequence = false;
			GameplayScene.Load(false);
			StartRun();
			OptionsManager settings = OptionsManager.Instance;
			OptionPopup options = Open<OptionPopup>(WindowID.ID.OptionPopup);
			// Each toggle turns its setting off; the option popup shows the inactive icons, and
			// all sources in the music and UI banks are muted.
			options.OnClick_Sound();
			options.OnClick_Music();
			options.OnClick_Gore();
			Assert.False(settings.SoundsActive || settings.MusicActive || settings.GoreActive);
			Assert.True(options.m_SoundInactive.activeSelf && !options.m_SoundActive.activeSelf && options.m_MusicInactive.activeSelf && options.m_GoreInactive.activeSelf);
			Assert.True(Muted(AudioBankID.Audio_Music) && Muted(AudioBankID.Audio_UI));
			options.OnClick_OK();

			// ApplicationPause(false) opens the pause popup, which reflects the settings already
			// toggled.
			EngineHost.ApplicationPause(false);
			Host.Step(2);
			PausePopup pause = Window<PausePopup>(WindowID.ID.PausePopup);
			Assert.True(pause.m_GoreInactive.activeSelf && pause.m_SoundInactive.activeSelf);
			// Turning sound back on from the pause popup unmutes the UI bank but leaves music
			// muted.
			pause.OnClick_Sound();
			Assert.True(settings.SoundsActive && pause.m_SoundActive.activeSelf && !pause.m_SoundInactive.activeSelf);
			Assert.True(Muted(AudioBankID.Audio_Music) && !Muted(AudioBankID.Audio_UI));
			pause.OnClick_Resume();
			Host.Step(2);

			BaseEnemy enemy = PoolManager.Instance.GetObjectForType("InfantryEnemy", false).GetComponent<BaseEnemy>();
			Host.Step(1);
			// With gore off, a super hit fires DeathNoGore and adds a no-blood effect, and
			// AddArrowHurt adds nothing to the hero.
			enemy.Hit(HeroAttackZone.AttackType.Super, 1, Vector3.zero);
			Assert.Contains("DeathNoGore", enemy.m_Animator.FiredTriggers);
			Assert.Contains(enemy.GetComponentsInChildren<FXPool>(), fx => fx.m_Type == FxManager.FxType.fxNoBlood);
			Hero.Instance.AddArrowHurt();
			Assert.DoesNotContain(Hero.Instance.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("ArrowHurt"));

			RestartGame();
			// The settings survive RestartGame: sound on, music and gore off.
			Assert.True(OptionsManager.Instance.SoundsActive && !OptionsManager.Instance.MusicActive && !OptionsManager.Instance.GoreActive);
		}

		[Fact]
		public void PauseQuitSavesTheRunAndGoesToTheMainMenu()
		{
			ProgressionManager progress = ProgressionManager.Instance;
			progress.ShowIntroSequence = false;
			// These values feed the check after the quit. Gold becomes 10 + 7 collected + score /
			// 10, using integer division, so a score of 125 adds 12. LastScore takes the earlier
			// 40, CurrentScore and BestScore take the run score, and QuitCount drops from 1 to 0.
			progress.GoldCoin = 10;
			progress.CurrentScore = 40;
			progress.QuitCount = 1;
			GameplayScene.Load(false);
			StartRun();
			Host.Seconds(3f);
			GameplayManager.Instance.m_GoldCollected = 7;
			EngineHost.ApplicationPause(false);
			Host.Step(2);
			int score = ScoreManager.Instance.CurrentScore;
			Assert.True(score > 0);
			Window<PausePopup>(WindowID.ID.PausePopup).OnClick_Quit();
			Host.Step(2);
			// The main menu prefab is registered before the quit is accepted, so the menu can open
			// after the scene change.
			Prefab<MainMenuWindow>(WindowID.ID.MainMenuWindow);
			Window<ConfirmationPopup>(WindowID.ID.ConfirmationPopup).OnClick_Accept();
			Host.Step(1);

			// No video to show: the counter stays spent, so the next quit tries again.
			Assert.Equal(new[] { 10 + 7 + score / 10, 40, score, score, 0, 0 },
				new[] { progress.GoldCoin, progress.LastScore, progress.CurrentScore, progress.BestScore, progress.QuitCount, progress.ReviveCount });
			Host.Seconds(1f);
			Assert.Equal("Navigation", EngineHost.LoadedLevelName);
			Assert.NotNull(Window<MainMenuWindow>(WindowID.ID.MainMenuWindow));
			Assert.Null(Window<HUDWindow>(WindowID.ID.HUDWindow));
		}

		[Fact]
		public void PauseRestartAfterAVideoResetsTheCounterAndReloadsTheLevel()
		{
			ProgressionManager.Instance.ShowIntroSequence = false;
			// With a video available, accepting the restart moves RestartCount from 1 to 5, sets
			// ReviveCount to 1 and reloads the gameplay scene with a new manager.
			ProgressionManager.Instance.RestartCount = 1;
			AdColony.SetVideoAvailable(true);
			GameplayScene.Load(false);
			StartRun();
			EngineHost.ApplicationPause(false);
			Host.Step(2);
			GameplayManager first = GameplayManager.Instance;
			Window<PausePopup>(WindowID.ID.PausePopup).OnClick_Restart();
			Host.Step(2);
			Window<ConfirmationPopup>(WindowID.ID.ConfirmationPopup).OnClick_Accept();
			Host.Seconds(1f);
			Assert.Equal(new[] { 5, 1 }, new[] { ProgressionManager.Instance.RestartCount, ProgressionManager.Instance.ReviveCount });
			Assert.Equal("Gameplay", EngineHost.LoadedLevelName);
			Assert.True(first == null && GameplayManager.Instance != null);
			Assert.NotNull(Window<StartLevelPopup>(WindowID.ID.StartLevelPopup));
		}

		[Fact]
		public void CheatsLayFlatGroundAndChestArrowsGoThroughAddArrow()
		{
			ProgressionManager.Instance.ShowIntroSequence = false;
			CheatManager.Instance.m_CheatFlatGround = true;
			GameplayScene.Load(false);
			GameObject flat;
			// A copy of Platform_01 renamed Platform_Cheat becomes a pool of 4. With
			// m_CheatFlatGround on, every piece after the first in the Platforms holder comes from
			// this pool.
			using (EngineHost.BuildingPrefab())
			{
				flat = UnityEngine.Object.Instantiate(GameplayScene.Pools["Platform_01"]);
				flat.name = "Platform_Cheat";
			}
			PoolManager.Instance.m_Pools.Add(new PoolManager.PoolInfo { m_Name = "Platform_Cheat", m_Prefab = flat, m_Count = 4 });
			StartRun();
			Host.Seconds(2f);
			Transform holder = GameObject.Find("Platforms").transform;
			Assert.True(holder.childCount > 2);
			for (int i = 1; i < holder.childCount; i++)
				Assert.StartsWith("Platform_Cheat", holder.GetChild(i).name);

			int arrows = GameplayManager.Instance.m_ArrowAmount;
			// A chest set to give 5 arrows adds exactly 5 to the arrow count when opened a frame
			// after setup.
			Chest chest = PoolManager.Instance.GetObjectForType("Chest", false).GetComponent<Chest>();
			chest.SetupChestInfo(new Chest.ChestInfo { m_Type = Chest.RewardType.Arrow, m_Amount = 5 });
			Host.Step(1);
			chest.Open();
			Assert.Equal(arrows + 5, GameplayManager.Instance.m_ArrowAmount);
		}

		[Fact]
		public void LowEndDestroyDropsObjectsBelowTheirDeviceLevel()
		{
			// A LowEndDestroy on a normal device keeps its object. After switching to Low, a new
			// one is destroyed within a frame, and the first one's check now fails.
			GameObject normal = new GameObject("Rain");
			LowEndDestroy check = normal.AddComponent<LowEndDestroy>();
			Frames(1);
			Assert.True(normal != null && check.HasRequiredDeviceLevel());
			ApplicationManager.Instance.m_DeviceLevel = ApplicationManager.DeviceLevel.Low;
			GameObject low = new GameObject("Fog");
			low.AddComponent<LowEndDestroy>();
			Frames(1);
			Assert.True(low == null);
			Assert.False(check.HasRequiredDeviceLevel());
		}
	}
}
