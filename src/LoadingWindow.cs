using UnityEngine;
using DaltaZo;

/// <summary>
/// Shown while a scene loads. The statics say what is loading and what comes next.
/// </summary>
public class LoadingWindow : Window
{
	public static AsyncOperation m_AsyncOperation;
	public static SceneID.ID m_NextScene;
	public static WindowID.ID m_NextWindow;
}
