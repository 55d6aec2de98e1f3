// Stand-in for Unity's UnityEngine.Object (engine absent here): names, ids, destroy, instantiate, find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID;

		int m_InstanceID = ++s_NextID;
		string m_Name = "";
		internal bool m_Destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
			{
				return false;
			}
			return this == o;
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null;
			bool yNull = (object)y == null;
			if (xNull && yNull)
			{
				return true;
			}
			if (xNull)
			{
				return y.m_Destroyed;
			}
			if (yNull)
			{
				return x.m_Destroyed;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		// Takes effect at the end of the frame (after t seconds of scaled time if given).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null)
			{
				EngineHost.DestroyLater(obj, t);
			}
		}

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, so any object is destroyed at once,
		/// whereas Unity refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (obj != null)
			{
				EngineHost.DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (go != null)
			{
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		internal static Object Instantiate(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			if (go == null && original is Component)
			{
				go = ((Component)original).gameObject;
			}
			if (go == null)
			{
				// Anything other than a GameObject or Component is copied with MemberwiseClone, so
				// its reference-type fields stay shared with the original, whereas Unity copies
				// such an object's serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_InstanceID = ++s_NextID;
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> made = new List<Component>();
			GameObject clone = CloneTree(go, map, made);
			clone.name = go.name + "(Clone)";
			clone.transform.localPosition = go.transform.position;
			clone.transform.localRotation = go.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			if (!clone.m_IsAsset)
			{
				EngineHost.Wake(clone, made);
			}
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> made)
		{
			Transform st = source.transform;
			GameObject go = new GameObject(source.name, st.GetType());
			go.m_ActiveSelf = source.m_ActiveSelf;
			go.layer = source.layer;
			go.tag = source.tag;
			Transform t = go.transform;
			t.CopyLocal(st);
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.m_Components)
			{
				if (c != st)
				{
					Component nc = go.Attach(c.GetType());
					map[c] = nc;
					made.Add(nc);
				}
			}
			for (int i = 0; i < st.childCount; i++)
			{
				GameObject child = CloneTree(st.GetChild(i).gameObject, map, made);
				child.transform.SetParentRaw(t);
			}
			return go;
		}

		static Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

		// Every instance field below the engine's own bookkeeping classes (Component, Behaviour, MonoBehaviour).
		static List<FieldInfo> FieldsOf(Type type)
		{
			List<FieldInfo> list;
			if (!s_Fields.TryGetValue(type, out list))
			{
				list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				{
					// Private fields without SerializeField are gathered and copied as well,
					// whereas Unity copies only serialized fields and leaves the clone's other
					// fields at their initial values.
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				}
				s_Fields[type] = list;
			}
			return list;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (from is Behaviour)
			{
				((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
			}
			foreach (FieldInfo f in FieldsOf(from.GetType()))
			{
				f.SetValue(to, Remap(f.GetValue(from), f.GetValue(to), map));
			}
		}

		static MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// References into the cloned hierarchy point at the clone; arrays and lists are new; the game's own
		// [Serializable] data classes are copied; other plain objects keep the clone's own initial value if any.
		static object Remap(object value, object own, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				if (!type.GetElementType().IsValueType)
				{
					for (int i = 0; i < a.Length; i++)
					{
						a.SetValue(Remap(a.GetValue(i), null, map), i);
					}
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)value)
				{
					list.Add(Remap(e, null, map));
				}
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(Object).Assembly)
			{
				object copy = s_MemberwiseClone.Invoke(value, null);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(copy, Remap(f.GetValue(value), null, map));
					}
				}
				return copy;
			}
			return own ?? value;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = EngineHost.FindAll(type);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}
}
