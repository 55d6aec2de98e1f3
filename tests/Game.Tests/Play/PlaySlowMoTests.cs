/*
 * Traces Time.timeScale frame by frame through SlowMoManager effects. Data builds every effect the
 * same way except for its third argument, which the tests vary; 0 gives an effect that holds until
 * stopped. Scales steps the given number of frames, records each scale and checks that
 * fixedDeltaTime stays at 0.02 times it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Play
{
	public class PlaySlowMoTests : PlayTest
	{
		static SlowMoManager.SlowMoData Data(float time)
		{
			SlowMoManager.SlowMoData data = new SlowMoManager.SlowMoData();
			data.Set(0.2f, 0.2f, time, 0.2f, 0f);
			return data;
		}

		static float[] Scales(int frames)
		{
			float[] scales = new float[frames];
			for (int i = 0; i < frames; i++)
			{
				Host.Step();
				scales[i] = Time.timeScale;
				// For example, at a scale of 0.2, fixedDeltaTime must be 0.004.
				Assert.Equal(scales[i] * 0.02f, Time.fixedDeltaTime, 5);
			}
			return scales;
		}

		[Fact]
		public void ASlowMotion_EasesIn_Holds_EasesOut_AndRefusesASecondStartMeanwhile()
		{
			Run();
			SlowMoManager slowMo = SlowMoManager.Instance;
			Assert.True(slowMo.StartSloMo(Data(0.4f)));
			// A second start while one effect runs is refused and returns false.
			Assert.False(slowMo.StartSloMo(Data(1f)));
			float[] s = Scales(45);
			// The scale falls over the first frames and sits at exactly 0.2 for 21 frames. It
			// climbs between frames 33 and 37 and is 1 by frame 44, after which the effect is
			// inactive.
			Assert.True(s[1] < s[0] && s[5] < s[1] && s[5] > 0.2f);
			Assert.Equal(21, s.Count(v => v == 0.2f));
			Assert.True(s[33] > 0.2f && s[37] > s[33] && s[37] < 1f);
			Assert.Equal(1f, s[44]);
			Assert.False(slowMo.IsActive);
		}

		[Fact]
		public void AnOpenSlowMotion_HoldsUntilStopped_WithOrWithoutItsOutro()
		{
			Run();
			SlowMoManager slowMo = SlowMoManager.Instance;
			slowMo.StartSloMo(Data(0f));
			// The scale is still 0.2 after 60 frames. Stopping with true eases it back to 1 within
			// 12 frames.
			Assert.Equal(0.2f, Scales(60).Last());
			slowMo.StopSloMo(true);
			float[] s = Scales(12);
			Assert.True(s[2] > 0.2f && s[2] < 1f);
			Assert.Equal(1f, s[11]);
			Assert.False(slowMo.IsActive);

			slowMo.StartSloMo(Data(0f));
			Scales(20);
			// Stopping with false restores a scale of 1 and a fixedDeltaTime of 0.02 at once.
			slowMo.StopSloMo(false);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0.02f, Time.fixedDeltaTime);
			Assert.False(slowMo.IsActive);
			Assert.Equal(1f, Scales(5).Last());

			// Stopped while waiting on its delay, it never starts; destroyed mid effect, it restores time.
			SlowMoManager.SlowMoData delayed = Data(0f);
			delayed.m_Delay = 0.2f;
			// Stopped during its 0.2 delay, the effect never lowers the scale over the next 30
			// frames.
			slowMo.StartSloMo(delayed);
			slowMo.StopSloMo(false);
			Assert.Equal(1f, Scales(30).Min());
			slowMo.StartSloMo(Data(0f));
			Scales(20);
			// A frame after the manager is destroyed mid-effect, fixedDeltaTime is back to 0.02.
			Object.Destroy(slowMo);
			Host.Step();
			Assert.Equal(0.02f, Time.fixedDeltaTime);
		}
	}
}
