using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine is static: tests run one at a time, each on a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public abstract class EngineTest : IDisposable
    {
        protected EngineTest()
        {
            EngineHost.Reset();
            // Every test draws the same random numbers, whatever ran before it.
            UnityEngine.Random.InitState(1);
            // The loading window's statics outlive a scene, as in Unity: a test starts with none pending.
            LoadingWindow.m_AsyncOperation = null;
            LoadingWindow.m_NextScene = DaltaZo.SceneID.ID.None;
            LoadingWindow.m_NextWindow = DaltaZo.WindowID.ID.None;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        public virtual void Dispose()
        {
            int exceptions = EngineHost.ExceptionCount;
            EngineHost.Reset();
            Assert.Equal(0, exceptions);
        }

        protected static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
                EngineHost.Step(dt);
        }

        protected static void Seconds(float seconds, float dt = 1f / 60f)
        {
            Frames(Mathf.CeilToInt(seconds / dt), dt);
        }
    }
}
