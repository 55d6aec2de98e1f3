// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine absent here): text files beside the assembly, blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		// Text comes from <assembly dir>/Resources/<path>.<any extension>; other asset types are a blank
		// placeholder of the asked type named after the path. A missing text or prefab gives null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (s_Loaded.TryGetValue(key, out asset) && asset != null)
			{
				return asset;
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null)
				{
					asset = new TextAsset(File.ReadAllText(file));
				}
				else if (systemTypeInstance == typeof(TextAsset))
				{
					return null;
				}
			}
			if (asset == null)
			{
				if (systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					return null;
				}
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			}
			asset.name = Path.GetFileName(path);
			s_Loaded[key] = asset;
			return asset;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string exact = full + ".txt";
			if (File.Exists(exact))
			{
				return exact;
			}
			string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			return files.Length > 0 ? files[0] : null;
		}

		internal static void Reset()
		{
			s_Loaded.Clear();
		}
	}

	public class TextAsset : Object
	{
		internal TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; private set; }
	}
}
