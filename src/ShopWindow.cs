using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DaltaZo;

/// <summary>
/// The shop (WindowID.ShopWindow): a ShopItemPanel per ShopManager.ShopItemType, in that order. It
/// answers the panels' ShowInfo and OnConsume messages and buys through PowerupManager.
/// </summary>
public class ShopWindow : Window
{
	public GameObject m_ItemPanelPrefab;
	public Transform m_ItemsParent;
	public bool m_ShowConfirmDescription;
	public TextMeshProUGUI m_LabelGold;
	public TextMeshProUGUI m_LabelInfo;

	private List<ShopItemPanel> m_Panels = new List<ShopItemPanel>();

	protected override void Start()
	{
		base.Start();
		int count = System.Enum.GetValues(typeof(ShopManager.ShopItemType)).Length;
		for (int i = 0; i < count; i++)
		{
			GameObject go = Instantiate(m_ItemPanelPrefab);
			go.transform.SetParent(m_ItemsParent != null ? m_ItemsParent : transform, false);
			ShopItemPanel panel = go.GetComponent<ShopItemPanel>();
			panel.initPanel(i, this, m_ShowConfirmDescription);
			panel.SetState(ItemState(i), false);
			m_Panels.Add(panel);
		}
		ShowInfo(-1);
	}

	/// <summary>
	/// The look an item rests in: bought (permanent items owned), locked (its weapon missing) or active.
	/// </summary>
	private ShopItemPanel.PanelState ItemState(int i_Index)
	{
		ShopManager.ShopItemType item = (ShopManager.ShopItemType)i_Index;
		if (PowerupManager.Instance.IsBought(item))
			return ShopItemPanel.PanelState.bought;
		return PowerupManager.Instance.IsLocked(item) ? ShopItemPanel.PanelState.locked : ShopItemPanel.PanelState.active;
	}

	/// <summary>
	/// The selected item's kind, or "no item selected" for -1. Another panel still asking for
	/// confirmation goes back to rest.
	/// </summary>
	private void ShowInfo(int i_Index)
	{
		m_LabelGold.text = ProgressionManager.Instance.GoldCoin.ToString();
		if (i_Index < 0)
		{
			m_LabelInfo.text = LocalizationManager.Instance.GetString(LocID.id_Shop_NoItemSelected);
			return;
		}
		m_LabelInfo.text = LocalizationManager.Instance.GetString(PowerupManager.IsPermanent((ShopManager.ShopItemType)i_Index) ? LocID.id_Shop_Permanent : LocID.id_Shop_Consumable);
		for (int i = 0; i < m_Panels.Count; i++)
		{
			if (i != i_Index && m_Panels[i].GetPanelState() == ShopItemPanel.PanelState.confirm)
				m_Panels[i].SetState(ItemState(i), true);
		}
	}

	/// <summary>
	/// The confirmed purchase. The panel flips back to its rest look (bought for a permanent item);
	/// the other resting panels take their new look (the bow unlocks the fire arrows).
	/// </summary>
	private void OnConsume(int i_Index)
	{
		PowerupManager.Instance.Buy((ShopManager.ShopItemType)i_Index);
		for (int i = 0; i < m_Panels.Count; i++)
		{
			if (i == i_Index)
				m_Panels[i].SetState(ItemState(i), true);
			else if (m_Panels[i].GetPanelState() == ShopItemPanel.PanelState.active)
				m_Panels[i].SetState(ItemState(i), false);
		}
		m_LabelGold.text = ProgressionManager.Instance.GoldCoin.ToString();
	}

	public void OnClick_Back()
	{
		CloseWindow(false);
	}
}
