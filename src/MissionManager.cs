/// <summary>
/// Mission tier and type IDs; NONE is 0 and the rest start at 2.
/// </summary>
public class MissionTierID
{
	public enum ID
	{
		NONE = 0,
		Tier_01 = 2,
		Tier_02 = 3,
		Tier_03 = 4,
	}
}

public class MissionTypeID
{
	public enum ID
	{
		NONE = 0,
		Type_01 = 2,
		Type_02 = 3,
	}
}
