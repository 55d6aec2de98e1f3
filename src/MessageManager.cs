using System;
using System.Collections.Generic;

/// <summary>
/// Sends named messages (e.g. "Pause", "QuitGameplay") to whoever listens. A listener whose object
/// was destroyed is dropped.
/// </summary>
public static class MessageManager
{
	static Dictionary<string, List<Delegate>> s_Listeners = new Dictionary<string, List<Delegate>>();

	public static void AddListener(string i_Message, Action i_Listener)
	{
		Add( i_Message, i_Listener );
	}

	public static void AddListener<T>(string i_Message, Action<T> i_Listener)
	{
		Add( i_Message, i_Listener );
	}

	public static void RemoveListener(string i_Message, Action i_Listener)
	{
		Remove( i_Message, i_Listener );
	}

	public static void RemoveListener<T>(string i_Message, Action<T> i_Listener)
	{
		Remove( i_Message, i_Listener );
	}

	/// <summary>
	/// Calls the listeners that take no argument.
	/// </summary>
	public static void Broadcast(string i_Message)
	{
		foreach( Delegate d in Listeners( i_Message ) )
		{
			Action a = d as Action;
			if( a != null )
			{
				a();
			}
		}
	}

	/// <summary>
	/// Calls the listeners that take a T.
	/// </summary>
	public static void Broadcast<T>(string i_Message, T i_Arg)
	{
		foreach( Delegate d in Listeners( i_Message ) )
		{
			Action<T> a = d as Action<T>;
			if( a != null )
			{
				a( i_Arg );
			}
		}
	}

	static void Add(string i_Message, Delegate i_Listener)
	{
		List<Delegate> list;
		if( !s_Listeners.TryGetValue( i_Message, out list ) )
		{
			list = s_Listeners[i_Message] = new List<Delegate>();
		}
		list.Add( i_Listener );
	}

	static void Remove(string i_Message, Delegate i_Listener)
	{
		List<Delegate> list;
		if( s_Listeners.TryGetValue( i_Message, out list ) )
		{
			list.Remove( i_Listener );
		}
	}

	// A copy, so a listener may add or remove listeners.
	static List<Delegate> Listeners(string i_Message)
	{
		List<Delegate> list;
		if( !s_Listeners.TryGetValue( i_Message, out list ) )
		{
			return new List<Delegate>();
		}
		list.RemoveAll( d => d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null );
		return new List<Delegate>( list );
	}
}
