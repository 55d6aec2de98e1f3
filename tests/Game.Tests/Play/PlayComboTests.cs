/*
 * Drives the hero's melee combo through the play-test harness. The first test lets three evenly
 * spaced infantry walk into taps. For each kill it records the combo step and the text of that
 * enemy's score popup. It then checks the attack triggers, the blood effects and the super meter.
 * The second test checks that a swing which hits nothing sends the combo back to step one, and
 * that the attack gate reopens once the zone delay has run out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayComboTests : PlayTest
	{
		[Fact]
		public void Taps_KillEnemiesInACombo_WithStepMultipliersBloodAndTheSuperMeter()
		{
			Load();
			Own(ShopManager.ShopItemType.Urumi);
			Start();
			// The guards stand 1.5 apart, so each swing of the combo has the next one in reach.
			Infantry[] guards = { Enemy<Infantry>("InfantryEnemy", 2.6f), Enemy<Infantry>("InfantryEnemy", 4.1f), Enemy<Infantry>("InfantryEnemy", 5.6f) };
			List<string> kills = new List<string>();
			Fight(3f, () =>
			{
				// The instance-ID prefix check stops a guard from being recorded twice, since the
				// callback can run again while the guard's body is still dead.
				foreach (Infantry g in guards.Where(g => g.IsDead && kills.Count < 3 && !kills.Any(k => k.StartsWith(g.GetInstanceID() + ":"))))
				{
					FxScore popup = Object.FindObjectsOfType<FxScore>().First(f => (GameObject)Get(f, "m_TargetGo") == g.gameObject);
					kills.Add(g.GetInstanceID() + ":" + Hero.ComboStep + ":" + popup.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
				}
				return kills.Count == 3;
			});
			// The instance ID is cut off so that only the step and the popup score are compared:
			// step 1 scores 10, and each later step scores 5 more.
			Assert.Equal(new[] { "1:10", "2:15", "3:20" }, kills.Select(k => k.Substring(k.IndexOf(':') + 1)));
			Assert.Equal(new[] { "Attack1", "Attack2", "Attack3" }, HeroAnimator.FiredTriggers.Where(t => t.StartsWith("Attack")));
			Assert.Subset(Fired().ToHashSet(), new[] { "fxBlood_UpSlash", "fxBlood_DownSlash", "fxBlood_MidSlash" }.ToHashSet());
			Assert.Equal(0.6f, SuperAttackManager.Instance.SuperAttackMeterPercent, 3);
		}

		[Fact]
		public void ASwingThatHitsNothing_RestartsTheCombo()
		{
			Run();
			Infantry guard = Enemy<Infantry>("InfantryEnemy", 3.5f);
			Fight(3f, () => guard.IsDead);
			// A tap 0.3 s after the kill still continues the combo, to step 2.
			Host.Seconds(0.3f);
			Host.Tap();
			Assert.Equal(2, Hero.ComboStep);
			Host.Seconds(0.3f);
			// The step-2 swing hit nothing, so this tap starts over at step 1 and fires the
			// Attack1 trigger.
			Host.Tap();
			Assert.Equal("Attack", State());
			Assert.Equal(1, Hero.ComboStep);
			Assert.Equal("Attack1", HeroAnimator.FiredTriggers.Last());

			// With the attack delay equal to the combo's, the ending swing still frees the next one.
			foreach (HeroAttackZone z in (HeroAttackZone[])Get(Hero, "m_MeleeAttackZone"))
				typeof(HeroAttackZone).GetField("m_DelayForNextAttack", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(z, 0.5f);
			// 0.6 s covers the 0.5 s delay just written into every melee zone.
			Host.Seconds(0.6f);
			Assert.True((bool)Get(Hero, "m_CanAttack"));
		}
	}
}
