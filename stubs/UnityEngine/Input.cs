// Stand-in for Unity's UnityEngine.Input, KeyCode and Gyroscope (engine absent here): no device input; touches, keys and the gyroscope's pose come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape,
	}

	public static class Input
	{
		static Gyroscope s_Gyro = new Gyroscope();

		public static Gyroscope gyro
		{
			get { return s_Gyro; }
		}

		public static bool multiTouchEnabled { get; set; } = true;

		static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		// The host presses a key (Escape is the device's back key): it is down during the next frame's Update.
		public static void PressKey(KeyCode key)
		{
			s_KeysDown.Add(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		// The host gives the device's pose (identity is the pose at rest); it holds until the host gives another.
		public static void SetAttitude(Quaternion attitude)
		{
			s_Gyro.m_Attitude = attitude;
		}

		internal static void EndFrame()
		{
			s_KeysDown.Clear();
		}
	}

	// Off until enabled, as on a device; while off its attitude stays identity.
	public class Gyroscope
	{
		internal Quaternion m_Attitude = Quaternion.identity;

		public bool enabled { get; set; }

		public Quaternion attitude
		{
			get { return enabled ? m_Attitude : Quaternion.identity; }
		}
	}
}
