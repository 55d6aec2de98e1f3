/// <summary>
/// Maps the game's ad placements (e.g. "Quit") to AdColony zone ids.
/// </summary>
public class AdColonyManager : Singleton<AdColonyManager>
{
	public string GetZoneID(string i_ZoneName)
	{
		return null;
	}
}
