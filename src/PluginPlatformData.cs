using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-plugin settings of the platform, read as strings by plugin and key from the text asset
/// "PluginPlatformData" (one "Plugin.Key=Value" a line; lines starting with # are comments).
/// </summary>
public class PluginPlatformData : Singleton<PluginPlatformData>
{
	private Dictionary<string, string> m_Data = null;

	public override void Awake()
	{
		m_DontDestroyOnLoad = true;
		base.Awake();
	}

	/// <summary>
	/// The value, or null when the plugin has no such key.
	/// </summary>
	public string GetData(string i_Plugin, string i_Key)
	{
		string value;
		return Data.TryGetValue(i_Plugin + "." + i_Key, out value) ? value : null;
	}

	/// <summary>
	/// Replaces a value for this run (the host points the settings at its own services).
	/// </summary>
	public void SetData(string i_Plugin, string i_Key, string i_Value)
	{
		Data[i_Plugin + "." + i_Key] = i_Value;
	}

	private Dictionary<string, string> Data
	{
		get
		{
			if (m_Data == null)
			{
				m_Data = ReadKeyValues("PluginPlatformData");
			}
			return m_Data;
		}
	}

	/// <summary>
	/// The "key=value" lines of a text resource (lines starting with # are comments); the strings
	/// file has the same form.
	/// </summary>
	internal static Dictionary<string, string> ReadKeyValues(string i_Resource)
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		foreach (string raw in Resources.Load<TextAsset>(i_Resource).text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (eq > 0 && !line.StartsWith("#"))
			{
				values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
		return values;
	}
}
