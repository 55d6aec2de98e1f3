using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenneVan
{
	/// <summary>
	/// A bank's audio events: m_Events as the inspector lists them, m_AudioEvents by id once the bank
	/// woke (the first event listed with an id keeps it).
	/// </summary>
	[Serializable]
	public class AudioController
	{
		public List<AudioEventBase> m_Events = new List<AudioEventBase>();
		public Dictionary<AudioID_Global, AudioEventBase> m_AudioEvents = new Dictionary<AudioID_Global, AudioEventBase>();

		/// <summary>
		/// Gives each event its own AudioSource on the bank's object and maps the events by id.
		/// </summary>
		public void Init(GameObject i_Owner)
		{
			m_AudioEvents = new Dictionary<AudioID_Global, AudioEventBase>();
			foreach (AudioEventBase ev in m_Events)
			{
				if (!m_AudioEvents.ContainsKey(ev.m_ID))
				{
					ev.Init(i_Owner.AddComponent<AudioSource>());
					m_AudioEvents.Add(ev.m_ID, ev);
				}
			}
		}
	}
}
