using UnityEngine;

namespace DaltaZo
{
	/// <summary>
	/// Opens, finds and closes windows by WindowID. A window goes under the canvas object named
	/// "&lt;layer&gt;_&lt;displayIndex&gt;" (e.g. "Windows_0", "Popups_0").
	/// </summary>
	public class WindowsManager : Singleton<WindowsManager>
	{
		public void PushWindow(WindowID.ID i_Id, int i_Index = 0, object i_Data = null, string i_Layer = "Windows", int i_DisplayIndex = 0)
		{
		}

		public void PushToFront(WindowID.ID i_Id, int i_DisplayIndex)
		{
		}

		public Window GetWindow(WindowID.ID i_Id, int i_Index = 0)
		{
			return null;
		}

		public void RemoveWindow(WindowID.ID i_Id, int i_Index = 0)
		{
		}
	}
}
