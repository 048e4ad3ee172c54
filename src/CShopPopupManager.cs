using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The life, gold and cash shops: which is open on which screen, buying a product of it, and
/// sending the store's receipt of a cash purchase to the game server.
/// </summary>
public class CShopPopupManager
{
	public enum E_SHOP
	{
		NONE,
		LIFE,
		GOLD,
		CASH,
	}

	public static CShopPopupManager Instance { get { return CSingleton<CShopPopupManager>.Instance; } }
	public static CShopPopupManager instance { get { return Instance; } }

	public E_SHOP m_eOpenShop = E_SHOP.NONE;

	public void BuildLifeShopPopup(CUI ui) { BuildShopPopup(ui, E_SHOP.LIFE, "life"); }
	public void BuildGoldShopPopup(CUI ui) { BuildShopPopup(ui, E_SHOP.GOLD, "gold"); }
	public void BuildCashShopPopup(CUI ui) { BuildShopPopup(ui, E_SHOP.CASH, "cash"); }

	// The shop's popup on the screen: a row a product, whose buy button carries its price and calls EH_btn_BuyOK.
	void BuildShopPopup(CUI ui, E_SHOP eShop, string strKind)
	{
		m_eOpenShop = eShop;
		ui.RemovePopupUI("popup_shop(Clone)");
		GameObject popup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_shop"));
		ui.AddDynamicUI(popup.transform, "Anchor");
		ui.AddPopupUI("popup_shop(Clone)");
		ui.EditButtonLinkScript("Btt_shop_close", ui);
		ui.EditButtonLinkFunction("Btt_shop_close", "RemovePopupUI");

		List<stShopPrice> prices = ((CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL)).GetShopList(strKind);
		for( int i = 0; i < prices.Count; ++i )
		{
			GameObject row = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/shop_item"));
			ui.AddDynamicUI(row.transform, "shop_grid", i.ToString());
			ui.EditUILabelText("txt_shop_item_name" + i, null, prices[i].name);
			ui.EditUILabelText("txt_shop_item_price" + i, prices[i].price_res);
			ui.SetUIData("Btt_shop_item_buy" + i, prices[i]);
			ui.EditButtonLinkScript("Btt_shop_item_buy" + i, ui);
			ui.EditButtonLinkFunction("Btt_shop_item_buy" + i, "EH_btn_BuyOK");
		}
	}

	static GameServer.CGameClient GameClient()
	{
		return CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
	}

	// Buys the product whose buy button was pressed (its data, a stShopPrice of the open shop); cash goes
	// through the store first. As the event shop, a gold or life row above the player's cash opens the need-cash popup
	// and sends nothing.
	public void SendPacketByType(CUI ui, object data)
	{
		stShopPrice price = (stShopPrice)ui.GetUIData(((GameObject)data).name);
		int nIndex = price.index;
		if( m_eOpenShop != E_SHOP.CASH && price.price_gem > CSingleton<CClient>.Instance.user.player.cash )
		{
			ui.OpenNeedCashPopup();
			return;
		}
		switch( m_eOpenShop )
		{
			case E_SHOP.LIFE: GameClient().SendC_GS_SHOP_LIFE(nIndex); break;
			case E_SHOP.GOLD: GameClient().SendC_GS_SHOP_GOLD(nIndex); break;
			case E_SHOP.CASH: GameClient().SendC_GS_SHOP_PURCHASE(nIndex); break;
		}
	}

	/// <summary>
	/// The store's answer to a purchase: a receipt "product|payload|guid|signature", which the
	/// game server checks before it gives the cash. No receipt (nothing paid) sends nothing. The
	/// receipt is kept under its guid (as CUI sends a kept one again) until the server answers.
	/// </summary>
	public void PurchaseCallback(string receipt)
	{
		if( string.IsNullOrEmpty(receipt) )
			return;
		string[] parts = receipt.Split('|');
		if( parts.Length != 4 )
			return;
		Dictionary<string, string> data = new Dictionary<string, string> { { "index", parts[0] }, { "nonce", "0" }, { "guid", parts[2] },
			{ "orderId", string.Empty }, { "productId", parts[0] }, { "purchaseTime", string.Empty }, { "developerPayload", parts[1] },
			{ "purchaseToken", receipt }, { "currencycode", string.Empty }, { "price", string.Empty } };
		ReceiptFile.Add(parts[2], System.Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(data)));
		GameClient().SendC_GS_SHOP_CASH(int.Parse(parts[0]), parts[2], 0, string.Empty, string.Empty, parts[0], string.Empty, parts[1], receipt, string.Empty, string.Empty);
	}
}
