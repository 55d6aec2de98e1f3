// The ApplicationLauncher scene as the Unity editor would hold it: the persistent managers (the WindowsManager with the
// prefab of every window the game pushes, the AudioManager with the gameplay audio banks), and those prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DaltaZo;
using RenneVan;
using static GameplayScene;

public static class LauncherScene
{
	public const string Name = "ApplicationLauncher";

	static Dictionary<WindowID.ID, GameObject> s_Windows = new Dictionary<WindowID.ID, GameObject>();
	static List<GameObject> s_AudioBanks = new List<GameObject>();

	// Builds the prefabs and registers this scene's builder and the Navigation scene's.
	public static void Register()
	{
		s_Windows.Clear();
		s_AudioBanks.Clear();
		using (EngineHost.BuildingPrefab())
		{
			BuildWindows();
			BuildAudioBanks();
		}
		EngineHost.RegisterScene(Name, Build);
		EngineHost.RegisterScene(NavigationScene.Name, NavigationScene.Build);
	}

	// Registers, loads the scene and steps the frame that loads it.
	public static void Load()
	{
		Register();
		Application.LoadLevelAsync(Name);
		EngineHost.Step(Host.Frame);
	}

	// ---- prefabs

	static void BuildWindows()
	{
		Window<HUDWindow>(WindowID.ID.HUDWindow);
		Window<StartLevelPopup>(WindowID.ID.StartLevelPopup);
		Window<PausePopup>(WindowID.ID.PausePopup);
		Window<ConfirmationPopup>(WindowID.ID.ConfirmationPopup);
		Window<ResultPopup>(WindowID.ID.ResultPopup);
		Window<LoadingWindow>(WindowID.ID.LoadingWindow);
		Window<TutorialPopup>(WindowID.ID.TutorialPopup);
		Window<ChallengeCompletePopup>(WindowID.ID.ChallengeCompletePopup);
		Window<BackgroundWindow>(WindowID.ID.BackgroundWindow);
		Window<MainMenuWindow>(WindowID.ID.MainMenuWindow);
		Window<OptionPopup>(WindowID.ID.OptionPopup);
		Window<MessagePopup>(WindowID.ID.MessagePopup);
		CreditsWindow credits = Window<CreditsWindow>(WindowID.ID.CreditsWindow);
		credits.m_Scroller = UI("Text", credits.transform, 400f, 1000f).AddComponent<CreditsScroller>();
		Help();
		ChallengePopup challenges = Window<ChallengePopup>(WindowID.ID.ChallengePopup);
		challenges.mPanel_Done = ChallengePanel("Panel_Done");
		challenges.mPanel_Current = ChallengePanel("Panel_Current");
		challenges.mPanel_Lock = ChallengePanel("Panel_Lock");
		challenges.m_FacebookBtn = Button(challenges.transform, "Facebook", challenges.gameObject, "OnClick_Facebook");
		ShopWindow shop = Window<ShopWindow>(WindowID.ID.ShopWindow);
		GameObject item = UI("ShopItemPanel", null, 200f, 300f);
		Button(item.transform, null, null, "OnClick");
		ShopItemPanel panel = item.AddComponent<ShopItemPanel>();
		panel.m_IconsSprite = Array.ConvertAll((ShopManager.ShopItemType[])Enum.GetValues(typeof(ShopManager.ShopItemType)), t => new Sprite { name = "shop_icon_" + t });
		panel.mConfirm_ValidSprite = new Sprite { name = "shop_confirm_valid" };
		panel.mConfirm_InvalidSprite = new Sprite { name = "shop_confirm_invalid" };
		Wire(panel);
		shop.m_ItemPanelPrefab = item;
		foreach (GameObject go in s_Windows.Values)
		{
			Wire(go.GetComponent<Window>());
		}
	}

	static T Window<T>(WindowID.ID id) where T : Window
	{
		GameObject go = UI(id.ToString(), null);
		s_Windows[id] = go;
		return go.AddComponent<T>();
	}

