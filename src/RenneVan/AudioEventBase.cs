using System;
using UnityEngine;

namespace RenneVan
{
	/// <summary>
	/// One sound event of a bank: its clip and settings as the inspector gives them, played through an
	/// AudioSource that the bank gives it when it wakes.
	/// </summary>
	[Serializable]
	public class AudioEventBase
	{
		public AudioID_Global m_ID;
		public AudioClip m_Clip;
		public bool m_Loop;

		// The source the bank gave it (the host reads its play state).
		[NonSerialized]
		public AudioSource m_Source;
		// Paused events still count as playing, so that ResumeAllSound's IsPlaying test finds what
		// PauseAllSound paused and its Play resumes them.
		private bool m_Paused;

		public void Init(AudioSource i_Source)
		{
			m_Source = i_Source;
			m_Source.clip = m_Clip;
			m_Source.loop = m_Loop;
		}

		/// <summary>
		/// Resumes a paused event, else starts it from the beginning. The game's sounds are 2D, so the
		/// emitting transform does not move the source.
		/// </summary>
		public void Play(Transform i_Transform)
		{
			if (m_Paused)
			{
				m_Paused = false;
				m_Source.UnPause();
			}
			else
			{
				PlayAtTime(i_Transform, 0f);
			}
		}

		public void PlayAtTime(Transform i_Transform, float i_StartTime)
		{
			m_Paused = false;
			m_Source.Stop();
			m_Source.time = i_StartTime;
			m_Source.Play();
		}

		public void Stop()
		{
			m_Paused = false;
			m_Source.Stop();
		}

		public void Pause()
		{
			if (m_Source.isPlaying)
			{
				m_Paused = true;
				m_Source.Pause();
			}
		}

		public bool IsPlaying()
		{
			return m_Source.isPlaying || m_Paused;
		}

		public bool IsLooping()
		{
			return m_Source.loop;
		}

		public void SetPitch(float i_Pitch)
		{
			m_Source.pitch = i_Pitch;
		}

		public void Mute(bool i_Mute)
		{
			m_Source.mute = i_Mute;
		}
	}
}
