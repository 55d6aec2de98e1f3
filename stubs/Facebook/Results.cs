// Stand-in for the Facebook SDK's Facebook.Unity result types and access token (SDK absent here; ILoginResult is in src).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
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

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            Permissions = permissions != null ? new List<string>(permissions) : new List<string>();
        }
    }

    // One result shape for every call: Error is null on success; RawResult is the service's JSON answer.
    public class FBResult : ILoginResult, IShareResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }
        public AccessToken AccessToken { get; set; }

        public FBResult(string error, string rawResult, bool cancelled = false)
        {
            Error = error;
            RawResult = rawResult;
            Cancelled = cancelled;
        }
    }
}
