// Stand-in for Unity's coroutine yield instructions WaitForSeconds and WaitForEndOfFrame (engine absent here).
namespace UnityEngine
{
	// Waits this many seconds of scaled time.
	public sealed class WaitForSeconds
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	// Resumes after the frame's LateUpdate and rendering, before the frame's destroys.
	public sealed class WaitForEndOfFrame
	{
	}
}
