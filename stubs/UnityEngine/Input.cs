// Stand-in for Unity's UnityEngine.Input and Gyroscope (engine absent here): no device input; touches come from the host.
namespace UnityEngine
{
	public static class Input
	{
		static Gyroscope s_Gyro = new Gyroscope();

		public static Gyroscope gyro
		{
			get { return s_Gyro; }
		}

		public static bool multiTouchEnabled { get; set; } = true;
	}

	public class Gyroscope
	{
		public Quaternion attitude
		{
			get { return Quaternion.identity; }
		}
	}
}
