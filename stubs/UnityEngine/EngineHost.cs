// Not a Unity type: the stand-in engine's host entry (frame loop, scene registry, messages, prefabs, scene loads).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Emulates the engine around the scene: registered objects and components sit in per-kind
	/// lists, lifecycle state lives in flags on each object, and Step drives every frame. Destroyed
	/// entries stay in the lists until Compact removes them at the start of the next Step, so every
	/// loop checks m_Destroyed. Message methods are found by reflection and cached per type and
	/// name; an exception in one is logged and counted, and the frame goes on. Objects built inside
	/// BuildingPrefab are assets: they are kept only for Reset and are never woken, found or
	/// stepped.
	/// </summary>
	public static class EngineHost
	{
		static List<GameObject> s_AllObjects = new List<GameObject>();
		static List<GameObject> s_SceneObjects = new List<GameObject>();
		static List<Component> s_SceneComponents = new List<Component>();
		static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static List<Renderer> s_Renderers = new List<Renderer>();
		internal static List<Collider2D> s_Colliders = new List<Collider2D>();
		internal static List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
		internal static List<Camera> s_Cameras = new List<Camera>();
		internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static List<Invocation> s_Invokes = new List<Invocation>();
		internal static bool s_InEndOfFrame;
		static List<Object> s_PendingDestroy = new List<Object>();
		static List<KeyValuePair<Object, double>> s_TimedDestroy = new List<KeyValuePair<Object, double>>();
		static List<KeyValuePair<string, AsyncOperation>> s_PendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
		static int s_PrefabDepth;
		static bool s_Dirty;

		public static int ExceptionCount { get; private set; }

		public static string LoadedLevelName { get; private set; }

		// One frame: Time, Start, FixedUpdate + physics per fixedDeltaTime, Update, invokes and coroutines,
		// LateUpdate, renderer visibility, end-of-frame coroutines, destroys, then a requested level load.
		public static void Step(float realDeltaTime = 1f / 60f)
		{
			Time.BeginFrame(realDeltaTime);
			Compact();
			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (!mb.m_Started && mb.m_Awoken && Live(mb))
				{
					mb.m_Started = true;
					Call(mb, "Start", null);
				}
			}
			while (Time.NextFixedStep())
			{
				RunPass("FixedUpdate");
				Physics2D.Simulate(Time.fixedDeltaTime);
			}
			Time.s_InFixed = false;
			RunPass("Update");
			Input.EndFrame();
			n = s_Invokes.Count;
			for (int i = 0; i < n; i++)
			{
				Invocation inv = s_Invokes[i];
				if (!inv.m_Cancelled && inv.m_Due <= Time.s_Time)
				{
					inv.m_Cancelled = true;
					inv.m_Owner.m_Invokes.Remove(inv);
					MonoBehaviour mb = inv.m_Owner;
					if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					{
						MethodInfo m = FindMethod(mb.GetType(), inv.m_Method);
						if (m == null)
						{
							LogException(new MissingMethodException("Trying to Invoke method: " + mb.GetType().Name + "." + inv.m_Method + " couldn't be called."));
						}
						else
						{
							CallMethod(mb, m, null);
						}
					}
				}
			}
			RunCoroutines(false);
			RunPass("LateUpdate");
			UpdateVisibility();
			s_InEndOfFrame = true;
			RunCoroutines(true);
			s_InEndOfFrame = false;
			for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
			{
				if (s_TimedDestroy[i].Value <= Time.s_Time)
				{
					s_PendingDestroy.Add(s_TimedDestroy[i].Key);
					s_TimedDestroy.RemoveAt(i);
				}
			}
			while (s_PendingDestroy.Count > 0)
			{
				Object[] batch = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in batch)
				{
					DestroyNow(o);
				}
			}
			KeyValuePair<string, AsyncOperation>[] loads = s_PendingLoads.ToArray();
			s_PendingLoads.Clear();
			foreach (KeyValuePair<string, AsyncOperation> load in loads)
			{
				LoadLevel(load.Key, load.Value);
			}
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
		}

		static void RunPass(string message)
		{
			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour mb = s_Behaviours[i];
				if (mb.m_Started && Live(mb))
				{
					Call(mb, message, null);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			int n = s_Coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine co = s_Coroutines[i];
				if (co.Ready(endOfFrame))
				{
					co.Step();
				}
			}
		}

		// For each enabled renderer of an active scene object: OnBecameVisible/OnBecameInvisible to its object when its
		// position enters/leaves the main camera's view widened by 0.1 of the view on each side.
		static void UpdateVisibility()
		{
			// Unity sends these messages from renderer bounds against every camera that draws
			// them. Here only the main camera counts and only the transform position is tested,
			// and nothing is sent while there is no main camera.
			Camera cam = Camera.main;
			if (cam == null)
			{
				return;
			}
			const float margin = 0.1f;
			int n = s_Renderers.Count;
			for (int i = 0; i < n; i++)
			{
				Renderer r = s_Renderers[i];
				if (r.m_Destroyed || !r.enabled || !r.m_GameObject.activeInHierarchy)
				{
					r.m_Visible = false;
					continue;
				}
				Vector3 v = cam.WorldToViewportPoint(r.transform.position);
				bool visible = v.x >= -margin && v.x <= 1f + margin && v.y >= -margin && v.y <= 1f + margin;
				if (visible != r.m_Visible)
				{
					r.m_Visible = visible;
					Send(r.m_GameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
			}
		}

		static void Compact()
		{
			s_Coroutines.RemoveAll(co => co.m_Done);
			s_Invokes.RemoveAll(inv => inv.m_Cancelled);
			if (s_Dirty)
			{
				s_Dirty = false;
				s_AllObjects.RemoveAll(o => o.m_Destroyed);
				s_SceneObjects.RemoveAll(o => o.m_Destroyed);
				s_SceneComponents.RemoveAll(o => o.m_Destroyed);
				s_Behaviours.RemoveAll(o => o.m_Destroyed);
				s_Renderers.RemoveAll(o => o.m_Destroyed);
				s_Colliders.RemoveAll(o => o.m_Destroyed);
				s_Bodies.RemoveAll(o => o.m_Destroyed);
				s_Cameras.RemoveAll(o => o.m_Destroyed);
			}
		}

		// Destroys every object (scene and prefabs) without messages and resets Time, Screen, physics, the
		// registered scene builders, the exception count and persistentDataPath.
		public static void Reset()
		{
			foreach (GameObject go in s_AllObjects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
			}
			foreach (Coroutine co in s_Coroutines)
			{
				co.m_Done = true;
			}
			s_AllObjects.Clear();
			s_SceneObjects.Clear();
			s_SceneComponents.Clear();
			s_Behaviours.Clear();
			s_Renderers.Clear();
			s_Colliders.Clear();
			s_Bodies.Clear();
			s_Cameras.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_TimedDestroy.Clear();
			s_PendingLoads.Clear();
			s_Scenes.Clear();
			s_PrefabDepth = 0;
			s_InEndOfFrame = false;
			LoadedLevelName = null;
			ExceptionCount = 0;
			Time.Reset();
			Screen.Reset();
			Physics2D.Reset();
			Input.EndFrame();
			Input.SetAttitude(Quaternion.identity);
			Input.gyro.enabled = false;
			Resources.Reset();
			Input.multiTouchEnabled = true;
			Application.persistentDataPath = null;
			Application.platform = RuntimePlatform.Android;
		}

		// Prints the exception as Unity logs it and counts it; the frame goes on.
		internal static void LogException(Exception e)
		{
			ExceptionCount++;
			string trace = string.Join(Environment.NewLine, Array.FindAll((e.StackTrace ?? "").Split(Environment.NewLine),
				line => !line.Contains(" System.Reflection.") && !line.Contains(" UnityEngine.EngineHost.CallMethod")));
			Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + trace);
		}

		public static void RegisterScene(string name, Action builder)
		{
			s_Scenes[name] = builder;
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			AsyncOperation op = new AsyncOperation();
			s_PendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		static void LoadLevel(string name, AsyncOperation op)
		{
			foreach (GameObject go in s_SceneObjects.ToArray())
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			LoadedLevelName = name;
			Action builder;
			// A name with no registered builder still unloads the scene and completes the
			// operation, which leaves the scene empty. Unity instead refuses to load a scene that
			// is not in the build and keeps the current one.
			if (s_Scenes.TryGetValue(name, out builder))
			{
				try
				{
					builder();
				}
				catch (Exception e)
				{
					LogException(e);
				}
			}
			op.isDone = true;
		}

		// While the returned scope is open, every new GameObject is an asset (a prefab): no messages, not in the scene.
		public static IDisposable BuildingPrefab()
		{
			s_PrefabDepth++;
			return new PrefabScope();
		}

		sealed class PrefabScope : IDisposable
		{
			bool m_Closed;

			public void Dispose()
			{
				if (!m_Closed && s_PrefabDepth > 0)
				{
					s_PrefabDepth--;
				}
				m_Closed = true;
			}
		}

		internal static bool BuildingPrefabNow
		{
			get { return s_PrefabDepth > 0; }
		}

		public static void ApplicationPause(bool paused)
		{
			SendToAll("OnApplicationPause", paused);
		}

		public static void ApplicationFocus(bool focus)
		{
			SendToAll("OnApplicationFocus", focus);
		}

		public static void ApplicationQuit()
		{
			SendToAll("OnApplicationQuit", null);
		}

		static void SendToAll(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (Live(mb))
				{
					Call(mb, message, arg);
				}
			}
		}

		internal static IEnumerable<GameObject> SceneObjects
		{
			get { return s_SceneObjects; }
		}

		internal static void Register(GameObject go)
		{
			s_AllObjects.Add(go);
			if (!go.m_IsAsset)
			{
				s_SceneObjects.Add(go);
			}
		}

		internal static void Register(Component c)
		{
			if (c.m_GameObject.m_IsAsset)
			{
				return;
			}
			s_SceneComponents.Add(c);
			if (c is MonoBehaviour)
			{
				s_Behaviours.Add((MonoBehaviour)c);
			}
			else if (c is Renderer)
			{
				s_Renderers.Add((Renderer)c);
			}
			else if (c is Collider2D)
			{
				s_Colliders.Add((Collider2D)c);
			}
			else if (c is Rigidbody2D)
			{
				s_Bodies.Add((Rigidbody2D)c);
			}
			else if (c is Camera)
			{
				s_Cameras.Add((Camera)c);
			}
		}

		// Active scene objects of the type (components, or GameObjects).
		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject))
			{
				foreach (GameObject go in s_SceneObjects)
				{
					if (!go.m_Destroyed && go.activeInHierarchy)
					{
						found.Add(go);
					}
				}
				return found;
			}
			foreach (Component c in s_SceneComponents)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy)
				{
					found.Add(c);
				}
			}
			return found;
		}

		// Awake on the new components of active objects, then OnEnable on the enabled ones.
		internal static void Wake(GameObject go, List<Component> made)
		{
			if (go.m_IsAsset)
			{
				return;
			}
			// Here every Awake runs before any OnEnable, whereas Unity runs each behaviour's
			// OnEnable right after its own Awake.
			foreach (Component c in made)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Destroyed && !mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
				{
					mb.m_Awoken = true;
					Call(mb, "Awake", null);
				}
			}
			foreach (Component c in made)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken && !mb.m_EnableCalled && Live(mb))
				{
					mb.m_EnableCalled = true;
					Call(mb, "OnEnable", null);
				}
			}
		}

		static void Subtree(GameObject go, List<GameObject> list, bool activeOnly)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				if (!activeOnly || child.m_GameObject.m_ActiveSelf)
				{
					Subtree(child.m_GameObject, list, activeOnly);
				}
			}
		}

		static List<Component> MonoBehavioursOf(List<GameObject> objects)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in objects)
			{
				foreach (Component c in g.m_Components)
				{
					if (c is MonoBehaviour)
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		// Activation (SetActive, or a new parent) changed: Awake/OnEnable or OnDisable down the hierarchy; deactivation
		// stops the coroutines and invokes.
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.m_IsAsset || go.m_Destroyed || go.activeInHierarchy == wasActive)
			{
				return;
			}
			List<GameObject> objects = new List<GameObject>();
			Subtree(go, objects, true);
			List<Component> behaviours = MonoBehavioursOf(objects);
			if (!wasActive)
			{
				Wake(go, behaviours);
				return;
			}
			foreach (Component c in behaviours)
			{
				MonoBehaviour mb = (MonoBehaviour)c;
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.m_EnableCalled && !mb.m_Destroyed)
				{
					mb.m_EnableCalled = false;
					Call(mb, "OnDisable", null);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || !mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_Enabled && !mb.m_EnableCalled)
			{
				mb.m_EnableCalled = true;
				Call(mb, "OnEnable", null);
			}
			else if (!mb.m_Enabled && mb.m_EnableCalled)
			{
				mb.m_EnableCalled = false;
				Call(mb, "OnDisable", null);
			}
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (t > 0f)
			{
				s_TimedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
			}
			else if (!s_PendingDestroy.Contains(obj))
			{
				s_PendingDestroy.Add(obj);
			}
		}

		// OnDisable then OnDestroy (for what woke), children too; the object then equals null.
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			s_Dirty = true;
			GameObject go = obj as GameObject;
			if ((object)go == null)
			{
				Component c = obj as Component;
				if ((object)c == null)
				{
					obj.m_Destroyed = true;
				}
				else if (!(c is Transform))
				{
					Finish(new List<Component> { c });
					c.m_GameObject.m_Components.Remove(c);
				}
				return;
			}
			List<GameObject> objects = new List<GameObject>();
			Subtree(go, objects, false);
			List<Component> all = new List<Component>();
			foreach (GameObject g in objects)
			{
				all.AddRange(g.m_Components);
			}
			Finish(all);
			foreach (GameObject g in objects)
			{
				g.m_Destroyed = true;
			}
			Transform parent = go.m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(go.m_Transform);
			}
		}

		static void Finish(List<Component> components)
		{
			foreach (Component c in components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					mb.StopAllCoroutines();
					mb.CancelInvoke();
					if (mb.m_EnableCalled)
					{
						mb.m_EnableCalled = false;
						Call(mb, "OnDisable", null);
					}
				}
			}
			foreach (Component c in components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken)
				{
					Call(mb, "OnDestroy", null);
				}
			}
			foreach (Component c in components)
			{
				c.m_Destroyed = true;
			}
		}

		// The message method (private too) of the type or its bases, taking at most one argument; cached per type.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo found;
			if (s_Methods.TryGetValue((type, name), out found))
			{
				return found;
			}
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		internal static object[] ArgsFor(MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0)
			{
				return null;
			}
			Type t = ps[0].ParameterType;
			return new object[] { arg == null && t.IsValueType ? Activator.CreateInstance(t) : arg };
		}

		static void CallMethod(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, ArgsFor(m, arg), null);
			}
			catch (Exception e)
			{
				LogException(e);
			}
		}

		static void Call(MonoBehaviour mb, string message, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m != null)
			{
				CallMethod(mb, m, arg);
			}
		}

		// Calls the method on every MonoBehaviour of the object (disabled ones too); false when none has it.
		internal static bool Send(GameObject go, string message, object arg)
		{
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
				{
					continue;
				}
				MethodInfo m = FindMethod(mb.GetType(), message);
				if (m != null)
				{
					found = true;
					CallMethod(mb, m, arg);
				}
			}
			return found;
		}
	}
}
