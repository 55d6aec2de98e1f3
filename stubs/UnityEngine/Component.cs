// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (engine absent here).
namespace UnityEngine
{
	/// <summary>
	/// Component passes name, tag, component lookups and SendMessage to its GameObject. Behaviour's
	/// enabled setter tells EngineHost only on a real change, so OnEnable and OnDisable stay
	/// paired.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Visible;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			m_GameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// Enabling or disabling a MonoBehaviour of an active object runs OnEnable/OnDisable.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value != m_Enabled)
				{
					m_Enabled = value;
					EngineHost.EnabledChanged(this);
				}
			}
		}
	}
}
