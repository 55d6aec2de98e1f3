/*
 * Tests that progression values and the save file hold up across RestartGame. Values set on
 * ProgressionManager must come back after a restart, and SaveGameManager.ResetAll must bring back
 * the starting values. Blocks registered by name must be written on pause and on quit, and must be
 * kept when their owner does not register. Tutorial step flags must persist, except for the seen
 * flag. Each test reads ProgressionManager.Instance again after every restart rather than keeping
 * the earlier reference.
 */
using System.Collections.Generic;
using System.IO;
using DravatroSerialization;
using UnityEngine;
using Xunit;
using static Game.Tests.Progress.ProgressKit;

namespace Game.Tests.Progress
{
	public class ProgressSaveTests : EngineTest
	{
		[Fact]
		public void ProgressionSurvivesARestartAndResetClearsIt()
		{
			ProgressionManager p = ProgressionManager.Instance;
			p.GoldCoin = 120;
			p.BestScore = 900;
			p.LastScore = 300;
			p.CurrentScore = 450;
			p.QuitCount = 1;
			p.RestartCount = 2;
			p.RateThisAppDone = true;
			p.ShowIntroSequence = false;
			p.TutorialInfoData = new List<ProgressionManager.TutorialInfo> { new ProgressionManager.TutorialInfo(7, true, false) };
			// This single DoRevive call is the source of the ReviveCount of 1 expected below.
			p.DoRevive();

			RestartGame();
			p = ProgressionManager.Instance;
			Assert.Equal(new[] { 120, 900, 300, 450, 1, 2, 1 }, new[] { p.GoldCoin, p.BestScore, p.LastScore, p.CurrentScore, p.QuitCount, p.RestartCount, p.ReviveCount });
			Assert.True(p.RateThisAppDone);
			Assert.False(p.ShowIntroSequence);
			ProgressionManager.TutorialInfo step = Assert.Single(p.TutorialInfoData);
			Assert.Equal((7, true, false), (step.m_Id, step.m_Completed, step.m_Enabled));

			SaveGameManager.Instance.ResetAll();
			RestartGame();
			p = ProgressionManager.Instance;
			// After ResetAll the counters return to their starting values. The quit count of 3
			// here matches what a fresh game shows in the next test, and the restart count starts
			// at 5.
			Assert.Equal(new[] { 0, 0, 3, 5, 0 }, new[] { p.GoldCoin, p.BestScore, p.QuitCount, p.RestartCount, p.ReviveCount });
			Assert.True(p.ShowIntroSequence && !p.RateThisAppDone);
			Assert.Empty(p.TutorialInfoData);
		}

		[Fact]
		public void MissingOrDamagedFileGivesAFreshGameAndOtherBlocksAreKept()
		{
			// The test starts with no save file, so the values checked next are the ones a fresh
			// game gets.
			Assert.False(File.Exists(SaveGameManager.FilePath));
			Assert.Equal(3, ProgressionManager.Instance.QuitCount);
			Assert.True(ProgressionManager.Instance.ShowIntroSequence);

			// A block changed without a save is written when the application pauses.
			string token = "first";
			// The block named "Other" is read into token and written from token, and its reset
			// callback empties token.
			SaveGameManager.Instance.Register("Other", r => DravatroSerializer<string>.Read(r, ref token), w => DravatroSerializer<string>.Write(w, token), () => token = "");
			token = "paused";
			EngineHost.ApplicationPause(true);
			Assert.Contains("paused", File.ReadAllText(SaveGameManager.FilePath));
			// And when it quits.
			token = "quit";
			EngineHost.ApplicationQuit();

			// Saved again in a session where its owner never registers, the block stays.
			RestartGame();
			ProgressionManager.Instance.GoldCoin = 5;
			RestartGame();
			string loaded = null;
			// This writer does nothing, so the "quit" value must come from the block written at
			// quit. It was carried through the session in which only GoldCoin changed.
			SaveGameManager.Instance.Register("Other", r => DravatroSerializer<string>.Read(r, ref loaded), w => { }, () => { });
			Assert.Equal("quit", loaded);
			Assert.Equal(5, ProgressionManager.Instance.GoldCoin);
			// A block too short for its owner is reset.
			SaveGameManager.Instance.Register("Other", r => { r.ReadString(); r.ReadString(); }, w => { }, () => loaded = "reset");
			Assert.Equal("reset", loaded);

			// This file is too short for the save format, so after the restart gold is back at 0
			// instead of the 5 saved earlier.
			File.WriteAllBytes(SaveGameManager.FilePath, new byte[] { 9, 0, 0, 0, 1 });
			RestartGame();
			Assert.Equal(0, ProgressionManager.Instance.GoldCoin);
		}
			/// <summary>
			/// Builds a tutorial with steps 1 and 2 enabled and step 3 disabled, then lets one
			/// frame pass before the tutorial is used.
			/// </summary>
			static TutorialManager Tutorial()
		{
			TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
			tutorial.m_TutorialSteps = new TutorialManager.TutorialStep[]
			{
				new TutorialManager.TutorialStep { m_Id = 1, m_Enabled = true },
				new TutorialManager.TutorialStep { m_Id = 2, m_Enabled = true },
				new TutorialManager.TutorialStep { m_Id = 3 },
			};
			Frames(1);
			return tutorial;
		}

		[Fact]
		public void TutorialStepsCompleteOnceSeenAndComeBackAfterARestart()
		{
			TutorialManager tutorial = Tutorial();
			Assert.Equal(1, tutorial.GetNextTutorialStepToShow());
			tutorial.SetTutorialStepCompleted(1);
			// Completing step 1 before its platform has been shown records nothing in the saved
			// tutorial data.
			Assert.Empty(ProgressionManager.Instance.TutorialInfoData);
			tutorial.SetPlatformShown(1);
			Assert.Equal(2, tutorial.GetNextTutorialStepToShow());
			tutorial.SetTutorialStepCompleted(1);
			tutorial.SetTutorialEnable(3);

			RestartGame();
			// After the restart, step 1 is still completed but no longer seen, and step 3 stays
			// enabled.
			tutorial = Tutorial();
			Assert.Equal(2, tutorial.GetNextTutorialStepToShow());
			Assert.True(tutorial.m_TutorialSteps[0].m_Completed && !tutorial.m_TutorialSteps[0].m_Seen);
			Assert.True(tutorial.m_TutorialSteps[2].m_Enabled);
			Assert.False(tutorial.IsFirstTutorialCompleted());
		}
	}
}
