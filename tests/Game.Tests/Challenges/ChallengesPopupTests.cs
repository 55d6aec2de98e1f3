/*
 * Checks the two challenge windows end to end. Prefab builds a window component with a child for
 * every empty widget field, and Windows registers that prefab under one window id in a new
 * WindowsManager. Each test then reports game events to ChallengeManager, steps engine time with
 * Frames or Seconds, and reads the texts, sprites, rotations and panels the window shows. The
 * complete popup opens because a challenge was finished; the list popup is pushed by hand.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DaltaZo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Challenges
{
    public class ChallengesPopupTests : EngineTest
    {
        static ChallengeManager CM { get { return ChallengeManager.Instance; } }

        // A prefab of T whose unset widget fields (objects, labels, images, sliders, buttons) each get a child.
        internal static T Prefab<T>() where T : Component
        {
            // Everything below is made while the scope from EngineHost.BuildingPrefab is open; the
            // using statement disposes it on return, and also if a field assignment throws.
            using (EngineHost.BuildingPrefab())
            {
                T c = new GameObject(typeof(T).Name, typeof(RectTransform)).AddComponent<T>();
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    Type t = f.FieldType;
                    // Fields that already hold a value keep it. Fields that are neither a
                    // GameObject nor a Component type, such as a string or a number, are passed
                    // over, so only widget references get filled.
                    if (f.GetValue(c) != null || (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)))
                        continue;
                    GameObject child = new GameObject(f.Name, typeof(RectTransform));
                    // With worldPositionStays false the child keeps its default local position,
                    // rotation and scale under the window root.
                    child.transform.SetParent(c.transform, false);
                    // A GameObject field takes the child itself. A component field takes a new
                    // component of exactly the field's type, added to that child: an Image field
                    // gets an Image on its own child named after the field.
                    f.SetValue(c, t == typeof(GameObject) ? child : (object)child.AddComponent(t));
                }
                return c;
            }
        }

        internal static WindowsManager Windows(WindowID.ID id, Component prefab)
        {
            // The manager knows only this one prefab, so GetWindow and PushWindow in the tests
            // resolve through that single entry.
            WindowsManager wm = new GameObject("WindowsManager").AddComponent<WindowsManager>();
            wm.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = id, m_Prefab = prefab.gameObject });
            return wm;
        }

        [Fact]
        public void CompletePopupShowsTheChallengeThenFlipsToItsRewardAndClosesItself()
        {
            WindowsManager wm = Windows(WindowID.ID.ChallengeCompletePopup, Prefab<ChallengeCompletePopup>());
            for (int i = 0; i < 10; i++)
                CM.SoldierKilled(); // challenge 1: kill 10 soldiers
            // The window is read only after two frames, once the completion has had time to open
            // it.
            Frames(2);
            var popup = (ChallengeCompletePopup)wm.GetWindow(WindowID.ID.ChallengeCompletePopup);
            Assert.Equal("Kill 10 soldiers", popup.m_Description.text);
            Assert.Equal("challenge_icon_Soldier", popup.m_Icon.sprite.name);
            // No reward is shown yet; it appears only after the icon flip.
            Assert.Equal("", popup.m_Reward.text);

            // 2 s shown, then the icon turns edge-on in 0.2 s: the swap is not seen yet.
            Seconds(2.1f);
            // At 2.1 s the turn is 0.1 s into its 0.2 s, so the angle is near 45 degrees. The
            // range 1 to 89 only checks that the icon is mid-turn and still shows its front
            // sprite.
            Assert.InRange(popup.m_Icon.transform.localEulerAngles.y, 1f, 89f);
            Assert.Equal("challenge_icon_Soldier", popup.m_Icon.sprite.name);
            Seconds(0.2f);
            // By 2.3 s the turn has ended, and the reward sprite and amount are in place.
            Assert.Equal("challenge_icon_Gold", popup.m_Icon.sprite.name);
            Assert.Equal("+50", popup.m_Reward.text);

            // The coins show 3 s, then the popup closes itself (about 5.4 s in all).
            Seconds(2.8f);
            // At 5.1 s the popup is still the manager's open window.
            Assert.Same(popup, wm.GetWindow(WindowID.ID.ChallengeCompletePopup));
            Seconds(0.7f);
            // At 5.8 s it is gone. It is compared with == rather than Assert.Null because a
            // destroyed Unity object equals null only through the overloaded operator.
            Assert.True(popup == null);
        }

        [Fact]
        public void ChallengePopupListsDoneCurrentAndLockedPanels()
        {
            ChallengePanel panel = Prefab<ChallengePanel>();
            ChallengePopup prefab = Prefab<ChallengePopup>();
            // One panel prefab serves all three slots, so the panels differ only in what the popup
            // writes into them.
            prefab.mPanel_Done = prefab.mPanel_Current = prefab.mPanel_Lock = panel.gameObject;
            WindowsManager wm = Windows(WindowID.ID.ChallengePopup, prefab);

            // Two cliffs are jumped while challenge 1 (soldiers) is current: challenge 2 (3 cliffs) counts from them.
            CM.JumpCliff();
            CM.JumpCliff();
            for (int i = 0; i < 10; i++)
                CM.SoldierKilled();
            CM.NextChallenge();
            // That makes three jumps in all, two of them before challenge 2 began, so it stands at
            // 3 − 2 = 1 of 3.
            CM.JumpCliff();
            wm.PushWindow(WindowID.ID.ChallengePopup);
            Frames(1);

            Transform grid = ((ChallengePopup)wm.GetWindow(WindowID.ID.ChallengePopup)).mGrid.transform;
            // Child 0 is the finished soldier challenge, child 1 the current cliff challenge, and
            // child 24, the last, a locked one.
            Assert.Equal(25, grid.childCount);
            ChallengePanel done = grid.GetChild(0).GetComponent<ChallengePanel>();
            ChallengePanel current = grid.GetChild(1).GetComponent<ChallengePanel>();
            ChallengePanel locked = grid.GetChild(24).GetComponent<ChallengePanel>();
            Assert.Equal(("Soldier Slayer", "10/10", 1f, true, false),
                (done.m_Name.text, done.m_Amount.text, done.m_ProgressBar.value, done.m_DoneMark.activeSelf, done.m_LockMark.activeSelf));
            Assert.Equal(("1/3", 1f / 3f, false, false),
                (current.m_Amount.text, current.m_ProgressBar.value, current.m_DoneMark.activeSelf, current.m_LockMark.activeSelf));
            // A locked panel shows its target with no progress; of its marks, only the lock mark
            // is checked.
            Assert.Equal(("0/100000", 0f, true), (locked.m_Amount.text, locked.m_ProgressBar.value, locked.m_LockMark.activeSelf));
        }
    }
}
