// Stand-in for Unity's UnityEngine.MonoBehaviour and Coroutine (engine absent here): invokes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Each behaviour keeps its own coroutines and invokes, and EngineHost holds the same entries
	/// in global lists that it steps every frame. Stopping or cancelling only sets flags, and the
	/// global lists drop those entries at the next Step. A coroutine runs its first part as soon as
	/// it starts.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableCalled;
		internal List<Coroutine> m_Routines = new List<Coroutine>();
		internal List<Invocation> m_Invokes = new List<Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		// The named method (private too) makes the IEnumerator, given value as its one argument if it takes one.
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				EngineHost.LogException(new MissingMethodException("Coroutine '" + methodName + "' couldn't be started!"));
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, EngineHost.ArgsFor(m, value), null);
			}
			catch (Exception e)
			{
				EngineHost.LogException(e);
				return null;
			}
			return StartRoutine(routine, methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (m_Destroyed || m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
			{
				Console.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			m_Routines.Add(co);
			EngineHost.s_Coroutines.Add(co);
			co.Step();
			return co;
		}

		// Stops the coroutines started by this method name.
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Routines.ToArray())
			{
				if (co.m_Method == methodName)
				{
					co.Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Routines.ToArray())
			{
				co.Stop();
			}
		}

		// Calls the named method (private too) after time seconds of scaled time.
		public void Invoke(string methodName, float time)
		{
			Invocation inv = new Invocation();
			inv.m_Owner = this;
			inv.m_Method = methodName;
			inv.m_Due = Time.s_Time + time;
			m_Invokes.Add(inv);
			EngineHost.s_Invokes.Add(inv);
		}

		public void CancelInvoke()
		{
			foreach (Invocation inv in m_Invokes)
			{
				inv.m_Cancelled = true;
			}
			m_Invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			foreach (Invocation inv in m_Invokes)
			{
				if (inv.m_Method == methodName)
				{
					inv.m_Cancelled = true;
				}
			}
			m_Invokes.RemoveAll(inv => inv.m_Cancelled);
		}
	}

	internal sealed class Invocation
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal double m_Due;
		internal bool m_Cancelled;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal string m_Method;
		internal bool m_Done;
		internal bool m_EndOfFrame;
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal Coroutine m_WaitFor;
		Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Method = methodName;
			m_Stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			return !m_Done && m_EndOfFrame == endOfFrame && Time.frameCount >= m_ResumeFrame && Time.s_Time >= m_ResumeTime
				&& (m_WaitFor == null || m_WaitFor.m_Done);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Routines.Remove(this);
		}

		// Runs to the next yield; a nested IEnumerator runs to its end before this one resumes.
		internal void Step()
		{
			m_EndOfFrame = false;
			m_WaitFor = null;
			m_ResumeTime = 0;
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					EngineHost.LogException(e);
					Stop();
					return;
				}
				if (m_Done)
				{
					return;
				}
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0)
					{
						Stop();
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					m_Stack.Push((IEnumerator)y);
					continue;
				}
				// Any other yielded value, WaitForFixedUpdate included, resumes after the next
				// frame's Update here. Unity resumes WaitForFixedUpdate after the next physics
				// step instead.
				m_ResumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds)
				{
					m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					m_EndOfFrame = true;
					m_ResumeFrame = EngineHost.s_InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
				}
				else if (y is Coroutine)
				{
					m_WaitFor = (Coroutine)y;
				}
				return;
			}
		}
	}
}
