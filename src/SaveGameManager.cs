public class SaveGameManager : Singleton<SaveGameManager>
{
	public void Register(string i_Key, RegisteredGameData.Load i_Load, RegisteredGameData.Save i_Save, RegisteredGameData.Reset i_Reset)
	{
	}
}
