/*
 * Fires the bow by dragging on the screen in the Gameplay scene and checks aiming, the arrow
 * count, hits and pooling. Aim presses at a fixed point and moves the finger in eight steps. It
 * returns the finger still down so the test can inspect the aim before Host.Release fires the
 * arrow. Each test owns the bow before Start.
 */
using System.Linq;
using RenneVan;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayBowTests : PlayTest
	{
		static Arrow[] Arrows()
		{
			return Object.FindObjectsOfType<Arrow>();
		}

		// Aims with a drag from (900, 360) by the offset over 8 frames; returns the finger still down.
		static PointerEventData Aim(float dx, float dy)
		{
			PointerEventData e = Host.Press(new Vector2(900f, 360f));
			for (int i = 1; i <= 8; i++)
			{
				// Step i moves by i/8 of the offset; for example, with dx of -220 the finger is at
				// x 872.5 after step 1 and at x 680 after step 8.
				Host.Move(e, new Vector2(900f + dx * i / 8f, 360f + dy * i / 8f));
				Host.Step();
			}
			return e;
		}

		[Fact]
		public void ADragLeftAims_AndTheReleaseShootsAnArrowThatKillsAnEnemy()
		{
			Load();
			Own(ShopManager.ShopItemType.Bow);
			Start();
			Sergeant sergeant = Enemy<Sergeant>("SergeantEnemy", 8f);
			PointerEventData finger = Aim(-220f, -10f);
			// Holding the aim slows time and shows a two-point aim line, and no arrow exists until
			// the release.
			Assert.True(SlowMoManager.Instance.IsActive);
			Assert.True(Time.timeScale < 1f);
			Assert.True(HeroAnimator.GetBool("Bow"));
			Assert.InRange(HeroAnimator.GetFloat("Arc_Height"), 0.01f, 0.1f);
			Assert.Equal(2, Hero.GetComponentInChildren<LineRenderer>().positionCount);
			Assert.Empty(Arrows());

			Host.Release(finger);
			// The release spends one arrow, taking the count from 50 to 49, and the HUD shows the
			// new count.
			Assert.Equal(49, GameplayManager.Instance.m_ArrowAmount);
			Assert.Equal("49", HUDWindow.Instance.m_ArrowAmount.text);
			Assert.False(SlowMoManager.Instance.IsActive);
			Arrow arrow = Arrows().Single();
			Assert.True(arrow.GetComponent<Rigidbody2D>().velocity.x > 15f);
			Assert.Contains(arrow, ProjectileManager.Instance.ProjectilesList);
			Host.Seconds(0.5f);
			Assert.True(sergeant.IsDead);

			// Pooled and shot again, the arrow counts its hits afresh.
			PoolManager.Instance.PoolObject(arrow.gameObject);
			Enemy<Infantry>("InfantryEnemy", 8f);
			Host.Release(Aim(-220f, -10f));
			Assert.Same(arrow, Arrows().Single());
			Host.Seconds(0.5f);
			// The arrow reports one kill after reuse, so its count restarted instead of adding to
			// the kill from the sergeant.
			Assert.Equal(1, Get(arrow, "m_KillCount"));
		}

		[Fact]
		public void AnArrow_BreaksAnEnemyArrow_AndIsSpentOnTheGround()
		{
			Load();
			Own(ShopManager.ShopItemType.Bow);
			Start();
			// An enemy arrow with owner 13 starts 9 units ahead and flies left at 7.5 into the
			// hero's level shot.
			ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 13, Hero._transform.position + new Vector3(9f, 1.3f, 0f), Vector3.left, 7.5f, false);
			Arrow enemyArrow = Arrows().Single();
			Host.Release(Aim(-220f, 0f));
			Host.Seconds(0.3f);
			Assert.False(enemyArrow.gameObject.activeSelf);
			Assert.True(enemyArrow.IsDestroyed);
			Assert.True(ScoreManager.Instance.CurrentScore >= 5);
			Arrow mine = Arrows().Single();

			Host.Seconds(0.5f);
			// An upward drag offset of 120 gives an arrow heading down, and the ground takes it
			// out of play within 0.3 seconds.
			Host.Release(Aim(-200f, 120f));
			Arrow down = Arrows().Single(a => a != mine);
			Assert.True(down.GetComponent<Rigidbody2D>().velocity.y < 0f);
			Host.Seconds(0.3f);
			Assert.False(down.gameObject.activeSelf);
			Assert.DoesNotContain(down, ProjectileManager.Instance.ProjectilesList);
		}

		[Fact]
		public void WithNoArrowsLeft_ADragPlaysTheEmptySound_AndShootsNothing()
		{
			Load();
			Own(ShopManager.ShopItemType.Bow);
			Start();
			// With zero arrows, the release plays the empty sound instead of shooting or slowing
			// time.
			GameplayManager.Instance.m_ArrowAmount = 0;
			Host.Release(Aim(-220f, 0f));
			Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.ba_arrow_empty));
			Assert.False(SlowMoManager.Instance.IsActive);
			Assert.Empty(Arrows());
		}
	}
}
