using System;
using System.Collections.Generic;
using UnityEngine;

namespace DaltaZo
{
	/// <summary>
	/// Opens, finds and closes windows by WindowID. A window goes under the canvas object named
	/// "&lt;layer&gt;_&lt;displayIndex&gt;" (e.g. "Windows_0", "Popups_0"), a child of this object made on
	/// first use. Kept across level loads, with its canvases and the windows on them.
	/// </summary>
	public class WindowsManager : Singleton<WindowsManager>
	{
		[Serializable]
		public class WindowPrefab
		{
			public WindowID.ID m_ID;
			public GameObject m_Prefab;
		}

		public List<WindowPrefab> m_WindowPrefabs = new List<WindowPrefab>();

		// Open windows, back to front.
		List<Window> m_Windows = new List<Window>();

		public override void Awake()
		{
			m_DontDestroyOnLoad = true;
			base.Awake();
		}

		/// <summary>
		/// Instantiates the window's prefab on its canvas and lists it in front. A window of that id
		/// and index already open is brought to the front instead. i_Data is unused (callers pass null).
		/// </summary>
		public void PushWindow(WindowID.ID i_Id, int i_Index = 0, object i_Data = null, string i_Layer = "Windows", int i_DisplayIndex = 0)
		{
			if( GetWindow( i_Id, i_Index ) != null )
			{
				PushToFront( i_Id, i_DisplayIndex );
				return;
			}
			WindowPrefab entry = m_WindowPrefabs.Find( p => p.m_ID == i_Id );
			if( entry == null || entry.m_Prefab == null )
			{
				Console.WriteLine( "WindowsManager: no prefab for window " + i_Id );
				return;
			}
			GameObject go = Instantiate( entry.m_Prefab );
			go.transform.SetParent( GetCanvas( i_Layer, i_DisplayIndex ), false );
			Window window = go.GetComponent<Window>();
			window.m_ID = i_Id;
			window.m_Index = i_Index;
			window.m_Layer = i_Layer;
			window.m_DisplayIndex = i_DisplayIndex;
			m_Windows.Add( window );
		}

		/// <summary>
		/// Brings the open window in front (last on the canvas of that display index and in the
		/// list) and fades it in again, so OnFadeInComplete follows (BackgroundWindow.FadeIn).
		/// </summary>
		public void PushToFront(WindowID.ID i_Id, int i_DisplayIndex)
		{
			Window window = GetWindow( i_Id );
			if( window == null )
			{
				return;
			}
			m_Windows.Remove( window );
			m_Windows.Add( window );
			window.m_DisplayIndex = i_DisplayIndex;
			window.transform.SetParent( GetCanvas( window.m_Layer, i_DisplayIndex ), false );
			window.ShowAgain();
		}

		/// <summary>
		/// The open window (not closing) of that id and index, or null.
		/// </summary>
		public Window GetWindow(WindowID.ID i_Id, int i_Index = 0)
		{
			m_Windows.RemoveAll( w => w == null );
			return m_Windows.Find( w => w.m_ID == i_Id && w.m_Index == i_Index && w.IsOpen );
		}

		/// <summary>
		/// Closes the window at once (callers load a level or open the next window right after).
		/// </summary>
		public void RemoveWindow(WindowID.ID i_Id, int i_Index = 0)
		{
			Window window = GetWindow( i_Id, i_Index );
			if( window != null )
			{
				window.CloseWindow( false );
			}
		}

		/// <summary>
		/// The device's back key (Escape) goes to the front open window.
		/// </summary>
		void Update()
		{
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				m_Windows.RemoveAll( w => w == null );
				Window front = m_Windows.FindLast( w => w.IsOpen && w.gameObject.activeInHierarchy );
				if( front != null )
				{
					front.OnBackButton();
				}
			}
		}

		Transform GetCanvas(string i_Layer, int i_DisplayIndex)
		{
			string canvasName = i_Layer + "_" + i_DisplayIndex;
			Transform canvas = transform.Find( canvasName );
			if( canvas == null )
			{
				// A screen-space canvas: its size is the screen's (FxScore and ChestReward place icons by it).
				GameObject go = new GameObject( canvasName, typeof(RectTransform) );
				((RectTransform)go.transform).sizeDelta = new Vector2( Screen.width, Screen.height );
				go.transform.SetParent( transform, false );
				canvas = go.transform;
			}
			return canvas;
		}
	}
}
