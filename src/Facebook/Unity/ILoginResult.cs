/*
 * Extends the shared result contract with a readable and writable access token for login results.
 */
using Facebook.MiniJSON;

namespace Facebook.Unity
{
  public interface ILoginResult : IResult
  {
    AccessToken AccessToken { get; set; }
  }
}
