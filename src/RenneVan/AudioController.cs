using System.Collections.Generic;

namespace RenneVan
{
	/// <summary>
	/// A bank's audio events by id.
	/// </summary>
	public class AudioController
	{
		public Dictionary<AudioID_Global, AudioEventBase> m_AudioEvents = new Dictionary<AudioID_Global, AudioEventBase>();
	}
}
