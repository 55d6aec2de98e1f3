/*
 * Plays a level in the Gameplay scene, pauses it and quits through the confirmation popup, then
 * checks how the quit counter decides whether a ready AdColony video is shown. The constructor
 * marks a video as ready. Dispose clears that flag and the start and finish callbacks so that no
 * test passes them on to the next.
 */
using DaltaZo;
using RenneVan;
using UnityEngine;
using Xunit;

namespace Game.Tests.Platform
{
    // The pause popup's quit in the Gameplay scene with an AdColony video ready.
    public class PlatformAdsTests : EngineTest
    {
        public PlatformAdsTests()
        {
            Host.Reset();
            AdColony.SetVideoAvailable(true);
        }

        public override void Dispose()
        {
            AdColony.SetVideoAvailable(false);
            AdColony.OnVideoStarted = null;
            AdColony.OnVideoFinished = null;
            base.Dispose();
        }

        /// <summary>
        /// With 2 quits the count drops to 1 and no video plays, so the result music keeps playing.
        /// With 1 quit the count reaches zero, a video is shown, the count resets to 3 and one
        /// revive is granted.
        /// </summary>
        [Theory]
        [InlineData(2, 1, 0)]
        [InlineData(1, 3, 1)]
        public void QuitShowsAReadyVideoOnlyWhenTheCountReachesZero(int quits, int quitsAfter, int revives)
        {
            Assert.StartsWith("vz", AdColonyManager.Instance.GetZoneID("Quit")); // the settings' zone, which the SDK needs
            ProgressionManager progress = ProgressionManager.Instance;
            progress.ShowIntroSequence = false;
            progress.QuitCount = quits;
            GameplayScene.Load(false);
            Host.Step(2);
            ((StartLevelPopup)WindowsManager.Instance.GetWindow(WindowID.ID.StartLevelPopup)).OnClick_Start();
            Host.Seconds(1.5f);
            // The result music is started before quitting so that the check below can tell whether
            // the video stopped it.
            AudioManager.Instance.Play(AudioID_Global.mu_result);
            EngineHost.ApplicationPause(false);
            Host.Step(2);
            ((PausePopup)WindowsManager.Instance.GetWindow(WindowID.ID.PausePopup)).OnClick_Quit();
            Host.Step(2);
            ((ConfirmationPopup)WindowsManager.Instance.GetWindow(WindowID.ID.ConfirmationPopup)).OnClick_Accept();
            Host.Step(1);

            Assert.Equal(new[] { quitsAfter, revives }, new[] { progress.QuitCount, progress.ReviveCount });
            Assert.Equal(revives == 0, PlatformAudioTests.Source(AudioBankID.Audio_Music, AudioID_Global.mu_result).isPlaying);
            Host.Seconds(1f);
            // In both cases the quit ends in the Navigation scene one second later.
            Assert.Equal("Navigation", EngineHost.LoadedLevelName);
        }
    }
}
