// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace (SDK absent here): ILoginResult.cs imports it, nothing in it is used.
namespace Facebook.MiniJSON
{
}
