/*
 * Covers the hero's death and what follows it. A lethal hit or a fall into a pit leads, after a
 * delay, to the result popup. Its revive puts the hero back on the ground only once, and its retry
 * reloads the gameplay scene with a new manager and a zeroed run score. WaitForResult is shared by
 * the three tests to poll for that popup.
 */
using DaltaZo;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayDeathTests : PlayTest
	{
		/// <summary>
		/// Steps at most 300 frames until the result popup is open, then one more frame. It returns
		/// null if the popup never opened.
		/// </summary>
		static ResultPopup WaitForResult()
		{
			for (int i = 0; i < 300 && Open(WindowID.ID.ResultPopup) == null; i++)
				Host.Step();
			Host.Step();
			return (ResultPopup)Open(WindowID.ID.ResultPopup);
		}

		[Fact]
		public void HealthAtZero_RunsTheDeathSequence_AndOpensTheResultPopup()
		{
			Run();
			Host.Seconds(1f);
			// A 100-damage hit empties the 100 health the hero starts with.
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 100);
			Assert.True(Hero.IsDead);
			Assert.Equal("Dead", State());
			Assert.Contains("Death", HeroAnimator.FiredTriggers);
			Assert.Equal(0f, HUDWindow.Instance.m_HealthMeter.value);
			Assert.True(SlowMoManager.Instance.IsActive);
			// Half a second after death the popup is still closed, so it needs the further polling
			// in WaitForResult.
			Host.Seconds(0.5f);
			Assert.Null(Open(WindowID.ID.ResultPopup));
			ResultPopup result = WaitForResult();
			Assert.NotNull(result);
			Assert.True(HUDWindow.Instance.m_DeathFade.activeSelf);
			Assert.True(GameplayManager.Instance.IsPause);
			Assert.Equal(ScoreManager.Instance.CurrentScore.ToString(), result.m_Score.text);
			Assert.True(result.m_ReviveButton.activeSelf);
		}

		[Fact]
		public void AFallIntoAPit_Kills_AndReviveRespawnsTheHeroOnTheGroundOnce()
		{
			Run(false, 3);
			// Allows up to 900 frames for the hero to die; the check that y is below -1 shows the
			// death came from falling.
			for (int i = 0; i < 900 && !Hero.IsDead; i++)
				Host.Step();
			Assert.True(Hero.IsDead);
			Assert.True(Hero._transform.position.y < -1f);
			ResultPopup result = WaitForResult();
			result.OnClick_Revive();
			Assert.True(GameplayManager.Instance.mRevive);
			Assert.False(GameplayManager.Instance.IsPause);
			Assert.Equal(100f, Hero.CurrentPlayerHealth);
			Vector3 p = Hero._transform.position;
			// Casts down over 10 units from 5 above the hero, against the platform layer only. The
			// revived hero's y must match the ground hit point to 2 decimals.
			RaycastHit2D ground = Physics2D.Raycast(new Vector2(p.x, p.y + 5f), Vector2.down, 10f, 1 << Hero.m_LAYER_PLATFORM);
			Assert.Equal(ground.point.y, p.y, 2);
			Host.Seconds(1.5f);
			Assert.Equal("Run", State());
			Assert.Null(Open(WindowID.ID.ResultPopup));

			// This is a second death: the one revive is spent, so the new popup's revive button is
			// hidden.
			for (int i = 0; i < 900 && !Hero.IsDead; i++)
				Host.Step();
			Assert.False(WaitForResult().m_ReviveButton.activeSelf);
		}

		[Fact]
		public void Restart_ReloadsTheScene()
		{
			Run();
			Host.Seconds(2f);
			// The old manager is kept so that its destruction by the reload can be seen. Unity's
			// overloaded == reports a destroyed object as null, which is why the test uses
			// Assert.True(before == null).
			GameplayManager before = GameplayManager.Instance;
			int score = ScoreManager.Instance.CurrentScore;
			Hero.PlayerHit(HeroAttackZone.AttackType.Melee, 100);
			WaitForResult().OnClick_Retry();
			for (int i = 0; i < 120 && Open(WindowID.ID.StartLevelPopup) == null; i++)
				Host.Step();
			Assert.NotNull(Open(WindowID.ID.StartLevelPopup));
			Assert.True(before == null);
			Assert.NotNull(GameplayManager.Instance);
			Assert.Equal(0, ScoreManager.Instance.CurrentScore);
			// The finished run's score is carried into ProgressionManager, while the new run's
			// ScoreManager starts at 0.
			Assert.Equal(score, ProgressionManager.Instance.CurrentScore);
			Assert.Equal(GameplayScene.Name, EngineHost.LoadedLevelName);
			Start();
			Assert.Equal("Run", State());
		}
	}
}
