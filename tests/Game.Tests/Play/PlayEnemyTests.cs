/*
 * Exercises enemies in a running level. It covers spawners on placed platform pieces and infantry
 * guards versus runners near a pit. It also covers melee damage with the hero's blink and
 * invincibility window, and the shield rules of soldats and sergeants. The remaining tests cover
 * the tower archer's shot, kill scores, the elephant's sound, and trigger events that pause spawns
 * and fire arrow volleys. Piece supports the spawner test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayEnemyTests : PlayTest
	{
		/// <summary>
		/// Takes the named piece from its pool (second argument false) and puts it dx right of the
		/// hero at height 0.
		/// </summary>
		static GameObject Piece(string name, float dx)
		{
			GameObject piece = PoolManager.Instance.GetObjectForType(name, false);
			piece.transform.position = new Vector3(Hero._transform.position.x + dx, 0f, 0f);
			return piece;
		}

		[Fact]
		public void Spawners_QueueTheirSpawns_TakenOneAfterTheOther()
		{
			Run();
			GameObject piece = Piece("Platform_04", 30f);
			Piece("Platform_01", 50f);
			// The enemy count is sampled once per frame for 40 frames to show when each spawn
			// joins the list.
			int[] counts = new int[40];
			for (int i = 0; i < counts.Length; i++)
			{
				Host.Step();
				counts[i] = EnemyManager.Instance.EnemiesList.Count;
			}
			// The count is 0 at frame 10 and 3 at frame 39. Between them it takes only the values
			// 0, 2 and 3, so two spawns join in the same frame and the third one later.
			Assert.Equal(0, counts[10]);
			Assert.Equal(3, counts[39]);
			Assert.Equal(new[] { 0, 2, 3 }, counts.Distinct());
			Sergeant sergeant = Object.FindObjectsOfType<Sergeant>().Single();
			Assert.True(sergeant.m_IsComingFromSpawner);
			// Spawn positions are measured from Platform_04: the sergeant 1 to its left and the
			// tower 8 to its right, each rounded to one decimal.
			Assert.Equal(piece.transform.position.x - 1f, sergeant.transform.position.x, 1);
			Assert.Equal(piece.transform.position.x + 8f, Object.FindObjectsOfType<Tower>().Single().transform.position.x, 1);
		}

		[Fact]
		public void InfantryGuardsWait_RunnersRunLeft_AndStopBeforeAPit()
		{
			Run(false, 3);
			// The transform of the second platform in the list serves as the pit's x reference.
			Transform pit = LevelManager.Instance.m_PlatformList[1]._transform;
			Infantry guard = Enemy<Infantry>("InfantryEnemy", 14f);
			// The offset is written as pit x + 8 minus hero x, so the runner starts 8 right of the
			// pit's origin.
			Infantry runner = Enemy<Infantry>("InfantryEnemy", pit.position.x + 8f - Hero._transform.position.x, Infantry.Style.runner);
			Host.Seconds(0.5f);
			// Half a second in, the runner moves left faster than 1 unit/s while the guard stands
			// still.
			Assert.True(runner.m_Rigidbody.velocity.x < -1f);
			Assert.Equal(0f, guard.m_Rigidbody.velocity.x);
			Host.Seconds(2f);
			Assert.Equal((int)BaseEnemy.State.idle, guard.CurrentState);
			Assert.Equal((int)BaseEnemy.State.idle, runner.CurrentState);
			// After 2.5 s both are idle, and the runner has stopped 2.5 to 4 right of the pit's x
			// without falling.
			Assert.InRange(runner.transform.position.x - pit.position.x, 2.5f, 4f);
			Assert.False(runner.IsDead);
		}

		[Fact]
		public void AnEnemysMeleeHit_CostsHealth_AndTheHeroBlinksInvincibleForAWhile()
		{
			Run();
			Infantry guard = Enemy<Infantry>("InfantryEnemy", 4f);
			// The guard 4 ahead fires Attack within 0.6 s. By 0.9 s its hit has taken 20 of the
			// 100 health, and the HUD meter shows 0.8.
			Host.Seconds(0.6f);
			Assert.Contains("Attack", guard.m_Animator.FiredTriggers);
			Host.Seconds(0.3f);
			Assert.Equal(80f, Hero.CurrentPlayerHealth);
			Assert.Equal(0.8f, HUDWindow.Instance.m_HealthMeter.value, 3);
			// The blink is read from the hero material's _Lerp float over 30 frames; a peak above
			// 0.5 shows the flash.
			Material skin = Hero.GetComponentInChildren<MeshRenderer>().sharedMaterial;
			float[] lerps = new float[30];
			for (int i = 0; i < lerps.Length; i++)
			{
				Host.Step();
				lerps[i] = skin.GetFloat("_Lerp");
			}
			Assert.True(lerps.Max() > 0.5f);
			// A hit just after the first changes nothing, because the hero is still invincible.
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 20);
			Assert.Equal(80f, Hero.CurrentPlayerHealth);
			// 1.6 s later the window has ended, and the same 20 damage lands.
			Host.Seconds(1.6f);
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 20);
			Assert.Equal(60f, Hero.CurrentPlayerHealth);
		}

		[Fact]
		public void SoldatsAndSergeants_BlockWhatTheirRulesBlock_AndBreakTheirShield()
		{
			Run();
			Soldat soldat = Enemy<Soldat>("SoldatEnemy", 12f);
			// Hit returns false when blocked: a melee hit at combo step 2 is blocked, and the
			// shield stays up.
			Assert.False(soldat.Hit(HeroAttackZone.AttackType.Melee, 2, Vector3.zero));
			Assert.False(soldat.IsDead);
			Assert.True(soldat.m_ShieldTransform.gameObject.activeSelf);
			// The block effect shows only after a frame.
			Host.Step();
			Assert.Contains("fxEnemyBlock", Fired());
			// A step-3 melee hit kills the soldat and hides its shield transform. A frame later
			// the big shield explosion has fired.
			soldat.Hit(HeroAttackZone.AttackType.Melee, 3, Vector3.zero);
			Assert.True(soldat.IsDead);
			Assert.False(soldat.m_ShieldTransform.gameObject.activeSelf);
			Host.Step();
			Assert.Contains("fxShieldExplode_Big", Fired());

			Sergeant sergeant = Enemy<Sergeant>("SergeantEnemy", 12f);
			// A drop attack does not get through the sergeant.
			Assert.False(sergeant.Hit(HeroAttackZone.AttackType.Drop, 1, Vector3.zero));
			Assert.False(sergeant.IsDead);
			// After the hero's swipe up, the sergeant's shield object is shown and its ShieldUp
			// bool is set.
			Host.SwipeUp();
			Host.Step();
			Assert.True(sergeant.m_Shield.gameObject.activeSelf);
			Assert.True(sergeant.m_Animator.GetBool("ShieldUp"));
			// A ranged hit still kills it. Afterwards the shield transform stays active while the
			// m_Shield object is hidden.
			sergeant.Hit(HeroAttackZone.AttackType.Ranged, 1, Vector3.zero);
			Assert.True(sergeant.IsDead);
			Assert.True(sergeant.m_ShieldTransform.gameObject.activeSelf);
			Assert.False(sergeant.m_Shield.gameObject.activeSelf);

			// A third combo hit breaks the Sergeant's shield.
			sergeant = Enemy<Sergeant>("SergeantEnemy", 12f);
			sergeant.Hit(HeroAttackZone.AttackType.Melee, 3, Vector3.zero);
			Assert.False(sergeant.m_ShieldTransform.gameObject.activeSelf);
			Host.Step();
			Assert.Contains("fxShieldExplode_Small", Fired());
		}

		[Fact]
		public void TheTowerArcher_AimsAheadOfTheHero_AndFires()
		{
			Run();
			// Within 3 frames the tower at 14 prepares an arrow with its fake arrow shown. Within
			// 3 s more it throws, hides the fake arrow and takes 10 health.
			Tower tower = Enemy<Tower>("TowerEnemy", 14f);
			Host.Step(3);
			Assert.Contains("PrepareArrow", tower.m_Animator.FiredTriggers);
			Assert.True(tower.m_FakeArrow.activeSelf);
			Host.Seconds(3f);
			Assert.Contains("ThrowArrow", tower.m_Animator.FiredTriggers);
			Assert.False(tower.m_FakeArrow.activeSelf);
			Assert.Equal(90f, Hero.CurrentPlayerHealth);
		}

		[Fact]
		public void TowerAndElephantKills_ScoreTheirOwnPoints_AndTheElephantIsHeardWhileInView()
		{
			Run();
			// The elephant carries a Tower component under its own pool name. One frame in view
			// starts its sound.
			Tower elephant = Enemy<Tower>("ElephantEnemy", 10f);
			Host.Step();
			Assert.True(RenneVan.AudioManager.Instance.IsPlaying(RenneVan.AudioID_Global.en_elephant));
			// Each kind scores 30 for a ranged kill, measured as the score difference around each
			// Hit.
			foreach (Tower t in new[] { Enemy<Tower>("TowerEnemy", 12f), elephant })
			{
				int score = ScoreManager.Instance.CurrentScore;
				t.Hit(HeroAttackZone.AttackType.Ranged, 1, Vector3.zero);
				Assert.Equal(30, ScoreManager.Instance.CurrentScore - score);
			}
			// Returning the elephant to its pool stops its sound.
			PoolManager.Instance.PoolObject(elephant.gameObject);
			Assert.False(RenneVan.AudioManager.Instance.IsPlaying(RenneVan.AudioID_Global.en_elephant));
		}

		[Fact]
		public void TriggerEvents_PauseInfantrySpawns_AndFireArrowVolleys()
		{
			// This run reaches a trigger within 600 frames. The trigger yields exactly two enemy
			// arrows after 1.5 s, and the pause lifts within a further 300 frames.
			Run(false, 5);
			for (int i = 0; i < 600 && !EnemyManager.Instance.IsInTriggerPaused; i++)
				Host.Step();
			Assert.True(EnemyManager.Instance.IsInTriggerPaused);
			Host.Seconds(1.5f);
			Assert.Equal(2, Object.FindObjectsOfType<Arrow>().Count(a => a.IsEnemyArrow()));
			for (int i = 0; i < 300 && EnemyManager.Instance.IsInTriggerPaused; i++)
				Host.Step();
			Assert.False(EnemyManager.Instance.IsInTriggerPaused);
		}
	}
}
