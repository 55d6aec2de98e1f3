/*
 * Checks the super attack. With an empty meter, a swipe right does nothing. With a full meter it
 * stops time and shows the urumi, kills the enemies 6 and 9 ahead but not the one 35 ahead, and
 * disables an incoming arrow. It then empties the meter and lets time ease back to 1. The second
 * test checks that a bow drag during the airborne version neither sets the Bow flag, restarts time
 * nor spends arrows.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlaySuperAttackTests : PlayTest
	{
		[Fact]
		public void AFullMeterAndASwipeRight_KillTheVisibleEnemiesAndBreakTheirArrowsUnderATimeStop()
		{
			Load();
			Own(ShopManager.ShopItemType.Urumi);
			Start();
			Infantry near = Enemy<Infantry>("InfantryEnemy", 6f), far = Enemy<Infantry>("InfantryEnemy", 9f), away = Enemy<Infantry>("InfantryEnemy", 35f);
			// Launches an arrow leftward from 12 ahead and 1.3 up; index 0 takes the first Arrow
			// found.
			ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 13, Hero._transform.position + new Vector3(12f, 1.3f, 0f), Vector3.left, 7.5f, false);
			Arrow arrow = Object.FindObjectsOfType<Arrow>()[0];
			// With the meter empty, the swipe right leaves the hero running.
			Host.SwipeRight();
			Assert.Equal("Run", State());

			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
			Assert.Equal(1f, HUDWindow.Instance.m_SuperAttackMeter.value);
			Host.SwipeRight();
			Assert.Equal("SuperAttack", State());
			Assert.Equal(0f, Time.timeScale);
			Assert.True(((GameObject)Get(Hero, "m_UrumiGO")).activeSelf);
			float x = Hero._transform.position.x;
			// During 0.3 s of stepping at a time scale of 0, the hero does not move.
			Host.Seconds(0.3f);
			Assert.Equal(x, Hero._transform.position.x);
			Assert.True(near.IsDead && far.IsDead);
			Assert.False(away.IsDead);
			Assert.False(arrow.gameObject.activeSelf);
			Assert.Equal(0f, SuperAttackManager.Instance.SuperAttackMeterPercent);
			// By then time is creeping back, somewhere between 0.01 and 0.5.
			Assert.InRange(Time.timeScale, 0.01f, 0.5f);

			// The hero is running again 0.9 s in, and time is back to full speed by 3.4 s.
			Host.Seconds(0.6f);
			Assert.Equal("Run", State());
			Host.Seconds(2.5f);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void ABowDragDuringTheAirSuperAttack_NeitherAimsNorRestartsTime()
		{
			Load();
			Own(ShopManager.ShopItemType.Urumi, ShopManager.ShopItemType.Bow);
			Start();
			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
			Host.SwipeUp();
			Host.SwipeRight();
			Assert.Equal("FlyingSuperAttack", State());
			// A leftward drag over 8 steps during the flying super attack.
			Host.Drag(new Vector2(900f, 360f), new Vector2(680f, 350f), 8);
			Assert.False(HeroAnimator.GetBool("Bow"));
			Assert.Equal(0f, Time.timeScale);
			// The arrow count stays at 50, so no arrow was spent.
			Assert.Equal(50, GameplayManager.Instance.m_ArrowAmount);
		}
	}
}