	static GameObject UI(string name, Transform parent, float w = 0f, float h = 0f)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		return go;
	}

	// A ButtonMultiple on its own child (or on the parent itself when unnamed) that sends the click to the target.
	static ButtonMultiple Button(Transform parent, string name, GameObject target, string onClick)
	{
		ButtonMultiple button = (name == null ? parent.gameObject : UI(name, parent)).AddComponent<ButtonMultiple>();
		button.m_Target = target;
		button.m_OnClick = onClick;
		return button;
	}

	static GameObject ChallengePanel(string name)
	{
		GameObject go = UI(name, null);
		Wire(go.AddComponent<ChallengePanel>());
		return go;
	}

	// The help popup: a page per help entry in a horizontal scroll view that snaps to pages, its scrollbar (its change
	// wired to OnScrollChange) and a dot per page.
	static void Help()
	{
		int[] lines = { 4, 5, 5, 5, 4 };
		HelpPopup help = Window<HelpPopup>(WindowID.ID.HelpPopup);
		help.m_Infos = new HelpPopup.HelpInfo[lines.Length];
		help.m_Dots = new Image[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			string[] descriptions = new string[lines[i]];
			for (int d = 0; d < descriptions.Length; d++)
			{
				descriptions[d] = "id_Help" + (i + 1) + "_Description_" + (d + 1);
			}
			help.m_Infos[i] = new HelpPopup.HelpInfo { m_IdName = "id_Help" + (i + 1) + "_Name", m_IdDescription = descriptions };
			help.m_Dots[i] = UI("Dot" + i, help.transform).AddComponent<Image>();
		}
		help.m_SpriteDot_ACTIVE = new Sprite { name = "dot_active" };
		help.m_SpriteDot_INACTIVE = new Sprite { name = "dot_inactive" };
		GameObject page = UI("HelpPage", null, 400f, 300f);
		page.AddComponent<LayoutElement>().minWidth = 400f;
		Wire(page.AddComponent<HelpScrollPanel>());
		help.m_Panel = page;
		GameObject view = UI("ScrollView", help.transform, 400f, 300f);
		ScrollRect scroll = view.AddComponent<ScrollRect>();
		scroll.vertical = false;
		GameObject content = UI("Content", view.transform, 400f * lines.Length, 300f);
		content.AddComponent<HorizontalLayoutGroup>();
		scroll.content = help.m_ParentPanels = (RectTransform)content.transform;
		help.m_Scrollbar = UI("Scrollbar", help.transform).AddComponent<Scrollbar>();
		help.m_Scrollbar.onValueChanged.AddPersistentListener(help, "OnScrollChange");
		scroll.horizontalScrollbar = help.m_Scrollbar;
		help.m_ScrollRectHelper = view.AddComponent<ScrollRectHelper>();
	}

	// One bank per sound family (ba_ hero, en_ enemies, mu_ music, rs_ result, ui_ interface); music and
	// running loops loop.
	static void BuildAudioBanks()
	{
		string[] prefixes = { "ba_", "en_", "mu_", "rs_", "ui_" };
		AudioBankID[] banks = { AudioBankID.Audio_Bajirao, AudioBankID.Audio_Enemy, AudioBankID.Audio_Music, AudioBankID.Audio_RESULT, AudioBankID.Audio_UI };
		for (int b = 0; b < banks.Length; b++)
		{
			GameObject go = Make(banks[b].ToString(), null);
			AudioHandler handler = Add<AudioHandler>(go, "m_BankName", banks[b].ToString());
			foreach (AudioID_Global id in Enum.GetValues(typeof(AudioID_Global)))
			{
				string name = id.ToString();
				if (name.StartsWith(prefixes[b]))
				{
					handler.m_controller.m_Events.Add(new AudioEventBase { m_ID = id, m_Loop = b == 2 || name == "en_run" || name == "ui_low_healt" });
				}
			}
			s_AudioBanks.Add(go);
		}
	}

	// ---- the scene: the managers that live across scene loads

	static void Build()
	{
		GameObject windows = Root("WindowsManager");
		List<WindowsManager.WindowPrefab> prefabs = new List<WindowsManager.WindowPrefab>();
		foreach (KeyValuePair<WindowID.ID, GameObject> w in s_Windows)
		{
			prefabs.Add(new WindowsManager.WindowPrefab { m_ID = w.Key, m_Prefab = w.Value });
		}
		Add<WindowsManager>(windows, "m_WindowPrefabs", prefabs);

		GameObject audio = Root("AudioManager");
		Add<AudioManager>(audio, "m_AudioPool", Make("AudioPool", audio.transform), "m_GameplayAudioPool", s_AudioBanks.ToArray());

		windows.SetActive(true);
		audio.SetActive(true);
	}
}
