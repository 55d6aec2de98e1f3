/*
 * Drives ChallengeManager directly, without a scene. Each test calls the report methods the game's
 * objects would call, moves the current challenge with Goto, steps time with Seconds where a time
 * window matters, and reads CurrentCompletion, mChallengeComplete or ShowRateThisApp. The cases
 * cover a kill window that a hit restarts, and kills counted only within one super attack or for
 * certain attack types. They also cover per-run against lifetime counters, the rating request, a
 * duplicate manager, and a save that survives EngineHost.Reset.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Challenges
{
    // The rules the challenge jobs rest on, with the game's events reported as its enemies, hero and camera report them.
    public class ChallengesRuleTests : EngineTest
    {
        static ChallengeManager CM { get { return ChallengeManager.Instance; } }

        // Makes the first challenge of that kind current, as a save that reached it would.
        static ChallengeManager.Challenge Goto(string kind, string param = "-")
        {
            // If no entry matches, FindIndex gives -1 and the list read below throws, failing the
            // test.
            CM.m_CurrentChallenge = CM.m_ChallengeComplete = CM.mChallengeList.FindIndex(c => c.m_Kind == kind && c.m_Param == param);
            return CM.mChallengeList[CM.m_CurrentChallenge];
        }

        static void Kills(int count, HeroAttackZone.AttackType type = HeroAttackZone.AttackType.Melee)
        {
            for (int i = 0; i < count; i++)
            {
                // Each kill is reported twice, once to the no-hit counter and once to the counter
                // for its attack type, so one helper serves every kill challenge.
                CM.KillEnemies_WhitoutHit();
                CM.KillEnemy(type);
            }
        }

        [Fact]
        public void KillsWithoutHitCountOnlyInsideTheWindowAndAHitStartsAgain()
        {
            Goto("KillEnemies_WhitoutHit", "10"); // 5 kills within 10 s
            Kills(4);
            CM.PlayerHit();
            Kills(1);
            // Only one kill follows the hit, yet the completion stays 4, the count reached before
            // it.
            Assert.Equal(4, CM.CurrentCompletion());
            // One kill every 3 s: the one 12 s back falls out of the window.
            for (int i = 0; i < 4; i++)
            {
                Seconds(3f);
                Kills(1);
            }
            // Kills now sit at 0, 3, 6, 9 and 12 s. The 10 s window from 2 s holds the last four,
            // one short of 5.
            Assert.Equal(4, CM.CurrentCompletion());
            Assert.False(CM.mChallengeComplete);
            Seconds(0.5f);
            // At 12.5 s the window from 2.5 s holds the kills at 3, 6, 9, 12 and 12.5 s; five
            // kills complete it.
            Kills(1);
            Assert.True(CM.mChallengeComplete);
        }

        [Fact]
        public void DiveAttackKillsAddToTheOneShotCountButSwordKillsDoNot()
        {
            Goto("StartOneShotSuperAttack"); // 3 kills within one super attack
            CM.StartOneShotSuperAttack();
            Kills(1, HeroAttackZone.AttackType.Super);
            // The two sword kills leave the count at 1; the next super kill makes 2, still short
            // of 3.
            Kills(2);
            Kills(1, HeroAttackZone.AttackType.Super);
            Assert.False(CM.mChallengeComplete);
            // The drop kill is the third counted one.
            Kills(1, HeroAttackZone.AttackType.Drop);
            Assert.True(CM.mChallengeComplete);
        }

        [Fact]
        public void RunBestsStartAgainEachRunWhileLifetimeCountsStay()
        {
            Goto("AddTotalScore", "Run");
            CM.AddTotalScore(3000);
            CM.ArrowKill(2, false);
            // ResetBattleVars begins a new run and the run score starts again, so a second 3000
            // leaves the best at 3000, not 6000.
            CM.ResetBattleVars();
            CM.AddTotalScore(3000);
            Assert.Equal(3000, CM.CurrentCompletion());
            Goto("ArrowKill", "Pierce");
            // The pierce count of 2 from the first run is gone after the reset, while the plain
            // arrow count keeps its 1.
            Assert.Equal(0, CM.CurrentCompletion());
            Goto("ArrowKill");
            Assert.Equal(1, CM.CurrentCompletion());
        }

        [Fact]
        public void RatingIsAskedAfterACompletionOnlyUntilThePlayerRated()
        {
            Goto("JumpCliff");
            for (int i = 0; i < 3; i++)
                CM.JumpCliff();
            // Three jumps finish the cliff challenge and raise the rating request.
            Assert.True(CM.ShowRateThisApp);
            CM.ShowRateThisApp = false;
            CM.NextChallenge();
            // Once rated, a later completion (the next challenge, finished here by 2000 score) no
            // longer raises it.
            ProgressionManager.Instance.RateThisAppDone = true;
            CM.AddTotalScore(2000);
            Assert.True(CM.mChallengeComplete);
            Assert.False(CM.ShowRateThisApp);
        }

        [Fact]
        public void ArrowAndAttackChallengesCountOnlyTheirOwnKills()
        {
            CM.ArrowKill(2, true); // one arrow shot in the air hits 2 enemies
            CM.ArrowKill(1, false);
            CM.ArrowKill(1, false);
            // The ranged kill must count in neither the melee nor the drop challenge.
            CM.KillEnemy(HeroAttackZone.AttackType.Ranged);
            CM.KillEnemy(HeroAttackZone.AttackType.Melee);
            // All reports above are made before any Goto. Select is lazy, so Assert.Equal runs
            // each Goto and read in order during the comparison: pierce 2, air 1, melee 1, drop 0.
            Assert.Equal(new[] { 2, 1, 1, 0 }, new[] { ("ArrowKill", "Pierce"), ("ArrowKill", "Air"), ("KillEnemy", "Melee"), ("KillEnemy", "Drop") }
                .Select(k => { Goto(k.Item1, k.Item2); return CM.CurrentCompletion(); }));
        }

        [Fact]
        public void ASecondManagerThatWakesIsDestroyedAndTheFirstStaysAndIsSaved()
        {
            ChallengeManager first = CM;
            ChallengeManager second = new GameObject("ChallengeManager").AddComponent<ChallengeManager>();
            // One frame lets the second manager wake and be destroyed.
            Frames(1);
            // Compared with ==, which reports a destroyed object as null.
            Assert.True(second == null);
            Assert.Same(first, CM);
            CM.JumpCliff();
            SaveGameManager.Instance.Save();
            string path = Application.persistentDataPath;
            // The path is kept across EngineHost.Reset so the fresh game reads the folder the save
            // went to; the one jump reported before saving must come back.
            EngineHost.Reset();
            Application.persistentDataPath = path;
            Goto("JumpCliff");
            Assert.Equal(1, CM.CurrentCompletion());
        }
    }
}
