public class ApplicationManager : Singleton<ApplicationManager>
{
	/// <summary>
	/// Ordered from weakest to strongest device: code compares levels with &lt; and &gt;=.
	/// </summary>
	public enum DeviceLevel
	{
		Low,
		Normal,
		High,
	};

	public DeviceLevel m_DeviceLevel = DeviceLevel.Normal;
}
