using System;
using System.Reflection;
using System.Text;
using GameServer;
using NetworkLibrary.Packet;
using UnityEngine;
using Xunit;
using static GameServer.CGamePacket;

/// <summary>
/// The lobby (CMainUI) and the event shop as the game reaches them: the lobby scene on the server stand-in, replies
/// through the packet pump, clicks as button messages, frames through the driver.
/// </summary>
public class LobbyTests : IDisposable
{
	readonly TestHost host = new TestHost();
	CMainUI ui;

	static CClient Client { get { return CSingleton<CClient>.Instance; } }
	static CUserInfo Player { get { return Client.m_Player.m_Info; } }
	static CGlobalUI Global { get { return CSingleton<CGlobalUI>.Instance; } }
	static T Control<T>(CControl.EControlID id) where T : CControl { return (T)Client.Control(id); }
	static string Today { get { return DateTime.Now.ToString("yyMMdd"); } }

	public LobbyTests()
	{
		// A fresh start: the client model and the screens' shared state as the app builds them.
		foreach (Type type in new[] { typeof(CSingleton<CClient>), typeof(CSingleton<CGlobalUI>) })
			type.GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// What the patch and title scenes leave: the save and receipt files read, the player signed in and connected.
		Control<CFileControl>(CControl.EControlID.CI_FILE_CONTROL).LoadFile();
		ReceiptFile.InitFilePath(Application.persistentDataPath);
		ReceiptFile.Load();
		Client.m_Player.name = CSingleton<CNetClient>.Instance.m_strPlayerName = "tester";
		Assert.True(CSingleton<CNetClient>.Instance.ConnectGameServer());
		// Seen before: the help pages and today's web events.
		Global.isUseHelpPage = Global.isUseHelpPageSide = true;
		Global.m_dicEventPopup["event_1"] = Global.m_dicEventPopup["event_2"] = Today;

		// The prefabs' parts the jobs use (their art is not here).
		GameObject model = (GameObject)ResourceSwitcher.Load("Prefabs/Player/cr_woman", typeof(GameObject));
		Widget<CAnimatorUser>(model, null);
		Widget<CharacterController>(model, null);
		Widget<CAnimatorPet>((GameObject)ResourceSwitcher.Load("Prefabs/Pet/pet_01", typeof(GameObject)), null);
		Widget<UIButtonMessage>(Prefab("egg_touch"), null);
		Button(Prefab("popup_egg_ok"), "Btt_popup_set_ok");
		Widget<UICheckbox>(Prefab("popup_notice_list"), "notice_Checkbox").isChecked = false;
		Button(Prefab("popup_notice_list"), "Btt_notice_list_close");
		Button(Prefab("popup_notice"), "Btt_notice_close");
		Button(Prefab("popup_daily"), "Btt_daily_close");
		Button(Prefab("popup_mail"), "Btt_mail_item_all");
		Button(Prefab("popup_mail"), "Btt_tab_coin", "EH_btn_SelectTab_Coin");
		TestHost.Child(Prefab("popup_mail"), "mail_grid");
		Button(Prefab("mail_item"), "Btt_mail_item");
		TestHost.Child(Prefab("popup_shop"), "shop_grid");
		Button(Prefab("shop_item"), "Btt_shop_item_buy");
		Label(Prefab("shop_item"), "txt_shop_item_name");
		Widget<UIGrid>(Prefab("popup_event_item_Panel"), "select_shop_grid");
		Label(Prefab("popup_event_item_Panel"), "popup_time");
		foreach (string sprite in new[] { "image_grade", "image_item", "Background" })
			Widget<UISprite>(Prefab("inven_armor"), sprite);
		Button(Prefab("inven_armor"), "Btt_inven");
		Widget<UISprite>(Prefab("popup_buy_equip_item_Panel"), "popup_item");
		Widget<UISprite>(Prefab("popup_buy_equip_item_Panel"), "popup_item_rune");
		Label(Prefab("popup_buy_equip_item_Panel"), "popup_txt_cost_num");
		Button(Prefab("popup_buy_equip_item_Panel"), "Btt_shop_buy_item");
		Button(Prefab("popup_monthly_package"), "Btt_purchase", "EH_btn_purchase_package");
		Label(Prefab("popup_monthly_package"), "popup_monthly_package_price");
		Widget<UIGrid>(Prefab("popup_monthly_package"), "monthly_package_list_grid");
		Button(Prefab("monthly_package_item"), "Btt_receive");
		Label(Prefab("monthly_package_item"), "package_item_remain_time");
		foreach (string button in new[] { "Btt_popup_set_review_ok", "Btt_popup_set_review_no", "Btt_popup_set_review_later" })
			Button(Prefab("popup_set_review"), button);
		Widget<UIPopupList>(Prefab("popup_option"), "Language");
		Button(Prefab("popup_option"), "Btt_facebook");
		Button(Prefab("popup_option"), "Btt_coupon_ok");
		Label(Prefab("popup_option"), "UILabel_Coupon");
	}

