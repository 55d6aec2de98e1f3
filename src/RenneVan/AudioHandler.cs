/*
 * Owns an AudioController, and its events can be played, paused, stopped or queried by
 * AudioID_Global or by that enum's member name. Every call goes through Find, which looks the id
 * up in the controller's m_AudioEvents. A name that does not parse, or an id with no event, makes
 * play, stop and pause do nothing and the queries answer false.
 */
using System;
using UnityEngine;

namespace RenneVan
{
	/// <summary>
	/// One audio bank: registers its events with AudioManager under m_BankName (an AudioBankID name)
	/// while it lives, and plays them by name or by id.
	/// </summary>
	public class AudioHandler : MonoBehaviour
	{
		public string m_BankName;
		public AudioController m_controller = new AudioController();

		void Awake()
		{
			// The controller is initialised before registering, so it is set up before
			// AudioManager can hand this bank out.
			m_controller.Init(gameObject);
			Singleton<AudioManager>.Instance.Register(m_BankName, this);
		}

		void OnDestroy()
		{
			// During teardown the manager may already be gone; do not create a new one.
			if (!Singleton<AudioManager>.IsDestroyed())
			{
				Singleton<AudioManager>.Instance.Unregister(m_BankName);
			}
		}

		private AudioEventBase Find(AudioID_Global i_SoundEvent)
		{
			AudioEventBase ev;
			// A missing id gives null, which the callers' ?. or null check turns into a no-op or
			// false.
			return m_controller.m_AudioEvents.TryGetValue(i_SoundEvent, out ev) ? ev : null;
		}

		private AudioEventBase Find(string i_SoundEvent)
		{
			AudioID_Global id;
			// Enum.TryParse is case-sensitive here and also accepts numbers. For example, "3"
			// parses to the id of value 3 even if no member has it; such an id then just finds no
			// event. A null name gives false.
			return Enum.TryParse(i_SoundEvent, out id) ? Find(id) : null;
		}

		public void Play(string i_SoundEvent, Transform i_Transform)
		{
			Find(i_SoundEvent)?.Play(i_Transform);
		}

		public void Play(AudioID_Global i_SoundEvent, Transform i_Transform)
		{
			Find(i_SoundEvent)?.Play(i_Transform);
		}

		public void PlayAtTime(string i_SoundEvent, Transform i_Transform, float i_StartTime)
		{
			Find(i_SoundEvent)?.PlayAtTime(i_Transform, i_StartTime);
		}

		public void PlayAtTime(AudioID_Global i_SoundEvent, Transform i_Transform, float i_StartTime)
		{
			Find(i_SoundEvent)?.PlayAtTime(i_Transform, i_StartTime);
		}

		public void Stop(string i_SoundEvent)
		{
			Find(i_SoundEvent)?.Stop();
		}

		public void Stop(AudioID_Global i_SoundEvent)
		{
			Find(i_SoundEvent)?.Stop();
		}

		public void Pause(string i_SoundEvent)
		{
			Find(i_SoundEvent)?.Pause();
		}

		public void Pause(AudioID_Global i_SoundEvent)
		{
			Find(i_SoundEvent)?.Pause();
		}

		public bool IsPlaying(string i_SoundEvent)
		{
			AudioEventBase ev = Find(i_SoundEvent);
			return ev != null && ev.IsPlaying();
		}

		public bool IsPlaying(AudioID_Global i_SoundEvent)
		{
			AudioEventBase ev = Find(i_SoundEvent);
			return ev != null && ev.IsPlaying();
		}

		public bool IsLooping(string i_SoundEvent)
		{
			AudioEventBase ev = Find(i_SoundEvent);
			return ev != null && ev.IsLooping();
		}

		public bool IsLooping(AudioID_Global i_SoundEvent)
		{
			AudioEventBase ev = Find(i_SoundEvent);
			return ev != null && ev.IsLooping();
		}
	}
}
