/*
 * Drives the full Gameplay scene through PlayTest's Load and Start, then checks three gameplay
 * rules: clearing enemy arrows that are on screen, leaving pause with the back key, and a fire
 * arrow passing through enemies. Each test builds its scene afresh and calls Load then Start
 * before it spawns anything, because spawns are placed relative to Hero's transform. Results are
 * read back from the scene's singleton managers.
 */
using System.Linq;
using RenneVan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The projectile jobs that need the whole Gameplay scene (hero, score, effects).
    public class FrameworkSceneTests : Play.PlayTest
    {
        /// <summary>
        /// Spawns a plain arrow for the given owner at an offset from the hero, heading left at
        /// zero speed. It returns the arrow by taking the last entry in the manager's list, so it
        /// depends on the spawn appending to that list.
        /// </summary>
        static Arrow Shoot(int owner, float dx, float dy)
        {
            ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, owner, Hero._transform.position + new Vector3(dx, dy, 0f), Vector3.left, 0f, false);
            return (Arrow)ProjectileManager.Instance.ProjectilesList.Last();
        }

        [Fact]
        public void DestroyAllVisibleArrowsBreaksTheEnemyArrowsOnScreen()
        {
            Load();
            Start();
            // Only a and b, close to the hero, are expected to break. far, 60 units out, and mine,
            // which has owner 11 instead of 13, must both survive.
            Arrow a = Shoot(13, 4f, 3f), b = Shoot(13, 6f, 4f), far = Shoot(13, 60f, 4f), mine = Shoot(11, 3f, 5f);
            int score = ScoreManager.Instance.CurrentScore;
            ProjectileManager.Instance.DestroyAllVisibleArrows();
            Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.ba_arrow_deflect));
            Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);
            // The list keeps its order and holds exactly the two survivors, which shows the broken
            // arrows were removed from it and not only hidden.
            Assert.Equal(new BaseProjectile[] { far, mine }, ProjectileManager.Instance.ProjectilesList);
            Assert.True(ScoreManager.Instance.CurrentScore > score);
            // One destroy effect is expected for each broken arrow, so two in total, for a and b.
            Assert.Equal(2, Object.FindObjectsOfType<FXPool>().Count(f => f.m_Type == FxManager.FxType.fxEnemyArrow_Destroyed));
        }

        [Fact]
        public void TheBackKeyResumesFromThePausePopup()
        {
            Load();
            Start();
            HUDWindow.Instance.OnClick_Pause();
            Host.Step();
            // After the click and one step the popup is open and a time scale of zero freezes the
            // game.
            Assert.NotNull(Open(DaltaZo.WindowID.ID.PausePopup));
            Assert.Equal(0f, Time.timeScale);
            // Escape acts as the back key, and one step lets the popup handle it and close.
            Input.PressKey(KeyCode.Escape);
            Host.Step();
            Assert.Null(Open(DaltaZo.WindowID.ID.PausePopup));
            Assert.False(GameplayManager.Instance.IsPause);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AFireArrowIsNotWornByHits()
        {
            Load();
            Start();
            Infantry[] guards = { Enemy<Infantry>("InfantryEnemy", 5f), Enemy<Infantry>("InfantryEnemy", 7f) };
            // A hero-owned fire arrow starts 3 units ahead at speed 20, so it reaches the guards
            // at 5 and 7.
            ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.FireArrow, 11, Hero._transform.position + new Vector3(3f, 0.5f, 0f), Vector3.right, 20f, false);
            FireArrow fire = Object.FindObjectsOfType<FireArrow>().Single();
            // At speed 20, 0.4 seconds covers about 8 units, which takes the arrow past both
            // guards.
            Host.Seconds(0.4f);
            Assert.True(guards.All(g => g.IsDead));
            // The arrow is still active after two kills, so hits don't use up a fire arrow.
            Assert.True(fire.gameObject.activeSelf);
        }
    }
}
