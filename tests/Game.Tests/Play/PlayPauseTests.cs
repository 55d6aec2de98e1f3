/*
 * Pauses the game through the focus and pause callbacks and checks what freezes and what comes
 * back on resume. Source uses reflection to pull one sound's AudioSource out of the audio
 * manager's private bank table. This lets the test tell a sound still marked as playing apart from
 * a source that has actually stopped.
 */
using System.Collections.Generic;
using DaltaZo;
using RenneVan;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

namespace Game.Tests.Play
{
	public class PlayPauseTests : PlayTest
	{
		/// <summary>
		/// The bank lookup throws KeyNotFoundException if the bank is missing from the dictionary.
		/// </summary>
		static AudioSource Source(AudioID_Global id)
		{
			var banks = (Dictionary<AudioBankID, AudioHandler>)Get(AudioManager.Instance, "m_AudioHandler");
			return (AudioSource)Get(banks[AudioBankID.Audio_Bajirao].m_controller.m_AudioEvents[id], "m_Source");
		}

		[Fact]
		public void LosingFocus_OpensThePausePopupWithTimeEffectsHeroAndSoundsFrozen_AndResumeRestoresTime()
		{
			Run();
			ProgressionManager.Instance.BestScore = 321;
			AudioManager.Instance.Play(AudioID_Global.ba_scream);
			Animator fx = FxManager.Instance.ShowFX(FxManager.FxType.fxSlash, Hero._transform, Vector3.zero).GetComponent<Animator>();
			// Set to unscaled time so the test can see the pause switch it to Normal and the
			// resume restore it.
			fx.updateMode = AnimatorUpdateMode.UnscaledTime;
			// Losing focus, regaining it and then ApplicationPause(false) is the sequence that
			// leads to the pause popup here.
			EngineHost.ApplicationFocus(false);
			EngineHost.ApplicationFocus(true);
			EngineHost.ApplicationPause(false);
			Host.Step(2);
			PausePopup popup = (PausePopup)Open(WindowID.ID.PausePopup);
			Assert.True(GameplayManager.Instance.IsPause);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(AnimatorUpdateMode.Normal, fx.updateMode);
			// The manager still counts the scream as playing while its source has halted.
			Assert.True(AudioManager.Instance.IsPlaying(AudioID_Global.ba_scream));
			Assert.False(Source(AudioID_Global.ba_scream).isPlaying);
			Assert.Equal("Paused", ((AudioMixer)Get(AudioManager.Instance, "m_MainMixer")).currentSnapshot.name);
			Assert.Equal("321", popup.m_Highscore.text);
			Assert.Equal(ChallengeManager.Instance.CurrentChallengeDescription, popup.m_Description.text);
			Assert.False(string.IsNullOrEmpty(popup.m_NameChallenge.text));
			float x = Hero._transform.position.x;
			// A second of paused stepping leaves x unchanged and the same popup open.
			Host.Seconds(1f);
			Assert.Equal(x, Hero._transform.position.x);
			Assert.Same(popup, Open(WindowID.ID.PausePopup));

			popup.OnClick_Resume();
			Host.Step(2);
			Assert.Null(Open(WindowID.ID.PausePopup));
			Assert.False(GameplayManager.Instance.IsPause);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(AnimatorUpdateMode.UnscaledTime, fx.updateMode);
			Assert.True(Source(AudioID_Global.ba_scream).isPlaying);
			// Half a second after resuming, the hero has moved on.
			Host.Seconds(0.5f);
			Assert.True(Hero._transform.position.x > x);
		}
	}
}
