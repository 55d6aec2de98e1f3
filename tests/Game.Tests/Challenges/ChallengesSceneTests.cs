/*
 * Plays the example Gameplay scene through PlayTest's helpers and checks that progress made in
 * real play reaches ChallengeManager and its windows. Kills, score and cliff jumps are counted
 * while running, and the complete popup is shown once. The reward is paid when a restart is
 * confirmed from the pause menu, progress is read back after EngineHost.Reset, the pause popup
 * shows its challenge block, and super-attack kills are counted per attack. AtCliffChallenge seeds
 * the save state before a run, RunJumping steers the hero over pits, and Pause opens the pause
 * window.
 */
using System.Linq;
using DaltaZo;
using Game.Tests.Play;
using UnityEngine;
using Xunit;

namespace Game.Tests.Challenges
{
    // The challenges in the example's Gameplay scene, reported to by its enemies, score and camera.
    public class ChallengesSceneTests : PlayTest
    {
        static ChallengeManager CM { get { return ChallengeManager.Instance; } }

        // The save reached challenge 2 (jump 3 cliffs) with that many cliffs jumped in earlier runs.
        static void AtCliffChallenge(int jumped)
        {
            // Both indexes point at entry 1, the cliff challenge.
            CM.m_CurrentChallenge = CM.m_ChallengeComplete = 1;
            for (int i = 0; i < jumped; i++)
                CM.JumpCliff();
        }

        // Steps the seconds (until done) on pit pieces, the player jumping each pit just ahead.
        static void RunJumping(float seconds, System.Func<bool> done = null)
        {
            // At most 60 steps per requested second. done is checked before every step, so the
            // loop stops at the first step after the condition holds.
            for (int i = 0; i < seconds * 60f && (done == null || !done()); i++)
            {
                float x = Hero._transform.position.x;
                // A jump is swiped only in the Run state, with a pit strictly between 0 and 3.2
                // units ahead in x. With the hero at x = 10, a pit at 12.5 triggers it; one at
                // 13.2, or behind at 9, does not.
                if (State() == "Run" && Object.FindObjectsOfType<DeathPit>().Any(p => p.transform.position.x - x is > 0f and < 3.2f))
                    Host.SwipeUp();
                Host.Step();
            }
        }

        static PausePopup Pause()
        {
            // One step after the pause click lets the window open before Open looks it up; if none
            // is open the cast gives null.
            HUDWindow.Instance.OnClick_Pause();
            Host.Step();
            return (PausePopup)Open(WindowID.ID.PausePopup);
        }

        [Fact]
        public void KillsScoreAndCliffJumpsCount_AndACompletionShowsItsPopupOnce()
        {
            AtCliffChallenge(2);
            Run(false, 3);
            Infantry guard = Enemy<Infantry>("InfantryEnemy", 2.6f);
            Fight(3f, () => guard.IsDead);
            // The kill leaves the cliff count at the 2 seeded jumps, and no popup is open yet.
            Assert.Equal(2, CM.CurrentCompletion());
            Assert.Null(Open(WindowID.ID.ChallengeCompletePopup));
            // Running over pits until the third jump completes the challenge; the complete popup
            // and the rating request follow.
            RunJumping(10f, () => CM.mChallengeComplete);
            Assert.NotNull(Open(WindowID.ID.ChallengeCompletePopup));
            Assert.True(CM.ShowRateThisApp);

            // More score: the popup closes itself and is not shown again.
            RunJumping(6f);
            // Six more seconds outlast the popup's life, and the completion stays at 3.
            Assert.Equal(3, CM.CurrentCompletion());
            Assert.Null(Open(WindowID.ID.ChallengeCompletePopup));
            // Setting only the current index reads another challenge's count: the guard counts as
            // one soldier, and the score challenge reads the current score.
            CM.m_CurrentChallenge = 0; // soldiers
            Assert.Equal(1, CM.CurrentCompletion());
            CM.m_CurrentChallenge = 2; // total score
            Assert.Equal(ScoreManager.Instance.CurrentScore, CM.CurrentCompletion());
        }

