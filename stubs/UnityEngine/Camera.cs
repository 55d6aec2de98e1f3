// Stand-in for Unity's UnityEngine.Camera (engine absent here): an orthographic view over Screen's size.
namespace UnityEngine
{
	/// <summary>
	/// Always orthographic: converts between world, viewport and screen points from the transform
	/// position, orthographicSize and Screen's aspect, and ignores the camera's rotation, which
	/// Unity takes into account.
	/// </summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		float aspect
		{
			get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
		}

		// The first enabled camera tagged "MainCamera" on an active scene object.
		public static Camera main
		{
			get
			{
				foreach (Camera c in EngineHost.s_Cameras)
				{
					if (!c.m_Destroyed && c.m_Enabled && c.tag == "MainCamera" && c.m_GameObject.activeInHierarchy)
					{
						return c;
					}
				}
				return null;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float h = orthographicSize;
			float w = h * aspect;
			return new Vector3((position.x - c.x + w) / (2f * w), (position.y - c.y + h) / (2f * h), position.z - c.z);
		}

		Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float h = orthographicSize;
			float w = h * aspect;
			return new Vector3(c.x + (position.x * 2f - 1f) * w, c.y + (position.y * 2f - 1f) * h, c.z + position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}
	}
}
