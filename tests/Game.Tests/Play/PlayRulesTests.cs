/*
 * Covers two gates. Spawners add nothing while spawning is off or their enemy pool is drained. The
 * hero cannot attack before the start roar ends and loses no health during a super attack.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayRulesTests : PlayTest
	{
		[Fact]
		public void SpawnersSkip_WhenSpawningIsOff_OrTheirPoolIsEmpty()
		{
			Run();
			EnemyManager.Instance.m_ActiveSpawner = false;
			// A Platform_01 at x 40 gives the spawners something to act on.
			PoolManager.Instance.GetObjectForType("Platform_01", false).transform.position = new Vector3(40f, 0f, 0f);
			Host.Seconds(0.5f);
			Assert.Empty(EnemyManager.Instance.EnemiesList);
			EnemyManager.Instance.m_ActiveSpawner = true;
			int taken = 0;
			// Empties the infantry pool until it returns null and parks each taken enemy at (300,
			// 50).
			for (GameObject go; (go = PoolManager.Instance.GetObjectForType("InfantryEnemy", true)) != null; taken++)
				go.transform.position = new Vector3(300f, 50f, 0f);
			Host.Step();
			PoolManager.Instance.GetObjectForType("Platform_01", false).transform.position = new Vector3(40f, 0f, 0f);
			Host.Seconds(0.5f);
			// The pool held six, and six still exist after the second piece, so nothing new was
			// spawned.
			Assert.Equal(6, taken);
			Assert.Equal(6, Object.FindObjectsOfType<Infantry>().Length);
		}

		[Fact]
		public void TheHeroNeitherAttacksBeforeItsRoar_NorTakesHitsDuringASuperAttack()
		{
			Load();
			Own(ShopManager.ShopItemType.Urumi);
			((StartLevelPopup)Open(DaltaZo.WindowID.ID.StartLevelPopup)).OnClick_Start();
			Host.Step();
			// A tap during the roar leaves the hero Idle.
			Host.Tap();
			Assert.Equal("Idle", State());
			Host.Seconds(1.1f);
			SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
			Host.SwipeRight();
			// During the super attack, a 50-damage hit leaves health at 100.
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 50);
			Assert.Equal(100f, Hero.CurrentPlayerHealth);
		}
	}
}
