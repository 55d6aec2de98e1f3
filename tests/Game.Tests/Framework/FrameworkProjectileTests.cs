/*
 * Tests ProjectileSpawner and ProjectileManager. Arrows and fire arrows are taken from pools,
 * placed, turned and launched along a direction, and recorded in ProjectilesList.
 * RemoveAllVisibleArrows sends them all back to the pool. Bank builds an AudioHandler with chosen
 * events to check the fire arrow's sound, and ArrowPrefab builds a trigger body without gravity.
 */
using System.Collections.Generic;
using RenneVan;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FrameworkProjectileTests : EngineTest
    {
        static GameObject ArrowPrefab<T>(string name) where T : BaseProjectile
        {
            using (EngineHost.BuildingPrefab())
            {
                GameObject go = new GameObject(name);
                go.layer = 16;
                // Gravity is off, so only the launch sets the velocity, and the collider is a
                // trigger.
                go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                go.AddComponent<T>();
                return go;
            }
        }

        // An audio bank with the given events, as the scene holds one.
        internal static AudioHandler Bank(string bankName, params AudioID_Global[] events)
        {
            GameObject go = new GameObject(bankName);
            // Inactive while its events are added, so they are in place before the handler starts
            // on activation.
            go.SetActive(false);
            AudioHandler bank = go.AddComponent<AudioHandler>();
            bank.m_BankName = bankName;
            foreach (AudioID_Global id in events)
                bank.m_controller.m_Events.Add(new AudioEventBase { m_ID = id });
            go.SetActive(true);
            return bank;
        }

        [Fact]
        public void SpawnsFromThePoolAndRemovesAll()
        {
            // A disabled GameplayManager is in the scene without running the level.
            new GameObject("Level").AddComponent<GameplayManager>().enabled = false;
            AudioHandler bank = Bank("Audio_Bajirao", AudioID_Global.ba_arrow_fire);
            FrameworkPoolTests.Pools(("Arrow", ArrowPrefab<Arrow>("Arrow"), 2), ("FireArrow", ArrowPrefab<FireArrow>("FireArrow"), 1));
            Frames(1);
            List<BaseProjectile> list = ProjectileManager.Instance.ProjectilesList;

            // An enemy arrow shot up-right: rotation, velocity, owner and durability as asked.
            ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 13, new Vector3(5f, 1f, 0f), new Vector3(1f, 1f, 0f), 10f, true, 2);
            Arrow up = Assert.IsType<Arrow>(Assert.Single(list));
            Assert.Equal(new Vector3(5f, 1f, 0f), up.transform.position);
            Assert.Equal(135f, up.transform.eulerAngles.z, 2);
            Assert.Equal(7.071f, up.GetComponent<Rigidbody2D>().velocity.x, 2);
            Assert.Equal(7.071f, up.GetComponent<Rigidbody2D>().velocity.y, 2);
            Assert.True(up.IsEnemyArrow());
            Assert.Equal(2, up.Durability);
            Assert.True(up.m_ShotInAir);
            // A plain arrow plays no fire sound.
            Assert.False(bank.IsPlaying(AudioID_Global.ba_arrow_fire));
            ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 11, new Vector3(0f, -50f, 0f), new Vector3(1f, -1f, 0f), 10f, false);
            Assert.Equal(45f, list[1].transform.eulerAngles.z, 2);
            Assert.False(list[1].IsEnemyArrow());

            // A fire arrow plays its sound and keeps its fixed durability whatever it is given.
            ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.FireArrow, 11, new Vector3(50f, 50f, 0f), Vector3.right, 10f, false, 1);
            Assert.True(bank.IsPlaying(AudioID_Global.ba_arrow_fire));
            // A durability of 1 was passed, yet the fire arrow reports 1000.
            Assert.Equal(1000, list[2].Durability);

            // Both arrows are out: a third grows the pool. (Apart, so that no arrow touches another.)
            ProjectileSpawner.SpawnArrow(ProjectileSpawner.ProjectileType.Arrow, 13, new Vector3(-50f, 0f, 0f), Vector3.left, 10f, false);
            // Both Arrow objects are out, so the third comes from growing the pool, and with the
            // fire arrow the list holds four.
            Assert.Equal(4, list.Count);

            // Every arrow of the scene goes back to the pool.
            List<BaseProjectile> all = new List<BaseProjectile>(list);
            ProjectileManager.Instance.RemoveAllVisibleArrows();
            Assert.Empty(list);
            Assert.All(all, p => Assert.False(p.gameObject.activeSelf));
            // The pool's single fire arrow is back, so a pooled-only request finds it.
            Assert.NotNull(PoolManager.Instance.GetObjectForType("FireArrow", true));
        }
    }
}
