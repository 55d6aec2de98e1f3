/*
 * Puts the Facebook SDK calls used by the game behind an abstract class, so callers work with
 * BaseFacebookImpl rather than the static FB API. DefaultFacebookImpl forwards each call to FB,
 * turning empty strings into null URIs for sharing. Init reads its flags from PluginPlatformData
 * and takes the app ID and completion callback from the FacebookManager singleton.
 */
using Facebook.Unity;
using System.Collections.Generic;

public abstract class BaseFacebookImpl
{

    // This would have been much better if it was: using FBImpl = Singleton<DefaultFacebookImpl>;

	//      however, we currently cannot bundle the facebook dll with anything else

    public abstract void Init();

    public abstract void Api(string command, HttpMethod httpMethod, FacebookDelegate<IGraphResult> resultCallback);

    public abstract void LogInWithPublishPermissions(IEnumerable<string> scope, FacebookDelegate<ILoginResult> callback);

    public abstract void LogOut();

    /// <summary>
    /// The link and picture defaults are empty strings; DefaultFacebookImpl treats an empty value
    /// as absent.
    /// </summary>
    public abstract void FeedShare(string toId, string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", FacebookDelegate<IShareResult> callback = null);

    public abstract void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = new int?(), string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null);

}

public class DefaultFacebookImpl : BaseFacebookImpl
{

    public DefaultFacebookImpl()
    {

    }

    public override void Init()
    {
        bool enableCookie = false;
        // TryParse sets the flag to false when the setting is missing or not "true" or "false", so
        // every Init flag defaults to off.
        bool.TryParse(PluginPlatformData.Instance.GetData("Facebook", "Cookie"), out enableCookie);

        bool debugStatus = false;
        bool.TryParse(PluginPlatformData.Instance.GetData("Facebook", "Status"), out debugStatus);

        bool frictionless = false;
        bool.TryParse(PluginPlatformData.Instance.GetData("Facebook", "FrictionLess"), out frictionless);

        // The app ID and the init-complete callback both come from FacebookManager, which must
        // already exist when Init runs.
        FB.Init(
            Singleton<FacebookManager>.Instance.m_FacebookAppID,
            enableCookie,
            true,
            debugStatus,
            false,
            frictionless,
            null,
            null,
            Singleton<FacebookManager>.Instance.Facebook_InitCB);
    }

    public override void Api(string command, HttpMethod httpMethod, FacebookDelegate<IGraphResult> resultCallback)
    {
        FB.API(command, httpMethod, resultCallback);
    }

    public override void LogInWithPublishPermissions(IEnumerable<string> scope, FacebookDelegate<ILoginResult> callback)
    {
        FB.LogInWithPublishPermissions(scope, callback);
    }

    public override void LogOut()
    {
        FB.LogOut();
    }

    public override void FeedShare(string toId, string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
    {
        // An empty link or picture becomes a null Uri. A non-empty value must be an absolute URI,
        // or the System.Uri constructor throws UriFormatException before FB.FeedShare is reached.
        FB.FeedShare(
            toId,
            string.IsNullOrEmpty(link) ? null : new System.Uri(link),
            linkName,
            linkCaption,
            linkDescription,
            string.IsNullOrEmpty(picture) ? null : new System.Uri(picture),
            mediaSource,
            callback);
    }

    public override void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = new int?(), string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) 
    {
        // All arguments pass through unchanged; the default maxRecipients, new int?(), is null, so
        // no limit is given.
        FB.AppRequest(
            message,
            to,
            filters,
            excludeIds,
            maxRecipients,
            data,
            title,
            callback);
    }

}
