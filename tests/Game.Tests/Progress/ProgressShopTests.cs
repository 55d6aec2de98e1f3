/*
 * Tests the shop window and PowerupManager.Buy, with the panels indexed by the ShopItemType value.
 * Each tap flips a panel between its active and confirm sides, and a second tap either buys the
 * item or turns the panel back. The main scenario traces gold from 700: the bow at 500 leaves 200,
 * and the fire arrow then leaves 50, which is too little for the urumi. Buy refuses items that
 * need the bow until the bow is owned, refuses a second bow, and charges exactly the listed price.
 * Bought items and the remaining gold survive RestartGame.
 */
using DaltaZo;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Game.Tests.Progress.ProgressKit;
using Item = ShopManager.ShopItemType;
using State = ShopItemPanel.PanelState;

namespace Game.Tests.Progress
{
	public class ProgressShopTests : EngineTest
	{
		/// <summary>
		/// Builds the panel and window prefabs inside BuildingPrefab and registers the window
		/// prefab under ShopWindow. It then pushes the window onto the "Popups" layer and waits two
		/// frames, so the instance and its panels exist before GetWindow returns it.
		/// </summary>
		static ShopWindow OpenShop()
		{
			GameObject panel, shop;
			using (EngineHost.BuildingPrefab())
			{
				panel = new GameObject("ShopItemPanel");
				panel.AddComponent<ButtonMultiple>().m_OnClick = "OnClick";
				Wire(panel.AddComponent<ShopItemPanel>(), 5);
				shop = new GameObject("ShopWindow", typeof(RectTransform));
				Wire(shop.AddComponent<ShopWindow>()).m_ItemPanelPrefab = panel;
				shop.GetComponent<ShopWindow>().m_ShowConfirmDescription = true;
			}
			WindowsManager.Instance.m_WindowPrefabs.Add(new WindowsManager.WindowPrefab { m_ID = WindowID.ID.ShopWindow, m_Prefab = shop });
			WindowsManager.Instance.PushWindow(WindowID.ID.ShopWindow, 0, null, "Popups");
			Frames(2);
			return (ShopWindow)WindowsManager.Instance.GetWindow(WindowID.ID.ShopWindow);
		}

		// A tap on the panel's button, then the flip ends.
		static void Tap(ShopItemPanel panel)
		{
			ButtonMultiple button = panel.GetComponent<ButtonMultiple>();
			PointerEventData e = new PointerEventData();
			button.OnPointerDown(e);
			button.OnPointerUp(e);
			Seconds(0.4f);
		}

