/*
 * Exercises the game's menu windows through a WindowsManager singleton: the help popup's paged
 * scroll view and dots, the credits scroller and its back button, the background window's fade-in
 * and scene loads, and the main menu's buttons. Shared builders make RectTransform children,
 * labels and window prefabs whose fields are wired by a callback, then register those prefabs with
 * the manager by window ID. Each test pushes a window, advances time with Frames or Seconds, and
 * asserts on layout, sprites and which windows the manager still returns. The Drag helper sends
 * pointer events in the EventSystem's order but leaves the scroll rect's end of drag to the
 * caller, so a test can assert between the helper's end of drag and the scroll rect's.
 */
using DaltaZo;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class UIMenuTests : EngineTest
    {
        internal static GameObject Child(GameObject parent, string name, float w = 0f, float h = 0f)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            // Passing false keeps the child's local values, so sizeDelta below is its size inside
            // the parent.
            go.transform.SetParent(parent.transform, false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        internal static TextMeshProUGUI Label(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        // A window prefab; build wires its fields as the inspector would.
        internal static GameObject Prefab<T>(System.Action<T, GameObject> build = null) where T : Window
        {
            // The window GameObject and its components are created inside this scope, and the
            // callback wires them there too; the scope is disposed when the method returns.
            using (EngineHost.BuildingPrefab())
            {
                GameObject go = new GameObject(typeof(T).Name, typeof(RectTransform));
                T w = go.AddComponent<T>();
                if (build != null)
                    build(w, go);
                return go;
            }
        }

        internal static WindowsManager Manager(params (WindowID.ID, GameObject)[] prefabs)
        {
            WindowsManager wm = WindowsManager.Instance;
            // Entries are appended to the singleton's list with no duplicate check, so each test
            // registers only the windows it pushes or expects to be opened.
            foreach (var p in prefabs)
                wm.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = p.Item1, m_Prefab = p.Item2 });
            return wm;
        }

        static GameObject MainMenu()
        {
            // Only the component's GameObject is registered, because the manager's entries take a
            // GameObject.
            return Challenges.ChallengesPopupTests.Prefab<MainMenuWindow>().gameObject;
        }

        static Sprite[] Sprites(Image[] dots)
        {
            // Dot state is compared by sprite reference, so the test's own on and off sprites
            // serve as markers.
            return System.Array.ConvertAll(dots, d => d.sprite);
        }

        // A one-move drag by the offset, delivered to the helper and its scroll rect as the EventSystem does,
        // up to the helper's end of drag; the caller ends the scroll rect's.
        static PointerEventData Drag(ScrollRectHelper helper, ScrollRect sr, Vector2 by)
        {
            // Press at the origin and end at the offset, as one move whose delta is the whole
            // offset.
            var e = new PointerEventData { pressPosition = Vector2.zero, position = by, delta = by };
            helper.OnBeginDrag(e);
            sr.OnBeginDrag(e);
            sr.OnDrag(e);
            // The helper ends its drag before the scroll rect does, so it works out the target
            // page while the scroll rect still holds the dragged position.
            helper.OnEndDrag(e);
            return e;
        }

        [Fact]
        public void HelpPopupPagesSnapAndDots()
        {
            Sprite on = new Sprite(), off = new Sprite();
            GameObject page, dot;
            using (EngineHost.BuildingPrefab())
            {
                page = new GameObject("Page", typeof(RectTransform));
                // A 400 wide page matches the 400 wide viewport, so each page fills the view
                // exactly.
                page.AddComponent<LayoutElement>().minWidth = 400f;
                HelpScrollPanel panel = page.AddComponent<HelpScrollPanel>();
                panel.m_Name = Label(page, "Name");
                panel.m_Description = Label(page, "Description");
                dot = new GameObject("Dot", typeof(RectTransform));
                dot.AddComponent<Image>();
            }
            GameObject help = Prefab<HelpPopup>((w, go) =>
            {
                GameObject view = Child(go, "Scroll", 400f, 300f);
                ScrollRect sr = view.AddComponent<ScrollRect>();
                sr.vertical = false;
                sr.inertia = false;
                // Three 400 wide pages in 1200 of content leave 800 to scroll, so page 1 sits at
                // normalized 0, page 2 at 0.5 and page 3 at 1.
                GameObject content = Child(view, "Content", 1200f, 300f);
                content.AddComponent<HorizontalLayoutGroup>();
                sr.content = (RectTransform)content.transform;
                ScrollRectHelper helper = view.AddComponent<ScrollRectHelper>();
                helper.m_EnableDots = true;
                helper.m_DotPrefab = dot;
                helper.m_DotsTransform = Child(go, "HelperDots").transform;
                helper.m_SelectedDot = on;
                helper.m_UnselectedDot = off;
                // Three infos give three pages and three dots, one per info.
                w.m_Infos = new HelpPopup.HelpInfo[3];
                for (int i = 0; i < 3; i++)
                    w.m_Infos[i] = new HelpPopup.HelpInfo { m_IdName = "id_Help" + (i + 1) + "_Name",
                        m_IdDescription = new[] { "id_Help" + (i + 1) + "_Description_1", "id_Help" + (i + 1) + "_Description_2" } };
                w.m_ScrollRectHelper = helper;
                w.m_ParentPanels = sr.content;
                w.m_Scrollbar = sr.horizontalScrollbar = Child(go, "Scrollbar").AddComponent<Scrollbar>();
                // The popup's own dots are driven by the scrollbar's persistent listener, not by
                // the helper.
                w.m_Scrollbar.onValueChanged.AddPersistentListener(w, "OnScrollChange");
                w.m_Panel = page;
                w.m_Title = Label(go, "Title");
                w.m_Dots = new[] { Child(go, "D0").AddComponent<Image>(), Child(go, "D1").AddComponent<Image>(), Child(go, "D2").AddComponent<Image>() };
                w.m_SpriteDot_ACTIVE = on;
                w.m_SpriteDot_INACTIVE = off;
            });
            // The main menu is registered because the popup's OK button opens it.
            WindowsManager wm = Manager((WindowID.ID.HelpPopup, help), (WindowID.ID.MainMenuWindow, MainMenu()));
            wm.PushWindow(WindowID.ID.HelpPopup, 0, null, "Popups");
            HelpPopup popup = (HelpPopup)wm.GetWindow(WindowID.ID.HelpPopup);
            // One frame lets the popup build its pages, labels and dots before the checks.
            Frames(1);

            // A page per info with its localized title and lines.
            Assert.Equal("Help", popup.m_Title.text);
            RectTransform content = popup.m_ParentPanels;
            Assert.Equal(3, content.childCount);
            HelpScrollPanel second = content.GetChild(1).GetComponent<HelpScrollPanel>();
            Assert.Equal("Sword", second.m_Name.text);
            Assert.Equal("Tap to strike with your sword.\nTap quickly to chain a combo.", second.m_Description.text);
            ScrollRectHelper helper = popup.m_ScrollRectHelper;
            Image[] dots = helper.m_DotsTransform.GetComponentsInChildren<Image>();
            Assert.Equal(new[] { on, off, off }, Sprites(dots));

            // A drag past the middle of page 2 snaps to it and moves the dots.
            ScrollRect sr = helper.ScrollRect;
            // Dragging by -300 moves the content past -200, half a page, so the helper picks page
            // 2 at offset -400, which is 400 of 800, or normalized 0.5.
            sr.OnEndDrag(Drag(helper, sr, new Vector2(-300f, 0f)));
            // Three seconds leaves time for the snap to finish before position and page are read.
            Seconds(3f);
            Assert.Equal(0.5f, sr.horizontalNormalizedPosition, 3);
            Assert.Equal(1, helper.CurrentPanel);
            Assert.Equal(new[] { off, on, off }, Sprites(dots));
            // Its own dots follow its scrollbar, linked to the scroll rect.
            Assert.Equal(new[] { off, on, off }, Sprites(popup.m_Dots));

            // A fast flick that stays within page 2 moves on to page 3, and the dots follow.
            PointerEventData e = Drag(helper, sr, new Vector2(-50f, 0f));
            // The dots already show page 3 after the helper's end of drag, before the scroll
            // rect's end of drag has been sent.
            Assert.Equal(new[] { off, off, on }, Sprites(dots));
            sr.OnEndDrag(e);
            Seconds(3f);
            // A tap on the left quarter of the rect, away from the screen's left edge, goes back a page.
            helper.m_EnableNextPrevious = true;
            // With the default centered pivot, the 400 wide rect at x 600 spans 400 to 800, so its
            // left quarter runs from 400 to 500.
            helper.transform.position = new Vector3(600f, 300f, 0f);
            // The tap at x 450 falls in that left quarter and far from x 0, so it counts as a tap
            // to the previous page.
            helper.OnPointerClick(new PointerEventData { pressPosition = new Vector2(450f, 300f), position = new Vector2(450f, 300f) });
            Seconds(3f);
            // Going back from page 3 lands on page 2, again at normalized 0.5.
            Assert.Equal(0.5f, sr.horizontalNormalizedPosition, 3);
            // Placing a page by position keeps the content's height.
            content.anchoredPosition = new Vector2(0f, 10f);
            helper.SetPosition(2);
            // Exact Vector2 equality: index 2 places the content's x at -400 and leaves y at 10.
            Assert.True(content.anchoredPosition == new Vector2(-400f, 10f));

            // OK goes back to the main menu.
            popup.OnClick_OK();
            Assert.NotNull(wm.GetWindow(WindowID.ID.MainMenuWindow));
            // The popup is gone from the manager at once, while its GameObject is destroyed later.
            Assert.Null(wm.GetWindow(WindowID.ID.HelpPopup));
            Seconds(0.5f);
            // Unity's overloaded equality makes a destroyed component compare equal to null.
            Assert.True(popup == null);
            // The main menu's label is set to "LOGIN" once the menu is open.
            Assert.Equal("LOGIN", ((MainMenuWindow)wm.GetWindow(WindowID.ID.MainMenuWindow)).m_FacebookLabel.text);
        }

        [Fact]
        public void ScrollRectHelperOfAVerticalRectSnapsToTheDraggedPanel()
        {
            GameObject view = Child(new GameObject("Canvas"), "View", 300f, 300f);
            ScrollRect sr = view.AddComponent<ScrollRect>();
            // Only vertical scrolling is allowed and inertia is off, so the rect stays where the
            // drag ends until the helper snaps it.
            sr.horizontal = sr.inertia = false;
            GameObject content = Child(view, "Content", 300f, 900f);
            content.AddComponent<HorizontalLayoutGroup>();
            for (int i = 0; i < 3; i++)
                Child(content, "Page" + i).AddComponent<LayoutElement>();
            sr.content = (RectTransform)content.transform;
            ScrollRectHelper helper = view.AddComponent<ScrollRectHelper>();
            // Setup is called directly because this helper belongs to no window that would set it
            // up.
            helper.Setup();
            // Content of 900 in a 300 view leaves 600 to scroll, so panel 1 is 300 in, normalized
            // 0.5, and a 300 drag reaches it.
            sr.OnEndDrag(Drag(helper, sr, new Vector2(0f, -300f)));
            Seconds(3f);
            Assert.Equal(1, helper.CurrentPanel);
            Assert.Equal(0.5f, sr.verticalNormalizedPosition, 3);
        }

        static GameObject Credits()
        {
            return Prefab<CreditsWindow>((w, go) =>
            {
                GameObject text = Child(go, "Text", 400f, 1000f);
                w.m_Scroller = text.AddComponent<CreditsScroller>();
                ButtonMultiple back = Child(go, "Back").AddComponent<ButtonMultiple>();
                // The button's target and its method name stand in for an inspector hookup, so the
                // back button calls OnClick_Back on the window.
                back.m_Target = go;
                back.m_OnClick = "OnClick_Back";
            });
        }

        [Fact]
        public void CreditsPauseThenScrollAndBackButton()
        {
            WindowsManager wm = Manager((WindowID.ID.CreditsWindow, Credits()));
            wm.PushWindow(WindowID.ID.CreditsWindow);
            CreditsWindow credits = (CreditsWindow)wm.GetWindow(WindowID.ID.CreditsWindow);
            RectTransform text = (RectTransform)credits.m_Scroller.transform;

            // At 0.9 seconds the text has not moved, which shows the pause before scrolling
            // starts.
            Seconds(0.9f);
            Assert.Equal(0f, text.anchoredPosition.y);
            Seconds(1.1f);
            // About one second of scrolling at 50 a second.
            Assert.InRange(text.anchoredPosition.y, 40f, 60f);

            // Back (a ButtonMultiple) pressed and released closes it at once.
            ButtonMultiple back = credits.GetComponentInChildren<ButtonMultiple>();
            var e = new PointerEventData();
            back.OnPointerDown(e);
            // m_CurrentButton is static, so a press records this button as the one held.
            Assert.Same(back, ButtonMultiple.m_CurrentButton);
            back.OnPointerUp(e);
            Assert.Null(ButtonMultiple.m_CurrentButton);
            // The window is removed on pointer-up with no wait for a later frame.
            Assert.Null(wm.GetWindow(WindowID.ID.CreditsWindow));
            Frames(1);
            Assert.True(credits == null);
        }

        [Fact]
        public void ButtonMultipleClicksOnlyWhenHeldEnabledAndNotDragged()
        {
            WindowsManager wm = Manager((WindowID.ID.CreditsWindow, Credits()));
            wm.PushWindow(WindowID.ID.CreditsWindow);
            ButtonMultiple back = wm.GetWindow(WindowID.ID.CreditsWindow).GetComponentInChildren<ButtonMultiple>();
            // The scroll helper shares the button's GameObject, so it can hand a pointer-up to the
            // button while that button is held.
            ButtonScrollHelper scroll = back.gameObject.AddComponent<ButtonScrollHelper>();
            Frames(1);

            // Disabled, or dragged: no click, the button let go; a pointer-up for a button not held does nothing.
            back.disabled = true;
            back.OnPointerDown(new PointerEventData());
            back.OnPointerUp(new PointerEventData());
            back.disabled = false;
            var drag = new PointerEventData { dragging = true };
            back.OnPointerDown(drag);
            back.OnPointerUp(drag);
            // Neither a disabled press nor a dragged one leaves a button held.
            Assert.Null(ButtonMultiple.m_CurrentButton);
            // A pointer-up with no button held closes nothing, as the next check confirms.
            back.OnPointerUp(new PointerEventData());
            Assert.NotNull(wm.GetWindow(WindowID.ID.CreditsWindow));

            // A short drag counts as a press: the scroll helper hands the held button its pointer-up.
            var tap = new PointerEventData { dragging = true };
            back.OnPointerDown(tap);
            scroll.OnBeginDrag(tap);
            // A move from the origin to (3, 3) is short enough to count as a press, not a scroll.
            tap.position = new Vector2(3f, 3f);
            scroll.OnEndDrag(tap);
            Assert.Null(wm.GetWindow(WindowID.ID.CreditsWindow));
        }

        [Fact]
        public void BackgroundFadeInComesToFrontLoadsNavigationAndPushesNext()
        {
            int loads = 0;
            // The counter records each time the Navigation scene loads.
            EngineHost.RegisterScene("Navigation", () => loads++);
            WindowsManager wm = Manager((WindowID.ID.BackgroundWindow, Prefab<BackgroundWindow>()),
                (WindowID.ID.CreditsWindow, Credits()), (WindowID.ID.MainMenuWindow, MainMenu()));
            wm.PushWindow(WindowID.ID.BackgroundWindow);
            BackgroundWindow bg = (BackgroundWindow)wm.GetWindow(WindowID.ID.BackgroundWindow);
            Seconds(0.5f);
            Assert.Equal(1, loads);
            wm.PushWindow(WindowID.ID.CreditsWindow);
            Transform canvas = bg.transform.parent;
            // The credits window was pushed onto the same canvas after the background, so the
            // background stays first among the children and renders behind it.
            Assert.Same(bg.transform, canvas.GetChild(0));

            bg.FadeIn(WindowID.ID.MainMenuWindow);
            // FadeIn moves the background over the credits as child 1, and the main menu is not
            // pushed yet.
            Assert.Same(bg.transform, canvas.GetChild(1));
            Assert.Null(wm.GetWindow(WindowID.ID.MainMenuWindow));
            Seconds(0.5f);
            // The fade-in loads Navigation again, so loads goes from 1 to 2, and the loading
            // window's async operation is done before the menu appears.
            Assert.Equal(2, loads);
            Assert.True(LoadingWindow.m_AsyncOperation.isDone);
            Assert.NotNull(wm.GetWindow(WindowID.ID.MainMenuWindow));
            // The main menu is parented to the background's canvas.
            Assert.Same(canvas, wm.GetWindow(WindowID.ID.MainMenuWindow).transform.parent);
        }

        [Fact]
        public void MainMenuButtonsOpenTheirWindowsAndPlayStartsARun()
        {
            LauncherScene.Load();
            // Register(false) prepares the Gameplay scene so that Play has a scene to load.
            GameplayScene.Register(false);
            WindowsManager wm = WindowsManager.Instance;
            wm.PushWindow(WindowID.ID.BackgroundWindow);
            ((BackgroundWindow)wm.GetWindow(WindowID.ID.BackgroundWindow)).FadeIn(WindowID.ID.MainMenuWindow);
            Seconds(0.5f);
            MainMenuWindow menu = (MainMenuWindow)wm.GetWindow(WindowID.ID.MainMenuWindow);
            Assert.Equal("Navigation", EngineHost.LoadedLevelName);
            Assert.Equal(new[] { "Play", "Settings", "Challenges", "Shop" },
                new[] { menu.m_LabelBtnPlay.text, menu.m_LabelBtnSettings.text, menu.m_LabelBtnChallenge.text, menu.m_LabelBtnShop.text });

            menu.OnClick_Settings();
            menu.OnClick_Challenge();
            menu.OnClick_Shop();
            // Settings opens its popup under a transform named "Popups_0".
            Assert.Equal("Popups_0", wm.GetWindow(WindowID.ID.OptionPopup).transform.parent.name);
            Assert.True(wm.GetWindow(WindowID.ID.ChallengePopup) is ChallengePopup && wm.GetWindow(WindowID.ID.ShopWindow) is ShopWindow);

            // Play: the menu closes and the loading window loads the Gameplay scene, whose start popup opens.
            menu.OnClick_Play();
            Seconds(1f);
            Assert.Equal(GameplayScene.Name, EngineHost.LoadedLevelName);
            Assert.True(menu == null);
            Assert.NotNull(wm.GetWindow(WindowID.ID.StartLevelPopup));
        }
    }
}
