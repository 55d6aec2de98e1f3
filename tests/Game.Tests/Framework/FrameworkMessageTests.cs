/*
 * Tests three framework parts. StateMachine runs the UNLOAD callbacks of the old state before the
 * LOAD callbacks of the new one, and runs UPDATE on OnUpdate. MessageManager delivers typed
 * broadcasts by name to registered listeners until a listener is removed or its object is
 * destroyed. LocalizationManager has English text for every LocID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A listener living on a scene object.
    public class FrameworkListener : MonoBehaviour
    {
        /// <summary>
        /// Each OnPause argument is appended, so the test sees both how many broadcasts arrived and
        /// with which value.
        /// </summary>
        public List<bool> m_Heard = new List<bool>();
        public void OnPause(bool paused) { m_Heard.Add(paused); }
    }

    public class FrameworkMessageTests : EngineTest
    {
        [Fact]
        public void SetStateUnloadsTheOldStateThenLoadsTheNew()
        {
            var sm = new DRAVATRO_StateMachine.StateMachine();
            var log = new List<string>();
            sm.AddCallback(1, DRAVATRO_StateMachine.StateMachine.CallbackType.UNLOAD, () => log.Add("unload1"));
            sm.AddCallback(2, DRAVATRO_StateMachine.StateMachine.CallbackType.LOAD, () => log.Add("load2"));
            sm.AddCallback(2, DRAVATRO_StateMachine.StateMachine.CallbackType.UPDATE, () => log.Add("update2"));
            // State 1 has no LOAD callback, so setting it logs nothing; leaving it for 2 logs
            // unload1 and then load2.
            sm.SetState(1);
            sm.SetState(2);
            sm.OnUpdate();
            // OnFixedUpdate logs nothing, because only an UPDATE callback was registered, so the
            // log ends with a single update2.
            sm.OnFixedUpdate();
            Assert.Equal(new[] { "unload1", "load2", "update2" }, log);
            Assert.Equal(2, sm.CurrentState);
        }

        [Fact]
        public void BroadcastReachesTheListenersOfThatName()
        {
            FrameworkListener listener = new GameObject("L").AddComponent<FrameworkListener>();
            int quits = 0;
            Action onQuit = () => quits++;
            MessageManager.AddListener<bool>("Pause", listener.OnPause);
            MessageManager.AddListener("QuitGameplay", onQuit);

            MessageManager.Broadcast<bool>("Pause", true);
            MessageManager.Broadcast("QuitGameplay");
            // Nothing listens for EnableSound here, so this broadcast reaches nobody and must not
            // disturb the counts.
            MessageManager.Broadcast<bool>("EnableSound", false);
            Assert.Equal(new[] { true }, listener.m_Heard);
            Assert.Equal(1, quits);

            // Removed, or its object destroyed: no longer called.
            MessageManager.RemoveListener("QuitGameplay", onQuit);
            MessageManager.Broadcast("QuitGameplay");
            Assert.Equal(1, quits);
            UnityEngine.Object.Destroy(listener.gameObject);
            // Destroy takes effect at the end of the frame, so a frame passes before the next
            // broadcast.
            Frames(1);
            MessageManager.Broadcast<bool>("Pause", false);
            Assert.Equal(new[] { true }, listener.m_Heard);
        }

        [Fact]
        public void EveryLocIdHasItsEnglishText()
        {
            LocalizationManager loc = LocalizationManager.Instance;
            foreach (LocID id in Enum.GetValues(typeof(LocID)))
            {
                // NONE is skipped. Every other id must give text that differs from its own name,
                // which is what a missing text would give.
                if (id != LocID.NONE)
                    Assert.NotEqual(id.ToString(), loc.GetString(id));
            }
            Assert.Equal("Settings", loc.GetString("id_Pause_Settings"));
            // Power-up keys are built from the ShopItemType's number, not its name.
            Assert.Equal("Bow", loc.GetString("id_PowerUps_" + (int)ShopManager.ShopItemType.Bow));
            // A key without text shows the key.
            Assert.Equal("id_Unknown", loc.GetString("id_Unknown"));
        }
    }
}