		[Fact]
		public void PanelsConfirmThenBuyOrRefuse()
		{
			ProgressionManager.Instance.GoldCoin = 700;
			ShopWindow shop = OpenShop();
			ShopItemPanel[] panels = shop.GetComponentsInChildren<ShopItemPanel>();
			ShopItemPanel bow = panels[(int)Item.Bow], fire = panels[(int)Item.FireArrow], urumi = panels[(int)Item.Urumi];
			Assert.Equal(new[] { "Bow", "500" }, new[] { bow.m_LabelTitle[0].text, bow.m_LabelCoins[0].text });
			Assert.Equal(new[] { "Fire Arrow", "700", "No item selected" }, new[] { fire.m_LabelTitle[0].text, shop.m_LabelGold.text, shop.m_LabelInfo.text });

			// Fire arrows without the bow: the confirm side says why, a second tap turns back, nothing bought.
			Tap(fire);
			Assert.Equal(State.confirm, fire.GetPanelState());
			Assert.Equal(new[] { "Buy the bow first!", "OK", "Consumable" }, new[] { fire.m_LabelDescription.text, fire.m_LabelConfirm.text, shop.m_LabelInfo.text });
			Tap(fire);
			Assert.Equal(State.active, fire.GetPanelState());
			Assert.Equal("No item selected", shop.m_LabelInfo.text);
			// The refused tap leaves the fire arrow stock at 0.
			Assert.Equal(0, PowerupManager.Instance.GetConsumableData(PowerupManager.Consumable.FireArrow).m_Qty);

			// The bow: confirm, then bought; the card flips through its edge.
			Tap(bow);
			Assert.Equal(new[] { "Buy", "Permanent" }, new[] { bow.m_LabelConfirm.text, shop.m_LabelInfo.text });
			// The button is pressed without Tap's wait so the flip can be seen halfway. After four
			// frames the panel is in FlipHide and has turned past 10 degrees.
			bow.GetComponent<ButtonMultiple>().OnPointerDown(new PointerEventData());
			bow.GetComponent<ButtonMultiple>().OnPointerUp(new PointerEventData());
			Frames(4);
			Assert.Equal(State.FlipHide, bow.GetPanelState());
			Assert.True(bow.transform.localEulerAngles.y > 10f);
			Seconds(0.4f);
			Assert.Equal(State.bought, bow.GetPanelState());
			Assert.True(bow.m_BoughtGO.activeSelf && !bow.m_PriceGO.activeSelf && bow.GetComponent<ButtonMultiple>().disabled);
			Assert.True(PowerupManager.Instance.IsBowActive);
			// 700 minus the bow's 500.
			Assert.Equal("200", shop.m_LabelGold.text);

			// Now the fire arrows sell.
			Tap(fire);
			Assert.Equal(new[] { "Buy", "Fire arrows pierce every enemy." }, new[] { fire.m_LabelConfirm.text, fire.m_LabelDescription.text });
			// The confirm button shows the valid sprite when the purchase can go through, and the
			// invalid sprite for the urumi below.
			Assert.Same(fire.mConfirm_ValidSprite, fire.m_ConfirmBtn.sprite);
			Tap(fire);
			Assert.Equal(State.active, fire.GetPanelState());
			Assert.Equal(1, PowerupManager.Instance.GetConsumableData(PowerupManager.Consumable.FireArrow).m_Qty);

			// The urumi costs more than the 50 left.
			Tap(urumi);
			Assert.Equal(new[] { "Not enough gold!", "OK" }, new[] { urumi.m_LabelDescription.text, urumi.m_LabelConfirm.text });
			Assert.Same(urumi.mConfirm_InvalidSprite, urumi.m_ConfirmBtn.sprite);
			Tap(urumi);
			Assert.Equal(State.active, urumi.GetPanelState());
			Assert.False(PowerupManager.Instance.IsUrumiActive);
			// Selecting another item turns a waiting confirmation back.
			Tap(urumi);
			// Tapping another panel while the urumi waits on its confirm side turns the urumi back
			// to active.
			Tap(panels[(int)Item.HealthPack]);
			Assert.Equal(State.active, urumi.GetPanelState());

			RestartGame();
			// 200 minus the fire arrow's 150 leaves 50, read back after the restart along with the
			// bow and the arrow stock.
			Assert.Equal(50, ProgressionManager.Instance.GoldCoin);
			Assert.True(PowerupManager.Instance.IsBowActive);
			Assert.Equal(1, PowerupManager.Instance.GetConsumableData(PowerupManager.Consumable.FireArrow).m_Qty);
		}

		[Fact]
		public void BuyNeedsThePriceTheWeaponAndNotOwningIt()
		{
			PowerupManager shop = PowerupManager.Instance;
			// Gold is one short of the bow. The fire arrow is refused here too, since it needs the
			// bow.
			ProgressionManager.Instance.GoldCoin = shop.m_BowPrice - 1;
			Assert.False(shop.Buy(Item.Bow));
			Assert.False(shop.Buy(Item.FireArrow));
			// Each item costs the price its panel shows.
			ProgressionManager.Instance.GoldCoin = shop.m_BowPrice + shop.m_UrumiPrice + shop.m_HealtPackPrice + shop.m_FireArrowPrice + shop.m_BoostSuperAttackPrice;
			Assert.False(shop.Buy(Item.BoostSuperAttack));
			Assert.True(shop.Buy(Item.Bow));
			// A second bow is refused because one is already owned.
			Assert.False(shop.Buy(Item.Bow));
			foreach (Item item in new[] { Item.Urumi, Item.HealthPack, Item.FireArrow, Item.BoostSuperAttack })
				Assert.True(shop.Buy(item));
			Assert.Equal(0, ProgressionManager.Instance.GoldCoin);
		}

		[Fact]
		public void BackClosesTheShop()
		{
			ShopWindow shop = OpenShop();
			shop.OnClick_Back();
			// GetWindow stops returning the shop at once. The object itself is destroyed only
			// after a frame, which Unity's overloaded == null comparison then reports.
			Assert.Null(WindowsManager.Instance.GetWindow(WindowID.ID.ShopWindow));
			Frames(1);
			Assert.True(shop == null);
		}
	}
}
