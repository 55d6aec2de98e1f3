using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// English texts from Resources/Strings.txt: one "key=text" a line ("#" a comment), a key for every
/// LocID member.
/// "\n" in a text is a line break. A key without text gives the key itself.
/// </summary>
public class LocalizationManager : Singleton<LocalizationManager>
{
	Dictionary<string, string> m_Strings;

	public string GetString(LocID i_Id)
	{
		return GetString( i_Id.ToString() );
	}

	public string GetString(string i_Key)
	{
		if( m_Strings == null )
		{
			m_Strings = new Dictionary<string, string>();
			foreach( KeyValuePair<string, string> entry in PluginPlatformData.ReadKeyValues( "Strings" ) )
			{
				m_Strings[entry.Key] = entry.Value.Replace( "\\n", "\n" );
			}
		}
		string text;
		return i_Key != null && m_Strings.TryGetValue( i_Key, out text ) ? text : i_Key;
	}
}