        [Fact]
        public void SavingTheRunPaysTheRewardAndAdvances_AndTheProgressOutlivesARestartOfTheGame()
        {
            Load(false, 15);
            // Three seeded jumps make the cliff challenge complete as soon as the run starts.
            AtCliffChallenge(3);
            Start();
            Assert.True(CM.mChallengeComplete);
            PausePopup pause = Pause();
            // Restarting from pause asks for confirmation; accepting it ends the run and pays out.
            pause.OnClick_Restart();
            Host.Step();
            ((ConfirmationPopup)Open(WindowID.ID.ConfirmationPopup)).OnClick_Accept();
            int score = ScoreManager.Instance.CurrentScore;
            // Expected gold is the 50 reward plus the score converted at m_ScoreToCoinsConversion,
            // truncated. A score of 700 at 0.1 gives 50 + 70 = 120.
            int gold = 50 + (int)(score * ScoreManager.Instance.m_ScoreToCoinsConversion);
            Host.Seconds(0.5f);
            Assert.Equal(gold, ProgressionManager.Instance.GoldCoin);
            // Payment moves the list to index 2, the total score challenge, not yet complete.
            Assert.Equal(2, CM.m_CurrentChallenge);
            Assert.False(CM.mChallengeComplete);

            // The game is closed and started again: challenge 3 (total score) counts from the score made so far.
            string path = Application.persistentDataPath;
            EngineHost.Reset();
            Application.persistentDataPath = path;
            // After the reset the score challenge holds the run's score as its added amount and as
            // its completion. Its target is that amount plus 2000, so a score of 700 reads 700 of
            // 2700.
            Assert.Equal((2, 2, score, score, score + 2000), (CM.m_CurrentChallenge, CM.m_ChallengeComplete, CM.m_ChallengeAddedAmount,
                CM.CurrentCompletion(), CM.CurrentChallengeAmount));
            // The paid gold survived the reset too.
            Assert.Equal(gold, ProgressionManager.Instance.GoldCoin);
        }

        [Fact]
        public void PausePopupShowsTheCurrentChallengeCappedAtFull_OrTheAllCompleteBlock()
        {
            AtCliffChallenge(1);
            Run(false, 15);
            PausePopup pause = Pause();
            // One seeded jump gives 1 / 3 and a third of the bar, with the challenge block shown.
            Assert.Equal(("Cliff Jumper", "Jump over 3 cliffs", "Cliff Jumper", "1 / 3", 1f / 3f, true, false),
                (pause.m_LabelCurrentChallenge.text, pause.m_Description.text, pause.m_NameChallenge.text, pause.m_Amount.text,
                pause.m_ProgressBar.value, pause.m_ChallengeInfo.activeSelf, pause.m_AllCompleteChallenge.activeSelf));
            pause.OnClick_Resume();
            Host.Step();
            for (int i = 0; i < 4; i++)
                CM.JumpCliff();
            pause = Pause();
            // Five jumps in all against a target of 3: the amount and the bar are capped at full.
            Assert.Equal(("3 / 3", 1f), (pause.m_Amount.text, pause.m_ProgressBar.value));
            pause.OnClick_Resume();
            Host.Step();

            // An index equal to the list length is past the last challenge. This switches the
            // popup to the all-complete block with an empty amount.
            CM.m_CurrentChallenge = CM.m_ChallengeComplete = CM.mChallengeList.Count;
            pause = Pause();
            Assert.Equal((true, false, false, "", "All challenges complete!"), (pause.m_AllCompleteChallenge.activeSelf,
                pause.m_ChallengeInfo.activeSelf, pause.m_ChallengeTitle.activeSelf, pause.m_Amount.text, pause.m_LabelCurrentChallenge.text));
        }

        [Fact]
        public void OnlyTheKillsOfOneSuperAttackCount_TheNextAttackStartsAgain()
        {
            Load();
            Own(ShopManager.ShopItemType.Urumi);
            Start();
            CM.m_CurrentChallenge = CM.m_ChallengeComplete = CM.mChallengeList.FindIndex(c => c.m_Kind == "StartOneShotSuperAttack"); // 3 kills
            foreach (string[] foes in new[] { new[] { "InfantryEnemy", "InfantryEnemy" }, new[] { "SoldatEnemy", "SoldatEnemy" } })
            {
                SuperAttack(foes);
                // Each attack kills two, and the second attack reads 2 again rather than 4, so the
                // count restarts with every attack.
                Assert.Equal(2, CM.CurrentCompletion());
                Assert.False(CM.mChallengeComplete);
            }
            // Three kills in one attack complete it.
            SuperAttack("InfantryEnemy", "InfantryEnemy", "SergeantEnemy");
            Assert.True(CM.mChallengeComplete);
        }

        // The enemies in sight, then a full meter and a swipe right: the hero's super attack kills them.
        static void SuperAttack(params string[] foes)
        {
            // Foe i comes from the named pool with 5 + 2·i as its placement value, which is 5, 7
            // and 9 for three foes.
            BaseEnemy[] enemies = foes.Select((pool, i) => Enemy<BaseEnemy>(pool, 5f + 2f * i)).ToArray();
            SuperAttackManager.Instance.IncrementSuperAttackMeter(SuperAttackManager.SuperAttackBoostType.Fill);
            Host.SwipeRight();
            Host.Seconds(1f);
            // One second after the swipe every placed enemy must be dead, so a missed kill fails
            // here rather than in the counts.
            Assert.All(enemies, e => Assert.True(e.IsDead));
        }
    }
}
