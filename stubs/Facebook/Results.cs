// Stand-in for the Facebook SDK's Facebook.Unity result types and access token (SDK absent here; ILoginResult is in src).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        public AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions != null ? new List<string>(permissions) : new List<string>();
        }
    }

    // One result shape for every call: Error is null on success; nobody cancels here.
    public class FBResult : ILoginResult, IShareResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public bool Cancelled { get { return false; } }
        public AccessToken AccessToken { get; set; }

        public FBResult(string error)
        {
            Error = error;
        }
    }
}
