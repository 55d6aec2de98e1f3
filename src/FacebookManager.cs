public class FacebookManager : Singleton<FacebookManager>
{
	public enum CBRESULT
	{
		OK,
		ERROR,
	};

	public delegate void FacebookCallback(CBRESULT i_Result, string i_Error);

	public string m_FacebookAppID;

	/// <summary>
	/// FB.Init's completion callback.
	/// </summary>
	public void Facebook_InitCB()
	{
	}

	public bool IsUserLoggedIn()
	{
		return false;
	}

	public string GetUserID()
	{
		return null;
	}

	public void Login(FacebookCallback i_Callback, string i_Permissions)
	{
	}

	public void Logout()
	{
	}

	public void OpenFeedDialog(string i_ToId, string i_Link, string i_LinkName, string i_LinkCaption, string i_LinkDescription, string i_Picture, FacebookCallback i_Callback)
	{
	}
}
