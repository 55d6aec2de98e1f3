using System.Collections.Generic;

public class ServerRequestManager : Singleton<ServerRequestManager>
{
	public const int SUCCESS = 0;

	public delegate void RequestCallback(int i_ResultCode, Dictionary<string, object> i_RequestData);

	public void SendRequest(string i_Request, Dictionary<string, object> i_Data, string i_Server, RequestCallback i_Callback, bool i_Option1, bool i_Option2, bool i_Option3)
	{
	}
}
