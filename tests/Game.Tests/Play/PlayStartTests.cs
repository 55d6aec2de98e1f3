/*
 * Walks through the start of a run. Before the button, the HUD is hidden and shows 50 arrows, the
 * game is paused and the hero is at x 0. The button shows the HUD, unpauses the game, sets full
 * health and triggers Roar. After the roar the hero runs at about 4 units per second with the run
 * sound playing.
 */
using DaltaZo;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayStartTests : PlayTest
	{
		[Fact]
		public void StartButton_InitializesAndUnpauses_TheRoarsEndSetsTheHeroRunning()
		{
			Load();
			// 2000 gold covers both purchases; with the super-attack boost bought, one infantry
			// kill fills 0.15 of the meter.
			ProgressionManager.Instance.GoldCoin = 2000;
			PowerupManager.Instance.Buy(ShopManager.ShopItemType.Urumi);
			PowerupManager.Instance.Buy(ShopManager.ShopItemType.BoostSuperAttack);
			HUDWindow hud = (HUDWindow)Open(WindowID.ID.HUDWindow);
			Assert.False(hud.gameObject.activeSelf);
			Assert.Equal("50", hud.m_ArrowAmount.text);
			Assert.True(GameplayManager.Instance.IsPause);
			Assert.Equal(0f, Hero._transform.position.x);

			((StartLevelPopup)Open(WindowID.ID.StartLevelPopup)).OnClick_Start();
			Assert.True(hud.gameObject.activeSelf);
			Assert.False(GameplayManager.Instance.IsPause);
			Assert.Equal(100f, Hero.CurrentPlayerHealth);
			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.InfantryKilled);
			Assert.Equal(0.15f, SuperAttackManager.Instance.SuperAttackMeterPercent, 3);
			Assert.True(HeroAnimator.IsTriggerSet("Roar"));

			// At 0.9 s the hero is still Idle and silent and the start popup is gone; by 1.1 s it
			// runs.
			Host.Seconds(0.9f);
			Assert.Equal("Idle", State());
			Assert.False(RenneVan.AudioManager.Instance.IsPlaying(RenneVan.AudioID_Global.ba_run));
			Assert.Null(Open(WindowID.ID.StartLevelPopup));
			Host.Seconds(0.2f);
			Assert.Equal("Run", State());
			float x = Hero._transform.position.x;
			Host.Seconds(1f);
			// The distance covered in one second must lie between 3.5 and 4.5.
			Assert.InRange(Hero._transform.position.x - x, 3.5f, 4.5f);
			Assert.True(RenneVan.AudioManager.Instance.IsPlaying(RenneVan.AudioID_Global.ba_run));
		}
	}
}
