/*
 * Follows one tutorial step. Its piece is second in the platform list, enemies are off and no
 * other step is reported due. Its trigger pauses the game, opens the tutorial popup with
 * attack-only controls and fires the fxTuto effect. A tap resumes and attacks, plays the effect's
 * out trigger, marks the step completed and kills the lone infantry. Later the jump control
 * returns and enemies become active.
 */
using System.Linq;
using DaltaZo;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayTutorialTests : PlayTest
	{
		[Fact]
		public void ADueStep_LaysItsPiece_ItsTriggerPausesWithPopupAndEffect_AndTheNextInputResumes()
		{
			Run(true);
			Assert.StartsWith("Platform_Tutorial_" + GameplayScene.TutorialStep, LevelManager.Instance.m_PlatformList[1].name);
			Assert.False(EnemyManager.Instance.IsActive);
			Assert.Equal(TutorialManager.INVALID_ID, TutorialManager.Instance.GetNextTutorialStepToShow());
			// Up to 900 frames are allowed for the popup to open, then one more frame passes
			// before it is read.
			for (int i = 0; i < 900 && Open(WindowID.ID.TutorialPopup) == null; i++)
				Host.Step();
			Host.Step();
			TutorialPopup popup = (TutorialPopup)Open(WindowID.ID.TutorialPopup);
			Assert.Equal(LocalizationManager.Instance.GetString(LocID.id_AttackTutorial_Description), popup.m_Text.text);
			Assert.True(GameplayManager.Instance.IsPause);
			Assert.Equal(0f, Time.timeScale);
			Assert.False(InputManager.Instance.m_ControlEnabler.m_JumpActive);
			Assert.True(InputManager.Instance.m_ControlEnabler.m_AttackActive);
			FXPool fx = Object.FindObjectsOfType<FXPool>().Single(f => f.m_Type == FxManager.FxType.fxTuto);
			Assert.Contains("fxTuto_Attack", fx.GetComponent<Animator>().FiredTriggers);

			// The popup stays open through a second of paused time; only the tap closes it.
			Host.Seconds(1f);
			Assert.NotNull(Open(WindowID.ID.TutorialPopup));
			Host.Tap();
			Assert.Null(Open(WindowID.ID.TutorialPopup));
			Assert.False(GameplayManager.Instance.IsPause);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("Attack", State());
			Host.Step();
			Assert.Contains("fxTuto_OUT", fx.GetComponent<Animator>().FiredTriggers);
			Assert.True(ProgressionManager.Instance.TutorialInfoData.Single(t => t.m_Id == GameplayScene.TutorialStep).m_Completed);
			Host.Seconds(0.5f);
			Assert.True(Object.FindObjectsOfType<Infantry>().Single().IsDead);

			// Up to 600 frames are allowed for jump to be enabled again.
			for (int i = 0; i < 600 && !InputManager.Instance.m_ControlEnabler.m_JumpActive; i++)
				Host.Step();
			Assert.True(InputManager.Instance.m_ControlEnabler.m_JumpActive);
			Host.Seconds(3f);
			Assert.True(EnemyManager.Instance.IsActive);
		}
	}
}
