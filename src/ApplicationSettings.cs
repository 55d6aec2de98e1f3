public static class ApplicationSettings
{
	public enum Platform
	{
		Platform_iOS,
		Platform_Android,
	};

	public static Platform GetPlatform()
	{
		return Platform.Platform_Android;
	}

	public static string GetMarketID()
	{
		return string.Empty;
	}

	public static string GetBundleID()
	{
		return string.Empty;
	}
}
