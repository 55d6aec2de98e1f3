/*
 * Bridges the game to a native Java class for a rate-this-app dialog, mute-switch detection and
 * push-notification token upload. Awake hands the native side this GameObject's name, and the
 * string-taking handlers below, which nothing in this class calls, receive the native results and
 * clear the pending state. One busy flag covers both the dialog and mute detection, so only one of
 * them can be pending at a time. A new push token is held as "confirming" until the token server
 * answers with success, and then becomes current; both tokens are saved through SaveGameManager.
 */
using System.Collections.Generic;
using DravatroSerialization;
using UnityEngine;

public class CoreFunctionalities : Singleton<CoreFunctionalities>
{
    public delegate void RateAppCallback(bool ab_Result);
    public delegate void MuteCallback(bool ab_Muted);
    
    /// <summary>
    /// Held only until the matching native result arrives, then cleared after a single call.
    /// </summary>
    private RateAppCallback m_RateAppCallback = null;
    private MuteCallback m_MuteStateCallback = null;
    /// <summary>
    /// Shared by both public operations: while true, ShowRateThisAppDialog and DetectMuteSwitch
    /// refuse new requests.
    /// </summary>
    private bool m_WaitingOperation = false;
    /// <summary>
    /// Last token the server accepted; a registration that repeats it sends nothing.
    /// </summary>
    private string m_CurrentPushNotificationToken;
    /// <summary>
    /// Token sent to the server and awaiting its reply; promoted to current by PushNotifRequest on
    /// success.
    /// </summary>
    private string m_ConfirmingPushNotificationToken;
    /// <summary>
    /// Left empty when not configured, which turns off token upload in DidRegisterPushNotification.
    /// </summary>
    private string m_PushNotifTokenServer = string.Empty;
    private AndroidJavaClass m_AndroidClass;

    public override void Awake()
    {        
        m_CurrentPushNotificationToken = string.Empty;
        m_ConfirmingPushNotificationToken = string.Empty;

        m_DontDestroyOnLoad = true;

        base.Awake();
        
        // The GameObject name is passed so the native side has this object's name.
        CoreFunctionalities_Init(name);
    }

    public void Start()
    {      
		string ls_Alerts = PluginPlatformData.Instance.GetData("Galdavo_CoreFunctionalities", "PushNotif_Alerts");
		string ls_Sounds = PluginPlatformData.Instance.GetData("Galdavo_CoreFunctionalities", "PushNotif_Sounds");
		string ls_Badges = PluginPlatformData.Instance.GetData("Galdavo_CoreFunctionalities", "PushNotif_Badges");
		m_PushNotifTokenServer = PluginPlatformData.Instance.GetData("Galdavo_CoreFunctionalities", "PushNotif_Server");

		bool ab_Alerts = false;
		bool ab_Sounds = false;
		bool ab_Badges = false;

        // A missing or empty setting leaves the flag false; bool.Parse accepts only "true" or
        // "false" (any case) and throws FormatException on other text.
        if (!string.IsNullOrEmpty(ls_Alerts))
        {
            ab_Alerts = bool.Parse(ls_Alerts);
        }

        if (!string.IsNullOrEmpty(ls_Sounds))
        {
            ab_Sounds = bool.Parse(ls_Sounds);
        }
      
        if (!string.IsNullOrEmpty(ls_Badges))
        {
            ab_Badges = bool.Parse(ls_Badges);
        } 

        // Call it only for iOS
        CoreFunctionalities_EnablePushNotification(ab_Alerts, ab_Sounds, ab_Badges);

        // Registered under the full type name, with load, save and reset handlers for the token
        // fields.
        Singleton<SaveGameManager>.Instance.Register(
            GetType().ToString(),
            new RegisteredGameData.Load(LoadGame),
            new RegisteredGameData.Save(SaveGame),
            new RegisteredGameData.Reset(ResetData));
    }
    
    private void LoadGame(System.IO.BinaryReader ao_InputStream)
    {
        DravatroSerializer<string>.Read(ao_InputStream, ref m_CurrentPushNotificationToken);
        // A stream that ends after the first string leaves the confirming token empty, as set in
        // Awake.
        if (ao_InputStream.BaseStream.Position < ao_InputStream.BaseStream.Length)
        {
            DravatroSerializer<string>.Read(ao_InputStream, ref m_ConfirmingPushNotificationToken);            
        }
    }

    private void SaveGame(System.IO.BinaryWriter ao_OutputStream)
    {
        // The write order must match the read order in LoadGame.
        DravatroSerializer<string>.Write(ao_OutputStream, m_CurrentPushNotificationToken);
        DravatroSerializer<string>.Write(ao_OutputStream, m_ConfirmingPushNotificationToken);
    }

    private void ResetData()
    {
        // With the current token empty, any later non-empty token differs from it and is uploaded
        // again.
        m_CurrentPushNotificationToken = string.Empty;
    }

