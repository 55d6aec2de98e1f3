/*
 * A help popup that creates one scroll panel per HelpInfo entry from a prefab, each set up with
 * its localized name and description ids. It then sets the localized title. As the scrollbar
 * moves, one page-indicator dot is marked active.
 */
using UnityEngine;
using TMPro;
using DaltaZo;
using RenneVan;
using UnityEngine.UI;

public class HelpPopup : Window
{
	/// <summary>
	/// One help page, given as localization id names for the title and its description lines.
	/// </summary>
	[System.Serializable]
	public class HelpInfo
	{
		[Enum(typeof(LocID))]
		public string m_IdName;

		[Enum(typeof(LocID))]
		public string[] m_IdDescription;

		[Enum(typeof(LocID))]
		public string m_IdNameWebGl;

		[Enum(typeof(LocID))]
		public string[] m_IdDescriptionWebGl;
	}

	public HelpInfo[]		m_Infos;
	public ScrollRectHelper	m_ScrollRectHelper;
	public RectTransform	m_ParentPanels;
	public Scrollbar		m_Scrollbar;
	public GameObject		m_Panel;
	public TextMeshProUGUI	m_Title;
	public Image[]			m_Dots;
	public Sprite			m_SpriteDot_ACTIVE;
	public Sprite			m_SpriteDot_INACTIVE;

	protected override void Start ()
	{
		base.Start ();

		SetupPopup();
		m_Title.text = Singleton< LocalizationManager >.Instance.GetString( LocID.id_Help_Title );
	}

	void SetupPopup()
	{
		foreach( HelpInfo info in m_Infos )
		{
			GameObject panel = Instantiate( m_Panel );
			RectTransform panelRT = panel.GetComponent<RectTransform>();
			panelRT.SetParent( m_ParentPanels );
			panelRT.localScale = Vector3.one;

			HelpScrollPanel helpPanel = panel.GetComponent<HelpScrollPanel>();
			helpPanel.SetupPanel( info.m_IdName, info.m_IdDescription );
		}

		// The scroll helper is set up only after all panels are parented, and then the content is
		// reset to show the first page.
		m_ScrollRectHelper.Setup ();
		m_ParentPanels.anchoredPosition = Vector2.zero;
	}

    public void OnClick_OK() {
        // The main menu is pushed before this popup closes.
        Singleton<WindowsManager>.Instance.PushWindow(WindowID.ID.MainMenuWindow, 0, null, "Windows");
        CloseWindow();
    }

	public void OnScrollChange()
	{
		// Maps the scrollbar value to a page: with 4 infos, a value of 0.6 gives 2, and a value of
		// 1 gives 4, which is clamped to the last dot.
		int dotActive = (int)(m_Infos.Length * m_Scrollbar.value);
		if( dotActive > m_Dots.Length - 1 ) dotActive = m_Dots.Length - 1;

		for( int i = 0; i <m_Dots.Length; i++ )
		{
			if( i == dotActive ) 
				m_Dots[i].sprite = m_SpriteDot_ACTIVE;
			else
				m_Dots[i].sprite = m_SpriteDot_INACTIVE;
		}
	}
}
