using UnityEngine;

/// <summary>
/// The device's platform, and the build's store ids from the "Application" entries of PluginPlatformData.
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
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer: return Platform.Platform_iOS;
			case RuntimePlatform.Android: return Platform.Platform_Android;
			default: return Platform.Platform_WebGL;
		}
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