    public bool ShowRateThisAppDialog(
        string ao_Title,
        string ao_Message,
        string ao_OKText,
        string ao_CancelText,
        RateAppCallback ao_Callback)
    {
        // Returns false and queues nothing when the callback is null or another operation is
        // pending.
        if (ao_Callback != null && IsBusy() == false)
        {
            m_RateAppCallback = ao_Callback;
            // Stays true until RateThisAppResult runs; until then both public operations are
            // refused.
            m_WaitingOperation = true;

            CoreFunctionalities_ShowRateThisApp(
                ao_Title,
                ao_Message,
                ao_OKText,
                ao_CancelText,
				ApplicationSettings.GetMarketID());

            return true;
        }

        return false;
    }

    public void DetectMuteSwitch(MuteCallback ao_MuteCallback)
    {
        if (ao_MuteCallback != null && IsBusy() == false)
        {
            m_MuteStateCallback = ao_MuteCallback;
            m_WaitingOperation = true;

            CoreFunctionalities_DetectMuteSwitch();
        }
    }

    private bool IsBusy()
    {
        return m_WaitingOperation;
    }

    private void RateThisAppResult(string ao_Result)
    {
        if (m_RateAppCallback != null)
        {
            // Only the exact text "YES" counts as true; "yes" or "OK" give false.
            m_RateAppCallback(ao_Result.Equals("YES"));
            m_RateAppCallback = null;
        }

        // Cleared even when no callback was set, so a stray result still frees the busy flag.
        m_WaitingOperation = false;
    }

    /// <summary>
    /// Example: "&lt;ab12 cd34&gt;" becomes "ab12cd34" after the three replacements.
    /// </summary>
    private void DidRegisterPushNotification(string ao_Token)
    {        
        //Convert the token to a hex value without < and >       
        ao_Token = ao_Token.Replace(" ", string.Empty);
        ao_Token = ao_Token.Replace("<", string.Empty);
        ao_Token = ao_Token.Replace(">", string.Empty);

        // A token equal to the accepted one is not sent again.
        if (m_CurrentPushNotificationToken != ao_Token)
        {
            if (!string.IsNullOrEmpty(m_PushNotifTokenServer))
            {
                Dictionary<string, object> lo_Data = new Dictionary<string, object>();
                lo_Data.Add("token", ao_Token);

                // Set before the platform check, so on other platforms the token stays recorded as
                // confirming, but no request is sent.
                m_ConfirmingPushNotificationToken = ao_Token;

                if (ApplicationSettings.GetPlatform() == ApplicationSettings.Platform.Platform_iOS)
                {
                    lo_Data.Add("type", 1); //1 = iOS
                }
				else if (ApplicationSettings.GetPlatform() == ApplicationSettings.Platform.Platform_Android)
				{
					lo_Data.Add("type", 2); //2 = Android
				}
				else
				{
					return;
				}

                Singleton<ServerRequestManager>.Instance.SendRequest(
                    "pushnotiftoken",
                    lo_Data,
                    m_PushNotifTokenServer,
                    PushNotifRequest,
                    false,
                    true,
                    true);
            }
        }
    }

    private void PushNotifRequest(int ai_ResultCode, Dictionary<string, object> ao_RequestData)
    {
        // On failure both tokens stay as they are, so the next registration with the same token
        // differs from current and is sent again.
        if (ai_ResultCode == ServerRequestManager.SUCCESS)
        {
            m_CurrentPushNotificationToken = m_ConfirmingPushNotificationToken;
            m_ConfirmingPushNotificationToken = string.Empty;
        }     
        else
        {            
        }
    }

    private void Mute_State(string ao_MuteState)
    {
        if (m_MuteStateCallback != null)
        {
            // Only the exact lowercase text "true" means muted.
            m_MuteStateCallback(ao_MuteState == "true");
            m_MuteStateCallback = null;
        }

        m_WaitingOperation = false;
    }

    private void InitJava()
    {
        // Created once on first use and reused by every later native call.
        if (m_AndroidClass == null)
        {
            m_AndroidClass = new AndroidJavaClass("com.Galdavo.CoreFunctionalities");
        }
    }

    private void CoreFunctionalities_Init(string ao_ObjectName)
    {
        InitJava();
        m_AndroidClass.CallStatic("CoreFunctionalities_Init", ao_ObjectName);
    }

    private void CoreFunctionalities_ShowRateThisApp(string ao_Title, string ao_Message, string ao_OKText, string ao_CancelText, string ao_AppID)
    {
        InitJava();
        m_AndroidClass.CallStatic("CoreFunctionalities_ShowRateThisApp", ao_Title, ao_Message, ao_OKText, ao_CancelText, ApplicationSettings.GetBundleID());
    }

    private void CoreFunctionalities_EnablePushNotification(bool ab_Alerts, bool ab_Sounds, bool ab_Badges)
    {
        // Not available for android
    }

    private void CoreFunctionalities_DetectMuteSwitch()
    {
        InitJava();
        
        m_AndroidClass.CallStatic("CoreFunctionalities_DetectMuteSwitch");
    }
}
