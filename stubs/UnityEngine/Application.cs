// Stand-in for Unity's UnityEngine.Application and AsyncOperation (engine absent here).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_PersistentDataPath;

		public static bool isPlaying
		{
			get { return true; }
		}

		// The device the game runs on; the host may set it (an Android phone unless set).
		public static RuntimePlatform platform = RuntimePlatform.Android;

		// A folder the host may set; by default one per process under the temp dir, created on first use.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "GamePersistentData-" + Environment.ProcessId);
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		// The load happens at the end of the current frame (or of the next EngineHost.Step when called between frames).
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineHost.RequestLoad(levelName);
		}
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		WebGLPlayer,
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}
