// Stand-in for Unity's UnityEngine.Time (engine absent here): advanced only by EngineHost.Step.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const float MaximumDeltaTime = 1f / 3f;
		internal static double s_Time;
		internal static double s_FixedTime;
		internal static double s_UnscaledTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static bool s_InFixed;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		// Inside FixedUpdate and the physics step these read the fixed clock, as in Unity.
		public static float time
		{
			get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
		}

		public static float deltaTime
		{
			get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)s_UnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		internal static int frameCount { get; set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = Math.Max(0f, value); }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		internal static void BeginFrame(float realDeltaTime)
		{
			frameCount++;
			s_UnscaledDeltaTime = realDeltaTime;
			s_UnscaledTime += realDeltaTime;
			s_DeltaTime = Math.Min(realDeltaTime, MaximumDeltaTime) * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		// Moves the fixed clock one step if it lags the frame clock by a whole fixedDeltaTime.
		internal static bool NextFixedStep()
		{
			s_InFixed = s_FixedDeltaTime > 0f && s_FixedTime + s_FixedDeltaTime <= s_Time + 1e-6;
			if (s_InFixed)
			{
				s_FixedTime += s_FixedDeltaTime;
			}
			return s_InFixed;
		}

		internal static void Reset()
		{
			s_Time = s_FixedTime = s_UnscaledTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_InFixed = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
