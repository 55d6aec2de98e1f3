public class LocalizationManager : Singleton<LocalizationManager>
{
	public string GetString(LocID i_Id)
	{
		return i_Id.ToString();
	}

	public string GetString(string i_Key)
	{
		return i_Key;
	}
}
