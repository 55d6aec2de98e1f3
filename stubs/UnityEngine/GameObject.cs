// Stand-in for Unity's UnityEngine.GameObject and SendMessageOptions (engine absent here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GameObject keeps its Transform first among its components and works out activeInHierarchy by
	/// walking up the parents. SetActive and AddComponent go through EngineHost for Awake, OnEnable
	/// and OnDisable, and objects built as prefabs get none of these.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;

		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		// A Transform type among the components (e.g. typeof(RectTransform)) becomes the object's transform.
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_IsAsset = EngineHost.BuildingPrefabNow;
			Type transformType = typeof(Transform);
			foreach (Type t in components)
			{
				if (typeof(Transform).IsAssignableFrom(t))
				{
					transformType = t;
				}
			}
			m_Transform = (Transform)Attach(transformType);
			EngineHost.Register(this);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t))
				{
					AddComponent(t);
				}
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_ActiveSelf)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			EngineHost.ActiveChanged(this, was);
		}

		// Creates the component without any message and registers it in the scene.
		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.Register(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
			{
				RectTransform rt = (RectTransform)Attach(componentType);
				m_Components.Remove(rt);
				m_Transform.ReplaceBy(rt);
				m_Components[0] = rt;
				m_Transform = rt;
				return rt;
			}
			Component c = Attach(componentType);
			EngineHost.Wake(this, new List<Component> { c });
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		// Without includeInactive, inactive objects (this one too) and their children are skipped, as Unity does.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(list, includeInactive);
			}
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				if (includeInactive || child.m_GameObject.m_ActiveSelf)
				{
					child.m_GameObject.Collect(list, includeInactive);
				}
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Calls the method (private too) on every MonoBehaviour of this active object; an exception in it is logged.
		internal void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (m_Destroyed || m_IsAsset || !activeInHierarchy)
			{
				return;
			}
			if (!EngineHost.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				EngineHost.LogException(new MissingMethodException("SendMessage " + methodName + " has no receiver!"));
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				// Only an exact name matches here, while Unity's Find also takes a slash-separated
				// path through the hierarchy.
				if (go.name == name && !go.m_Destroyed && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineHost.SceneObjects)
			{
				if (go.tag == tag && !go.m_Destroyed && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}
	}
}
