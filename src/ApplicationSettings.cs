using System;

/// <summary>
/// The build's platform and store ids, from the "Application" entries of PluginPlatformData.
/// </summary>
public static class ApplicationSettings
{
	public enum Platform
	{
		Platform_iOS,
		Platform_Android,
		Platform_WebGL,
	};

	public static Platform GetPlatform()
	{
		return (Platform)Enum.Parse(typeof(Platform), PluginPlatformData.Instance.GetData("Application", "Platform"));
	}

	public static string GetMarketID()
	{
		return PluginPlatformData.Instance.GetData("Application", "MarketID");
	}

	public static string GetBundleID()
	{
		return PluginPlatformData.Instance.GetData("Application", "BundleID");
	}
}