	public void Dispose()
	{
		UnityEngine.Object.DestroyImmediate(ui?.gameObject);
		BillingManager.instance.SetPaying(false);
		AccountManager.Instance.RookiePackageImgDownloaded = AccountManager.Instance.MonthlyPackageImgDownloaded = false;
		host.Dispose();
	}

	static GameObject Prefab(string name) { return (GameObject)ResourceSwitcher.Load("Prefabs/UI/" + name); }

	// The component on the named child (the object itself for no name), added once.
	static T Widget<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = name == null ? parent : TestHost.Child(parent, name);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static UILabel Label(GameObject parent, string name)
	{
		UILabel label = Widget<UILabel>(parent, name);
		label.font = TestHost.Font;
		return label;
	}

	// A button; with a handler, wired to it as the scene or prefab wires it.
	static void Button(GameObject parent, string name, string handler = null)
	{
		UIButtonMessage button = Widget<UIButtonMessage>(parent, name);
		button.functionName = handler ?? button.functionName;
	}

	// The lobby scene as the host fills it: the screen over the widgets and scene buttons the jobs use; then frames
	// until the request chain has run to its end.
	void Enter()
	{
		var root = new GameObject("lobby");
		root.SetActive(false);
		TestHost.Child(root, "Anchor");
		foreach (string label in new[] { "txt_player_name", "Label_date", "Label_event_item", "cash_count", "gold_count", "playResult", "playPVP_Rate" })
			Label(root, label);
		foreach (string plain in new[] { "on_time", "character_info", "shadow_small", "shadow_big" })
			TestHost.Child(root, plain);
		foreach (string button in new[] { "Btt_inventory", "Btt_gacha", "Btt_event" })
			Button(root, button);
		Button(root, "Btt_rookie_package", "EH_btn_RookiePackage");
		Button(root, "Btt_monthly_package", "EH_btn_MonthlyPackage");
		Button(root, "Btt_shop_gold", "EH_btn_GoShopGold");
		Button(root, "Btt_shop_cash", "EH_btn_GoShopCash");
		Button(root, "Btt_mail", "EH_btn_SelectTab_Item");
		Button(root, "Btt_girl", "EH_btn_TouchGirl");
		Button(root, "Btt_option", "EH_btn_GoOption");
		ui = root.AddComponent<CMainUI>();
		ui.m_goUIRoot = root;
		ui.sceneName = CDefine.LOBBY_SCENE_NAME;
		root.SetActive(true);
		TestHost.RunUntil(() => Global.isStoreValid);
	}

	void Click(string button) { TestHost.Click(ui, button); }

	static void RunUntil(Func<bool> done) { TestHost.RunUntil(done); }

	string OkText { get { return ui.GetUILabelText("txt_popup_set_ok_contents9999"); } }

	// A paid cash purchase's receipt the server has not answered yet, kept as the shop keeps it.
	static void KeepPaidReceipt(string guid)
	{
		string receipt = null;
		BillingManager.instance.SetPaying(true);
		BillingManager.instance.Purchase(1, "payload", guid, r => receipt = r);
		BillingManager.instance.SetPaying(false);
		string json = "{\"index\":\"1\",\"nonce\":\"0\",\"guid\":\"" + guid + "\",\"orderId\":\"\",\"productId\":\"1\",\"purchaseTime\":\"\","
			+ "\"developerPayload\":\"payload\",\"purchaseToken\":\"" + receipt + "\",\"currencycode\":\"\",\"price\":\"\"}";
		ReceiptFile.Add(guid, Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
	}

	[Fact]
	public void EnteringTheLobbyRunsTheRequestChainIntoTheClient()
	{
		Enter();
		Assert.Equal((50, 3000, "tester"), (Player.cash, Player.gold, ui.GetUILabelText("txt_player_name")));
		Assert.Equal(2, Control<CMailControl>(CControl.EControlID.CI_MAIL_CONTROL).m_lstMail.Count);
		Assert.Equal(1, Control<CQuestControl>(CControl.EControlID.CI_QUEST_CONTROL).QuestClearCount());
		Assert.True(Player.m_bSetClearMapInfo);
		Assert.Equal("50", ui.GetUILabelText("cash_count"));
		Assert.Equal("EH_btn_GoShopGacha", ui.GetUI("Btt_gacha").GetComponent<UIButtonMessage>().functionName);
	}
}
