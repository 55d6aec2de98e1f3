/// <summary>
/// Maps the game's ad placements (e.g. "Quit") to AdColony zone ids, from the "AdColony" entries of
/// PluginPlatformData.
/// </summary>
public class AdColonyManager : Singleton<AdColonyManager>
{
	public string GetZoneID(string i_ZoneName)
	{
		return PluginPlatformData.Instance.GetData("AdColony", i_ZoneName);
	}
}
