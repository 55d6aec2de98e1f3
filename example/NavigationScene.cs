// The Navigation scene (the menus' scene) as the Unity editor would hold it: its camera. The menu windows live on the
// WindowsManager's canvases, kept across scene loads.
using UnityEngine;

public static class NavigationScene
{
	public const string Name = "Navigation";

	public static void Build()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
	}
}
