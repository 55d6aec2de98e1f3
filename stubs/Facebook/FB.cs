// Stand-in for the Facebook SDK's Facebook.Unity.FB service (SDK absent here): answers every call through its callback at once, with no network.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public static class FB
    {
        const string k_NotInitialized = "FB.Init() has not been called";
        const string k_NotLoggedIn = "An active access token must be used to query information about the current user.";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        // Host only: the account that logs in.
        public static string UserId = "100000000000001";

        // Host only: what each successful FeedShare posted, in order.
        public struct Post
        {
            public string toId, linkDescription;
        }

        public static readonly List<Post> Posts = new List<Post>();

        // Host only: back to a fresh, uninitialised service.
        public static void Reset()
        {
            Posts.Clear();
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Unlike the SDK, which initialises asynchronously and uses appId and the settings, this
        /// stub ignores every argument and calls onInitComplete before returning.
        /// </summary>
        public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests, string authResponse, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Unlike the SDK, which shows a login dialog that the user may cancel, this stub logs
        /// UserId in at once with exactly the requested permissions.
        /// </summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            FBResult result = new FBResult(Refusal(false));
            if (result.Error == null)
            {
                AccessToken.CurrentAccessToken = new AccessToken(UserId, permissions);
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            Answer(callback, result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // No query is sent; even when logged in, the callback gets a result carrying no graph
            // data.
            Answer(callback, new FBResult(Refusal(true)));
        }

        // The feed dialog needs no login (it asks the user itself); it posts at once.
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
        {
            string error = Refusal(false);
            if (error == null)
            {
                Posts.Add(new Post { toId = toId, linkDescription = linkDescription });
            }
            Answer(callback, new FBResult(error));
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Answer(callback, new FBResult(Refusal(true)));
        }

        static string Refusal(bool needsLogin)
        {
            if (!IsInitialized)
            {
                return k_NotInitialized;
            }
            return needsLogin && !IsLoggedIn ? k_NotLoggedIn : null;
        }

        static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
