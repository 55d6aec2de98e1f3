using UnityEngine;
using Xunit;
namespace Game.Tests
{
    public class SanityTests : EngineTest
    {
        [Fact]
        public void FrameRuns()
        {
            var go = new GameObject("x");
            Frames(3);
            Assert.True(Time.time > 0.04f);
        }
    }
}
