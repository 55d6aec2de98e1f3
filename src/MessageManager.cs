/// <summary>
/// Sends named messages (e.g. "Pause", "QuitGameplay") to whoever listens.
/// </summary>
public static class MessageManager
{
	public static void Broadcast(string i_Message)
	{
	}

	public static void Broadcast<T>(string i_Message, T i_Arg)
	{
	}
}
