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
			TextAsset file = Resources.Load<TextAsset>( "Strings" );
			foreach( string line in file.text.Split( '\n' ) )
			{
				int eq = line.IndexOf( '=' );
				if( eq > 0 && !line.StartsWith( "#" ) )
				{
					m_Strings[line.Substring( 0, eq ).Trim()] = line.Substring( eq + 1 ).Trim().Replace( "\\n", "\n" );
				}
			}
		}
		string text;
		return i_Key != null && m_Strings.TryGetValue( i_Key, out text ) ? text : i_Key;
	}
}
