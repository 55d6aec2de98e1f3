using System.Collections.Generic;
using DaltaZo;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A window as a scene would give one, recording what the manager and its state machine call.
    public class FrameworkProbeWindow : Window
    {
        public int m_FadedIn, m_FadedOut, m_Back;
        public override void OnFadeInComplete() { m_FadedIn++; }
        public override void OnFadeOutComplete() { m_FadedOut++; }
        public override bool OnBackButton() { m_Back++; return true; }
    }

    public class FrameworkWindowTests : EngineTest
    {
        // A window prefab of type T with a label child for each named field.
        internal static GameObject WindowPrefab<T>(params string[] labels) where T : Window
        {
            using (EngineHost.BuildingPrefab())
            {
                GameObject go = new GameObject(typeof(T).Name, typeof(RectTransform));
                T w = go.AddComponent<T>();
                foreach (string f in labels)
                {
                    TextMeshProUGUI label = new GameObject(f).AddComponent<TextMeshProUGUI>();
                    label.transform.SetParent(go.transform);
                    typeof(T).GetField(f).SetValue(w, label);
                }
                return go;
            }
        }

        // The device's back key, as the host delivers it: down for one frame.
        static void Back()
        {
            Input.PressKey(KeyCode.Escape);
            Frames(1);
        }

        internal static WindowsManager Manager(Dictionary<WindowID.ID, GameObject> prefabs)
        {
            WindowsManager wm = new GameObject("WindowsManager").AddComponent<WindowsManager>();
            foreach (KeyValuePair<WindowID.ID, GameObject> p in prefabs)
                wm.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = p.Key, m_Prefab = p.Value });
            return wm;
        }

        [Fact]
        public void PushGetFrontBackKeyAndClose()
        {
            WindowsManager wm = Manager(new Dictionary<WindowID.ID, GameObject> {
                { WindowID.ID.OptionPopup, WindowPrefab<FrameworkProbeWindow>() },
                { WindowID.ID.CreditsWindow, WindowPrefab<FrameworkProbeWindow>() } });
            wm.PushWindow(WindowID.ID.OptionPopup, 0, null, "Popups");
            wm.PushWindow(WindowID.ID.CreditsWindow);
            var options = (FrameworkProbeWindow)wm.GetWindow(WindowID.ID.OptionPopup);
            var credits = (FrameworkProbeWindow)wm.GetWindow(WindowID.ID.CreditsWindow);
            Assert.Same(wm.transform.Find("Popups_0"), options.transform.parent);
            Assert.Same(wm.transform.Find("Windows_0"), credits.transform.parent);
            Assert.Equal(new Vector2(Screen.width, Screen.height), ((RectTransform)credits.transform.parent).sizeDelta);

            // Fade in (unscaled time, so a paused game still shows it), then OnFadeInComplete once.
            Time.timeScale = 0f;
            Frames(5);
            Assert.Equal(0, options.m_FadedIn);
            Seconds(0.3f);
            Assert.Equal(1, options.m_FadedIn);
            Time.timeScale = 1f;

            // Pushing an open window again makes no second one; the back key goes to the front window.
            wm.PushWindow(WindowID.ID.CreditsWindow);
            Assert.Equal(1, wm.transform.Find("Windows_0").childCount);
            Back();
            Assert.Equal(1, credits.m_Back);
            wm.PushToFront(WindowID.ID.OptionPopup, 0);
            Back();
            Assert.Equal(1, options.m_Back);
            Seconds(0.3f);
            Assert.Equal(2, options.m_FadedIn);

            // Windows stay across a level load.
            Application.LoadLevelAsync("Other");
            Frames(1);
            Assert.Same(credits, wm.GetWindow(WindowID.ID.CreditsWindow));

            // RemoveWindow: gone from the list at once and destroyed at the end of the frame.
            wm.RemoveWindow(WindowID.ID.CreditsWindow);
            Assert.Null(wm.GetWindow(WindowID.ID.CreditsWindow));
            Frames(1);
            Assert.True(credits == null);
            Assert.Equal(1, credits.m_FadedOut);

            // State 3 and CloseWindow() fade out (in unscaled time, so also while paused), then destroy.
            wm.PushWindow(WindowID.ID.CreditsWindow);
            Window again = wm.GetWindow(WindowID.ID.CreditsWindow);
            Time.timeScale = 0f;
            again.CloseWindow();
            options.SetState(3);
            Assert.Null(wm.GetWindow(WindowID.ID.OptionPopup));
            Frames(5);
            Assert.False(options == null || again == null);
            Seconds(0.3f);
            Assert.True(options == null && again == null);
            Assert.Equal(1, options.m_FadedOut);
            Back();
            Assert.Equal(1, options.m_Back);
        }

        [Fact]
        public void MessagePopupShowsUpperCaseAndResumeCloses()
        {
            Manager(new Dictionary<WindowID.ID, GameObject> {
                { WindowID.ID.MessagePopup, WindowPrefab<MessagePopup>("m_TitleLabel", "m_MessageLabel") } });
            int ended = 0;
            MessagePopup popup = null;
            Assert.True(MessagePopup.LoadPopup(p => { popup = p; p.SetInfoPopup("Title", "Some text"); p.callbackEnd = () => ended++; }));
            Assert.False(MessagePopup.LoadPopup(p => { }));
            Frames(1);
            Assert.Equal("SOME TEXT", popup.m_MessageLabel.text);
            Assert.Equal("TITLE", popup.m_TitleLabel.text);

            popup.OnClick_Resume();
            Frames(2);
            Assert.Equal(0, ended);
            Seconds(0.3f);
            Assert.True(popup == null);
            Assert.Equal(1, ended);
        }

        [Fact]
        public void ConfirmationPopupRunsTheChosenCallback()
        {
            WindowsManager wm = Manager(new Dictionary<WindowID.ID, GameObject> { { WindowID.ID.ConfirmationPopup,
                WindowPrefab<ConfirmationPopup>("m_TitleLabel", "m_MessageLabel", "m_YesLabel", "m_NoLabel") } });
            var runs = new List<string>();
            foreach (bool accept in new[] { true, false })
            {
                ConfirmationPopup popup = null;
                Assert.True(ConfirmationPopup.LoadPopup(p =>
                {
                    popup = p;
                    p.SetInfoPopup("Quit", "Sure?");
                    p.callback_Accept = () => runs.Add("accept");
                    p.callback_Cancel = () => runs.Add("cancel");
                    // The caller's labels are overwritten with the localized Yes/No.
                    p.m_YesLabel.text = "x";
                }));
                Assert.False(ConfirmationPopup.LoadPopup(p => runs.Add("second")));
                Frames(1);
                Assert.Equal("Yes", popup.m_YesLabel.text);
                Assert.Equal("No", popup.m_NoLabel.text);
                Assert.Equal("SURE?", popup.m_MessageLabel.text);
                if (accept) popup.OnClick_Accept(); else popup.OnClick_Cancel();
                Assert.Empty(runs);
                Frames(1);
                Assert.Equal(new[] { accept ? "accept" : "cancel" }, runs);
                Assert.Null(wm.GetWindow(WindowID.ID.ConfirmationPopup));
                runs.Clear();
            }
        }

        [Fact]
        public void MissingWindowsAndAGoneManager()
        {
            WindowsManager wm = Manager(new Dictionary<WindowID.ID, GameObject>());
            // A window not open: nothing to get, remove, bring forward or give the back key to.
            Assert.Null(wm.GetWindow(WindowID.ID.PausePopup));
            wm.RemoveWindow(WindowID.ID.PausePopup);
            wm.PushToFront(WindowID.ID.PausePopup, 0);
            Back();
            // No prefab for the id: nothing is pushed.
            wm.PushWindow(WindowID.ID.ShopWindow);
            Assert.Null(wm.GetWindow(WindowID.ID.ShopWindow));

            // During teardown (manager destroyed) a popup is not loaded, so none is left pending.
            Object.Destroy(wm.gameObject);
            Frames(1);
            Assert.False(MessagePopup.LoadPopup(p => { }));
            Assert.False(ConfirmationPopup.LoadPopup(p => { }));
        }
    }
}
