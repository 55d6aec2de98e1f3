/*
 * Tests PoolManager and FxManager. Pools builds a PoolManager from name, prefab and count triples,
 * and on the first frame it fills each pool with inactive copies and sends PoolDoneLoading to the
 * GroundManager's object. GetObjectForType hands an object out and PoolObject takes it back, each
 * announced by a message. FxManager shows pooled effects by FxType under a parent, with delay,
 * pause, triggers and automatic return, and GameplayManager's rollback moves the effects that are
 * shown.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Records the pool messages its object gets.
    public class FrameworkPoolProbe : MonoBehaviour
    {
        /// <summary>
        /// The methods are private and the tests never call them, so they are reached by name as
        /// messages; each appends a tag in arrival order.
        /// </summary>
        public List<string> m_Got = new List<string>();
        void PoolOnStart() { m_Got.Add("start"); }
        void PoolOnDestroy() { m_Got.Add("destroy"); }
        void PoolDoneLoading() { m_Got.Add("done"); }
    }

    public class FrameworkPoolTests : EngineTest
    {
        internal static PoolManager Pools(params (string name, GameObject prefab, int count)[] pools)
        {
            PoolManager pm = new GameObject("PoolManager").AddComponent<PoolManager>();
            foreach (var p in pools)
                pm.m_Pools.Add(new PoolManager.PoolInfo { m_Name = p.name, m_Prefab = p.prefab, m_Count = p.count });
            return pm;
        }

        static GameObject Prefab<T>(string name) where T : Component
        {
            using (EngineHost.BuildingPrefab())
            {
                // Built within EngineHost.BuildingPrefab's scope, which ends once the object is
                // returned; the pools then hold copies of it.
                GameObject go = new GameObject(name);
                go.AddComponent<T>();
                return go;
            }
        }

        [Fact]
        public void FillsTakesOutAndTakesBack()
        {
            // A GroundManager's object (disabled: its run is not this test's) hears PoolDoneLoading; another object does not.
            GameObject ground = new GameObject("Ground");
            GroundManager gm = ground.AddComponent<GroundManager>();
            gm.enabled = false;
            // mMainLevel is set on the ground manager before the pools fill.
            gm.mMainLevel = true;
            FrameworkPoolProbe groundProbe = ground.AddComponent<FrameworkPoolProbe>();
            FrameworkPoolProbe other = new GameObject("Other").AddComponent<FrameworkPoolProbe>();
            PoolManager pm = Pools(("Box", Prefab<FrameworkPoolProbe>("Box"), 2), ("Rare", Prefab<FrameworkPoolProbe>("Rare"), 1));
            Frames(1);
            Assert.Equal(new[] { "done" }, groundProbe.m_Got);
            Assert.Empty(other.m_Got);
            // Two Box and one Rare: three copies parented under the manager.
            Assert.Equal(3, pm.transform.childCount);
            foreach (Transform t in pm.transform)
                Assert.False(t.gameObject.activeSelf);

            // Taken out: active, out of the pool, told PoolOnStart.
            GameObject a = pm.GetObjectForType("Box", false);
            Assert.True(a.activeInHierarchy);
            Assert.Null(a.transform.parent);
            Assert.Equal(new[] { "start" }, a.GetComponent<FrameworkPoolProbe>().m_Got);
            // true asks for pooled objects only. b is the second Box, so the Box pool is now
            // empty.
            GameObject b = pm.GetObjectForType("Box", true);
            Assert.NotSame(a, b);

            // Empty: only-pooled gives null, otherwise the pool grows. Unknown names give null.
            Assert.Null(pm.GetObjectForType("Box", true));
            // With false the pool makes a new Box instead of giving null, growing past its count
            // of 2.
            GameObject c = pm.GetObjectForType("Box", false);
            Assert.NotNull(c);
            Assert.Null(pm.GetObjectForType("Nope", false));

            // Back: told PoolOnDestroy, inactive under the pool, given out again; a second PoolObject changes nothing.
            pm.PoolObject(a);
            // The repeat is ignored: there is no second destroy tag, and a fills only one slot, so
            // after a goes out again the next pooled-only Box request gives null.
            pm.PoolObject(a);
            Assert.Equal(new[] { "start", "destroy" }, a.GetComponent<FrameworkPoolProbe>().m_Got);
            Assert.False(a.activeSelf);
            Assert.Same(pm.transform, a.transform.parent);
            Assert.Same(a, pm.GetObjectForType("Box", true));
            Assert.Null(pm.GetObjectForType("Box", true));
            // Rare was never touched, so its single object is still there.
            Assert.NotNull(pm.GetObjectForType("Rare", true));
        }

        [Fact]
        public void FxFromThePool()
        {
            // The level (for rollback) without its run; an effect prefab as FxManager's pools name them.
            GameplayManager level = new GameObject("Level").AddComponent<GameplayManager>();
            level.enabled = false;
            GameObject blood, slash;
            using (EngineHost.BuildingPrefab())
            {
                blood = Fx(FxManager.FxType.fxBlood, 1.5f);
                slash = Fx(FxManager.FxType.fxSlash, 0f);
            }
            PoolManager pm = Pools(("fxBlood", blood, 1), ("fxSlash", slash, 2));
            GameObject parent = new GameObject("Parent");
            parent.transform.position = new Vector3(10f, 0f, 0f);
            FxManager fx = FxManager.Instance;
            Frames(1);

            GameObject b = fx.ShowFX(FxManager.FxType.fxBlood, parent.transform, new Vector3(1f, 2f, 0f), true, 0f, "hit");
            Assert.Same(parent.transform, b.transform.parent);
            // The position is an offset from the parent: 10 + 1 gives x 11.
            Assert.Equal(new Vector3(11f, 2f, 0f), b.transform.position);
            Animator bAnim = b.GetComponent<Animator>();
            // The trigger is not fired at once but a frame later.
            Assert.Empty(bAnim.FiredTriggers);
            Frames(1);
            Assert.Equal(new[] { "hit" }, bAnim.FiredTriggers);
            // A rollback of 3 moves the shown effect from x 11 to 8.
            level.RollBackLevel(3f);
            Assert.Equal(8f, b.transform.position.x, 3);
            // The pool is empty: no second blood, and no parent shows nothing.
            Assert.Null(fx.ShowFX(FxManager.FxType.fxBlood, parent.transform, Vector3.zero));
            // The slash pool still has two objects, so this null comes from the missing parent.
            Assert.Null(fx.ShowFX(FxManager.FxType.fxSlash, null, Vector3.zero));

            // Delayed (scaled time), then paused and resumed, then triggered by type.
            Assert.Null(fx.ShowFX(FxManager.FxType.fxSlash, parent.transform, Vector3.zero, false, 0.5f));
            // 0.45 s is short of the 0.5 s delay and 0.55 s is past it, so the child count goes
            // from 1 to 2 across these two steps.
            Seconds(0.45f);
            Assert.Equal(1, parent.transform.childCount);
            Seconds(0.1f);
            Assert.Equal(2, parent.transform.childCount);
            GameObject s = parent.transform.GetChild(1).gameObject;
            fx.PauseFx();
            // Pausing switches the animator to Normal mode, which runs on scaled time; resuming
            // restores the UnscaledTime the prefab was built with.
            Assert.Equal(AnimatorUpdateMode.Normal, bAnim.updateMode);
            fx.ResumeFx();
            Assert.Equal(AnimatorUpdateMode.UnscaledTime, bAnim.updateMode);
            fx.CallTriggerForFXType(FxManager.FxType.fxSlash, "boom");
            Frames(1);
            Assert.Equal(new[] { "boom" }, s.GetComponent<Animator>().FiredTriggers);
            // The trigger reaches only effects of the named type, so blood keeps its single hit.
            Assert.Equal(new[] { "hit" }, bAnim.FiredTriggers);

            // The blood goes back by itself after 1.5 s and leaves the rollback.
            Seconds(1f);
            // About 0.45 + 0.1 + 1 seconds and a few frames have passed since it was shown, just
            // over its 1.5 s.
            Assert.False(b.activeSelf);
            Assert.Same(pm.transform, b.transform.parent);
            // Once back in the pool it no longer follows the rollback, so x stays 8.
            level.RollBackLevel(3f);
            Assert.Equal(8f, b.transform.position.x, 3);

            // StopAllActiveFX returns the rest and cancels a pending delayed one.
            fx.ShowFX(FxManager.FxType.fxSlash, parent.transform, Vector3.zero, false, 0.2f);
            // Stopped before its 0.2 s delay, so it never appears, and the slash already shown
            // goes back too.
            fx.StopAllActiveFX();
            Seconds(0.5f);
            Assert.Equal(0, parent.transform.childCount);
            Assert.False(s.activeSelf);
        }

        static GameObject Fx(FxManager.FxType type, float returnIn)
        {
            GameObject go = new GameObject(type.ToString());
            Animator anim = go.AddComponent<Animator>();
            // UnscaledTime is the mode the test expects ResumeFx to restore.
            anim.updateMode = AnimatorUpdateMode.UnscaledTime;
            FXPool fx = go.AddComponent<FXPool>();
            fx.m_Type = type;
            fx.m_ReturnInPool = returnIn;
            // m_Animator is non-public, so reflection links FXPool to the animator on its own
            // object.
            typeof(FXPool).GetField("m_Animator", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(fx, anim);
            return go;
        }
    }
}
