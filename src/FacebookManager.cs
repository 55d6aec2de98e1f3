using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// The game's Facebook entry: it initialises the SDK through DefaultFacebookImpl when it wakes and
/// turns the SDK's results into CBRESULT with the error text for its callers.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	public enum CBRESULT
	{
		OK,
		ERROR,
	};

	public delegate void FacebookCallback(CBRESULT i_Result, string i_Error);

	public string m_FacebookAppID;

	private BaseFacebookImpl m_Impl;
	private bool m_Initialized = false;

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
		if (Instance == this)
		{
			m_Impl = new DefaultFacebookImpl();
			m_Impl.Init();
		}
	}

	/// <summary>
	/// FB.Init's completion callback.
	/// </summary>
	public void Facebook_InitCB()
	{
		m_Initialized = FB.IsInitialized;
	}

	public bool IsUserLoggedIn()
	{
		return m_Initialized && FB.IsLoggedIn;
	}

	public string GetUserID()
	{
		return IsUserLoggedIn() ? AccessToken.CurrentAccessToken.UserId : null;
	}

	public void Login(FacebookCallback i_Callback, string i_Permissions)
	{
		m_Impl.LogInWithPublishPermissions(new List<string> { i_Permissions }, result =>
			Answer(i_Callback, result, FB.IsLoggedIn));
	}

	public void Logout()
	{
		m_Impl.LogOut();
	}

	public void OpenFeedDialog(string i_ToId, string i_Link, string i_LinkName, string i_LinkCaption, string i_LinkDescription, string i_Picture, FacebookCallback i_Callback)
	{
		m_Impl.FeedShare(i_ToId, i_Link, i_LinkName, i_LinkCaption, i_LinkDescription, i_Picture, string.Empty, result =>
			Answer(i_Callback, result, true));
	}

	// OK only for a result without error that was not cancelled (and, for a login, left a user
	// logged in); otherwise ERROR with the SDK's error text.
	private static void Answer(FacebookCallback i_Callback, IResult i_Result, bool i_Done)
	{
		string error = i_Result.Cancelled ? "Cancelled" : i_Result.Error;
		if (i_Callback != null)
		{
			i_Callback(string.IsNullOrEmpty(error) && i_Done ? CBRESULT.OK : CBRESULT.ERROR, error);
		}
	}
}
