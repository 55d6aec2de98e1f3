/// <summary>
/// Per-plugin settings of the platform, read as strings by plugin and key.
/// </summary>
public class PluginPlatformData : Singleton<PluginPlatformData>
{
	public string GetData(string i_Plugin, string i_Key)
	{
		return null;
	}
}
