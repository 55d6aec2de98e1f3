/// <summary>
/// Device-wide settings. m_DeviceLevel ranks the device; LowEndDestroy drops what a weaker device
/// should not carry.
/// </summary>
public class ApplicationManager : Singleton<ApplicationManager>
{
	/// <summary>
	/// Ordered from weakest to strongest device: code compares levels with &lt; and &gt;=.
	/// </summary>
	public enum DeviceLevel
	{
		Low,
		Normal,
	};

	public DeviceLevel m_DeviceLevel = DeviceLevel.Normal;

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
	}
}
