using UnityEngine;
using DaltaZo;

/// <summary>
/// Shown while a scene loads. The statics say what is loading and what comes next: once shown and
/// once m_AsyncOperation (when set) is done, it loads m_NextScene when one is set and follows that
/// load, or else pushes m_NextWindow; then it clears them and closes.
/// </summary>
public class LoadingWindow : Window
{
	public static AsyncOperation m_AsyncOperation;
	public static SceneID.ID m_NextScene;
	public static WindowID.ID m_NextWindow;

	bool m_Shown;
	bool m_Done;

	public override void OnFadeInComplete()
	{
		base.OnFadeInComplete();
		m_Shown = true;
	}

	protected override void Update()
	{
		base.Update();
		if( !m_Shown || m_Done || (m_AsyncOperation != null && !m_AsyncOperation.isDone) )
		{
			return;
		}

		if( m_NextScene != SceneID.ID.None )
		{
			m_AsyncOperation = Application.LoadLevelAsync( m_NextScene.ToString() );
			m_NextScene = SceneID.ID.None;
			return;
		}

		if( m_NextWindow != WindowID.ID.None )
		{
			WindowsManager.Instance.PushWindow( m_NextWindow, 0, null, "Windows", GetDisplayIndex() );
		}
		m_NextWindow = WindowID.ID.None;
		m_AsyncOperation = null;
		m_Done = true;
		CloseWindow();
	}
}
