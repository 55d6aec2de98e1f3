/*
 * Opens real window components through a WindowsManager and clicks their Facebook buttons. It
 * checks that FacebookManager logs in and out, keeps the labels in step and posts a challenge only
 * once. Prefab fills a window's empty public fields with children so the window can run without
 * authored assets. Open registers the prefab, pushes it and runs a frame, and Click sends a down
 * and an up as a tap. FB is reset before and after each test so that login state and posts don't
 * carry over.
 */
using System;
using System.Reflection;
using DaltaZo;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Platform
{
    // FacebookManager over the FB stand-in, reached through the option and challenge popups' buttons.
    public class PlatformFacebookTests : EngineTest
    {
        readonly WindowsManager m_Windows;

        public PlatformFacebookTests()
        {
            FB.Reset();
            m_Windows = new GameObject("WindowsManager").AddComponent<WindowsManager>();
        }

        public override void Dispose()
        {
            FB.Reset();
            base.Dispose();
        }

        // A window prefab: every unset public object or widget field gets a child; its Facebook button calls OnClick_Facebook.
        internal static GameObject Prefab<T>(Action<T> set = null) where T : Component
        {
            using (EngineHost.BuildingPrefab())
            {
                T c = new GameObject(typeof(T).Name).AddComponent<T>();
                // set runs first, so any fields it fills are left alone by the loop; this is how
                // ChallengePopup's three panels share one panel prefab.
                set?.Invoke(c);
                foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only null fields of type GameObject or a Component subtype get a child;
                    // fields of other types are left as they are.
                    if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
                    {
                        GameObject child = new GameObject(f.Name);
                        child.transform.SetParent(c.transform, false);
                        // A GameObject field receives the child itself, and a component field
                        // receives a new component of the field's exact type added to that child.
                        f.SetValue(c, f.FieldType == typeof(GameObject) ? child : (object)child.AddComponent(f.FieldType));
                        // Every ButtonMultiple field, whatever its name, is wired to
                        // OnClick_Facebook on the window.
                        if (f.FieldType == typeof(ButtonMultiple))
                        {
                            ButtonMultiple b = (ButtonMultiple)f.GetValue(c);
                            b.m_Target = c.gameObject;
                            b.m_OnClick = "OnClick_Facebook";
                        }
                    }
                }
                return c.gameObject;
            }
        }

        T Open<T>(WindowID.ID id, GameObject prefab) where T : Window
        {
            // Registering the prefab before pushing lets the manager find it by id, and the frame
            // lets the window start.
            m_Windows.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = id, m_Prefab = prefab });
            m_Windows.PushWindow(id, 0, null, "Popups");
            Frames(1);
            return (T)m_Windows.GetWindow(id);
        }

        internal static void Click(ButtonMultiple button)
        {
            button.OnPointerDown(new PointerEventData());
            button.OnPointerUp(new PointerEventData());
        }

        [Fact]
        public void OptionButtonLogsInAndOutWithTheMainMenuLabel()
        {
            MainMenuWindow menu = Open<MainMenuWindow>(WindowID.ID.MainMenuWindow, Prefab<MainMenuWindow>());
            OptionPopup popup = Open<OptionPopup>(WindowID.ID.OptionPopup, Prefab<OptionPopup>());
            // The popup starts in the logged-out state.
            Assert.Equal("LOGIN", popup.m_FacebookLabel.text);

            // Login requests publish_actions, and both open windows update their labels.
            Click(popup.m_FacebookBtn);
            Assert.Equal("LOGOUT", popup.m_FacebookLabel.text);
            Assert.Equal("LOGOUT", menu.m_FacebookLabel.text);
            Assert.Equal(FB.UserId, FacebookManager.Instance.GetUserID());
            Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);

            Click(popup.m_FacebookBtn);
            Assert.False(FacebookManager.Instance.IsUserLoggedIn());
            Assert.Equal("LOGIN", popup.m_FacebookLabel.text);
            Assert.Equal("LOGIN", menu.m_FacebookLabel.text);
        }

        [Fact]
        public void ChallengeShareLogsInFirstThenPostsTheChallengeOnce()
        {
            GameObject panel = Prefab<ChallengePanel>();
            ChallengeManager.Instance.m_CurrentChallenge = ChallengeManager.Instance.m_ChallengeComplete = 3;
            ChallengePopup popup = Open<ChallengePopup>(WindowID.ID.ChallengePopup,
                Prefab<ChallengePopup>(p => p.mPanel_Current = p.mPanel_Done = p.mPanel_Lock = panel));

            // The first click only logs in. Sharing needs a second click, after which the button
            // is disabled and further clicks post nothing.
            Click(popup.m_FacebookBtn);
            Assert.True(FacebookManager.Instance.IsUserLoggedIn());
            Assert.Empty(FB.Posts);
            Assert.False(popup.m_FacebookBtn.disabled);

            Click(popup.m_FacebookBtn);
            FB.Post post = Assert.Single(FB.Posts);
            Assert.Equal(FB.UserId, post.toId);
            // The description carries the completed count over the challenge list size, with a
            // space on each side.
            Assert.Contains(" 3/" + ChallengeManager.Instance.mChallengeList.Count + " ", post.linkDescription);
            Assert.True(popup.m_FacebookBtn.disabled);
            Click(popup.m_FacebookBtn);
            Assert.Single(FB.Posts);
        }

        [Fact]
        public void SdkFailuresAnswerErrorWithTheirText()
        {
            FacebookManager fb = FacebookManager.Instance;
            // After Reset FB is not initialised, so both calls fail at once with the SDK's own
            // message.
            FB.Reset();
            var answers = new System.Collections.Generic.List<(FacebookManager.CBRESULT, string)>();
            fb.Login((r, e) => answers.Add((r, e)), "publish_actions");
            fb.OpenFeedDialog(null, "", "", "", "", "", (r, e) => answers.Add((r, e)));
            Assert.All(answers, a => Assert.Equal((FacebookManager.CBRESULT.ERROR, "FB.Init() has not been called"), a));
            Assert.Equal(2, answers.Count);
        }
    }
}
