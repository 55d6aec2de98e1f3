using UnityEngine;

namespace RenneVan
{
	/// <summary>
	/// One audio bank: plays its events by name or by id.
	/// </summary>
	public class AudioHandler : MonoBehaviour
	{
		public AudioController m_controller = new AudioController();

		public void Play(string i_SoundEvent, Transform i_Transform)
		{
		}

		public void Play(AudioID_Global i_SoundEvent, Transform i_Transform)
		{
		}

		public void PlayAtTime(string i_SoundEvent, Transform i_Transform, float i_StartTime)
		{
		}

		public void PlayAtTime(AudioID_Global i_SoundEvent, Transform i_Transform, float i_StartTime)
		{
		}

		public void Stop(string i_SoundEvent)
		{
		}

		public void Stop(AudioID_Global i_SoundEvent)
		{
		}

		public void Pause(string i_SoundEvent)
		{
		}

		public void Pause(AudioID_Global i_SoundEvent)
		{
		}

		public bool IsPlaying(string i_SoundEvent)
		{
			return false;
		}

		public bool IsPlaying(AudioID_Global i_SoundEvent)
		{
			return false;
		}

		public bool IsLooping(string i_SoundEvent)
		{
			return false;
		}

		public bool IsLooping(AudioID_Global i_SoundEvent)
		{
			return false;
		}
	}
}
