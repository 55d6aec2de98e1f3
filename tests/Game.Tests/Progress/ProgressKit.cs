using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests.Progress
{
	// Host helpers of the Progress tests.
	static class ProgressKit
	{
		// The game is closed and started again: every object is gone, the save folder stays.
		public static void RestartGame()
		{
			string path = Application.persistentDataPath;
			EngineHost.Reset();
			Application.persistentDataPath = path;
		}

		// Gives every unset public widget field (objects, labels, images, sprites; arrays of n) a child or asset,
		// as the prefab's hierarchy would.
		public static T Wire<T>(T c, int n = 1) where T : Component
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if (f.GetValue(c) != null || (t != typeof(GameObject) && t != typeof(TextMeshProUGUI) && t != typeof(Image) && t != typeof(Sprite)))
					continue;
				Array items = Array.CreateInstance(t, f.FieldType.IsArray ? n : 1);
				for (int i = 0; i < items.Length; i++)
				{
					GameObject child = t == typeof(Sprite) ? null : new GameObject(f.Name + i);
					if (child != null)
						child.transform.SetParent(c.transform, false);
					items.SetValue(t == typeof(Sprite) ? new Sprite() : t == typeof(GameObject) ? child : (object)child.AddComponent(t), i);
				}
				f.SetValue(c, f.FieldType.IsArray ? items : items.GetValue(0));
			}
			return c;
		}
	}
}
