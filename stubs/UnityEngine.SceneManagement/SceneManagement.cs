// Stand-in for Unity's UnityEngine.SceneManagement namespace (engine absent here): General.cs imports it, nothing in it is used.
namespace UnityEngine.SceneManagement
{
}
