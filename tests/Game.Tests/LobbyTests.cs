/*
 * Drives the lobby screen and the event shop end to end. Each test seeds the host's server state,
 * enters the lobby through Enter, then acts by clicking buttons, sending handler messages or
 * pushing server packets, and checks the client model, the screen's labels and the server state.
 * The constructor resets the client and global-UI singletons by reflection, reloads the save and
 * receipt files and connects, so every test begins signed in. Dispose destroys the screen, runs
 * one more frame and clears the billing and package flags that tests switch on. Time moves here
 * only through RunUntil and FrameDriver.Step, so countdowns and idle timers advance through those
 * calls.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using GameServer;
using NetworkLibrary.Packet;
using UnityEngine;
using Xunit;
using static GameServer.CGamePacket;
using static TestHost;

/// <summary>
/// The lobby (CMainUI) and the event shop as the game reaches them: the lobby scene on the server stand-in, replies
/// through the packet pump, clicks as button messages, frames through the driver.
/// </summary>
public class LobbyTests : IDisposable
{
	/// <summary>
	/// Holds the server and the client connection; it is disposed last in Dispose, after the screen
	/// and the shared flags are cleared.
	/// </summary>
	readonly TestHost host = new TestHost();
	/// <summary>
	/// Stays null until Enter runs, which is why Dispose reads it with the null-conditional
	/// operator.
	/// </summary>
	CMainUI ui;

	/// <summary>
	/// Shortcuts to the singletons the constructor resets. Control casts the client's control for
	/// an id to the requested type, so a wrong type argument fails with InvalidCastException.
	/// </summary>
	static CClient Client { get { return CSingleton<CClient>.Instance; } }
	static CUserInfo Player { get { return Client.m_Player.m_Info; } }
	static CGlobalUI Global { get { return CSingleton<CGlobalUI>.Instance; } }
	static T Control<T>(CControl.EControlID id) where T : CControl { return (T)Client.Control(id); }
	/// <summary>
	/// The format the event-popup dictionary stores: six digits, two each for year, month and day.
	/// Comparing against it checks that an event was hidden for the current day.
	/// </summary>
	static string Today { get { return DateTime.Now.ToString("yyMMdd"); } }

	public LobbyTests()
	{
		// A fresh start: the client model and the screens' shared state as the app builds them.
		foreach (Type type in new[] { typeof(CSingleton<CClient>), typeof(CSingleton<CGlobalUI>) })
			type.GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The app's start is the last touch (its clock starts then; here it goes on from the tests before).
		typeof(CInput).GetField("m_fLastTouchTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(CSingleton<CInput>.Instance, Time.time);
		// What the patch and title scenes leave: the save and receipt files read, the player signed in and connected.
		Control<CFileControl>(CControl.EControlID.CI_FILE_CONTROL).LoadFile();
		// The path must be set before Load, because Load reads the receipts kept under it.
		ReceiptFile.InitFilePath(Application.persistentDataPath);
		ReceiptFile.Load();
		CSingleton<CNetClient>.Instance.m_strPlayerName = "tester";
		// A failed connection fails the test in its constructor, before any lobby request is sent.
		Assert.True(CSingleton<CNetClient>.Instance.ConnectGameServer());
		// Seen before: the help pages and today's web events.
		Global.isUseHelpPage = Global.isUseHelpPageSide = true;
		// Both web events are stamped with today, so the lobby skips their popups and Enter only
		// has the notice to close. Tests that want the popups clear the dictionary before calling
		// Enter.
		Global.m_dicEventPopup["event_1"] = Global.m_dicEventPopup["event_2"] = Today;
	}

	public void Dispose()
	{
		UnityEngine.Object.DestroyImmediate(ui?.gameObject);
		FrameDriver.Step(0.05f);   // the end of the scene's frame takes what it destroyed (the player model)
		// These flags are process-wide, so they are reset here to keep one test's paying or
		// package state out of the next.
		BillingManager.instance.SetPaying(false);
		AccountManager.Instance.RookiePackageImgDownloaded = AccountManager.Instance.MonthlyPackageImgDownloaded = false;
		host.Dispose();
	}

	// A button; with a handler, wired to it as the scene or prefab wires it.
	static void Button(GameObject parent, string name, string handler = null)
	{
		// Without a handler the button keeps whatever functionName it already has, which is how
		// Btt_gacha and Btt_event are left for the lobby to wire.
		UIButtonMessage button = Widget<UIButtonMessage>(parent, name);
		button.functionName = handler ?? button.functionName;
	}

	// The lobby scene as the host fills it: the screen over the widgets and scene buttons the jobs use; then frames
	// until the request chain has run to its end.
	void Enter()
	{
		// The root is filled with the labels, plain children and buttons the lobby code looks up,
		// so their lookups find objects instead of missing ones.
		ui = (CMainUI)Scene(typeof(CMainUI), CDefine.LOBBY_SCENE_NAME, root =>
		{
			foreach (string label in new[] { "txt_player_name", "Label_date", "Label_event_item", "cash_count", "honor_count", "time_count", "playResult", "playPVP_Rate", "txt_pvp_grade",
				"txt_character_info_defence", "playCri" })
				Widget<UILabel>(root, label);
			foreach (string plain in new[] { "on_time", "character_info", "shadow_small", "shadow_big" })
				TestHost.Child(root, plain);
			foreach (string button in new[] { "Btt_gacha", "Btt_event" })
				Button(root, button);
			Button(root, "Btt_rookie_package", "EH_btn_RookiePackage");
			Button(root, "Btt_monthly_package", "EH_btn_MonthlyPackage");
			Button(root, "Btt_shop_gold", "EH_btn_GoShopGold");
			Button(root, "Btt_shop_cash", "EH_btn_GoShopCash");
			Button(root, "Btt_mail", "EH_btn_SelectTab_Item");
			Button(root, "Btt_girl", "EH_btn_TouchGirl");
			// Set to the long-press trigger so that the slot answers an OnLongPress message, as
			// the item-detail test sends.
			Widget<UIButtonMessage>(root, "button_item0").trigger = UIButtonMessage.Trigger.OnLongPress;   // an item slot
		});
		// The store flag is the signal that the entry's request chain has finished; frames are
		// stepped until it is set.
		TestHost.RunUntil(() => Global.isStoreValid);
		// With both events already seen, the notice is the last popup. It is closed so that tests
		// start on the bare lobby; tests that clear the events handle the popups themselves.
		if (ui.GetLastPopupUIName().StartsWith("popup_notice(Clone)"))
			Click("Btt_notice_close");   // today's events all seen, the lobby opened the notice
	}

	void Click(string button) { TestHost.Click(ui, button); }

	/// <summary>
	/// The content label of the shared OK popup, identified by the 9999 suffix, where reward and
	/// purchase messages appear.
	/// </summary>
	string OkText { get { return ui.GetUILabelText("txt_popup_set_ok_contents9999"); } }

	// A paid cash purchase's receipt the server has not answered yet, kept as the shop keeps it.
	static void KeepPaidReceipt(string guid)
	{
		// Paying is switched on only around Purchase, so the callback yields a purchase token, and
		// it is switched off again so the test's own purchases stay unpaid unless they enable it.
		string receipt = null;
		BillingManager.instance.SetPaying(true);
		BillingManager.instance.Purchase(1, "payload", guid, r => receipt = r);
		BillingManager.instance.SetPaying(false);
		// The receipt is stored as the shop stores it: a JSON record carrying the guid and the
		// token, encoded as Base64 UTF-8 and keyed by the guid, so ReceiptFile.count rises by one.
		string json = "{\"index\":\"1\",\"nonce\":\"0\",\"guid\":\"" + guid + "\",\"orderId\":\"\",\"productId\":\"1\",\"purchaseTime\":\"\","
			+ "\"developerPayload\":\"payload\",\"purchaseToken\":\"" + receipt + "\",\"currencycode\":\"\",\"price\":\"\"}";
		ReceiptFile.Add(guid, Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
	}

	[Fact]
	public void EnteringTheLobbyRunsTheRequestChainIntoTheClient()
	{
		Enter();
		// The starting state the server hands out: 50 cash, 3000 gold and the player name set in
		// the constructor.
		Assert.Equal((50, 3000, "tester"), (Player.cash, Player.gold, ui.GetUILabelText("txt_player_name")));
		Assert.Equal(4, Control<CMailControl>(CControl.EControlID.CI_MAIL_CONTROL).m_lstMail.Count);
		Assert.Equal(1, Control<CQuestControl>(CControl.EControlID.CI_QUEST_CONTROL).QuestClearCount());
		Assert.True(Player.m_bSetClearMapInfo);
		Assert.Equal("50", ui.GetUILabelText("cash_count"));
		// The scene gave the gacha button no handler, so this name can only have been set by the
		// lobby during entry.
		Assert.Equal("EH_btn_GoShopGacha", ui.GetUI("Btt_gacha").GetComponent<UIButtonMessage>().functionName);
	}

	[Fact]
	public void WebEventsHideForTodayThenTheNoticeThenAttendance()
	{
		// Clearing the dictionary marks both web events as unseen, so the lobby shows them one at
		// a time before the notice.
		Global.m_dicEventPopup.Clear();
		Enter();
		CNoticeControl notice = Control<CNoticeControl>(CControl.EControlID.CI_NOTICE_CONTROL);
		Assert.Equal("http://images.example/event/1", notice.m_strWebViewURL);

		// With the hide-for-today box ticked, closing the first event stamps it with today's date.
		ui.SetUICheckbox("notice_Checkbox", true);
		Click("Btt_notice_list_close");
		Assert.Equal(Today, Global.m_dicEventPopup["event_1"]);
		Assert.Equal("http://images.example/event/2", notice.m_strWebViewURL);
		// The second event is closed without the box ticked, so no entry is recorded for it.
		Click("Btt_notice_list_close");
		Assert.False(Global.m_dicEventPopup.ContainsKey("event_2"));
		Assert.True(ui.IsExistPopUIName("popup_notice(Clone)"));

		Click("Btt_notice_close");
		// Attendance opens only after the notice has closed. Frames run until its popup appears.
		RunUntil(() => ui.IsExistPopUIName("popup_daily(Clone)"));
		Assert.Equal(1, Control<CDailyControl>(CControl.EControlID.CI_DAILY_CONTROL).m_nOpenEvent);
		Assert.Equal(("Gold", false), (ui.GetUILabelText("txt_daily_reward"), ui.GetActiveUI("daily_weekend")));   // no weekend's mark
		Click("Btt_daily_close");
		Assert.Equal(0, ui.PopupUICount());

		// Emptying the dictionary and reloading shows that the stamp was written to the save file
		// and not just kept in memory.
		Global.m_dicEventPopup.Clear();   // the next start reads the hidden event back from the save file
		Control<CFileControl>(CControl.EControlID.CI_FILE_CONTROL).LoadFile();
		Assert.Equal(Today, Global.m_dicEventPopup["event_1"]);
	}

	[Fact]
	public void MailboxTakesAllOfATabThenOneGoldMailAndWhatTheyGiveArrives()
	{
		Enter();
		CMailControl mails = Control<CMailControl>(CControl.EControlID.CI_MAIL_CONTROL);
		Click("Btt_mail");
		Assert.Equal("Red Rune Necklace", ui.GetUILabelText("txt_mail_item0"));
		Click("Btt_mail_item_all");   // the item tab's two; the life and gold mails stay on both sides
		// Taking the item tab's two mails leaves two of the four. The player's items go from two
		// to four, and the server's items and mails match.
		RunUntil(() => mails.m_lstMail.Count == 2);
		Assert.Equal((4, 4, 2), (Player.ItemListTemp.Count, host.server.m_State.items.Count, host.server.m_State.mails.Count));

		// The coin tab has no scene button, so its handler is called directly by message.
		ui.gameObject.SendMessage("EH_btn_SelectTab_Coin");
		Assert.Equal("Gold +500", ui.GetUILabelText("txt_mail_item0"));
		Click("Btt_mail_item0");
		RunUntil(() => mails.m_lstMail.Count == 1);
		// One 500-gold mail added to the 3000 start gives 3500 on both sides, and one mail is
		// left.
		Assert.Equal((3500, 3500, 1), (Player.gold, host.server.m_State.gold, host.server.m_State.mails.Count));
	}

	[Fact]
	public void EventRewardShowsTheArrowsThenThePackThenAsksForAReview()
	{
		// Waiting on the server: 3 arrows and a start-pack of 20 cash, sent after the lobby entry; the first visit's help
		// page opens over them.
		(host.server.m_State.startPackArrow, host.server.m_State.startPackType, host.server.m_State.startPackCount) = (3, (int)eContentType.cash, 20);
		Global.isUseHelpPage = false;
		Enter();
		RunUntil(() => ui.IsExistPopUIName("popup_main_top_help_panel(Clone)"));
		// The arrows are shown first, then each click on OK moves to the next message.
		Assert.Equal("You received 3 arrows. (3)", OkText);

		Click("Btt_popup_set_ok9999");
		Assert.Equal("You received Odin +20.", OkText);
		// The 20-cash pack added to the starting 50 gives 70 on the client and on the server.
		Assert.Equal((70, 70), (Player.cash, host.server.m_State.cash));
		Click("Btt_popup_set_ok9999");
		Assert.True(ui.IsExistPopUIName("popup_set_review(Clone)"));
	}

	[Fact]
	public void LobbyCharacterSaysItsLoginLineAndShowsItsStatsForTenSecondsWhenTouched()
	{
		host.server.m_State.items.Add(new CPlayerState.Item { uid = 3, index = 5101 });
		host.server.m_State.equip = 5101;   // costume armour: defence 10, critical rate option 3
		Enter();
		CEventControl events = Control<CEventControl>(CControl.EControlID.CI_EVENT_CONTROL);
		// After entry the character first says its weekly login line.
		RunUntil(() => events.m_nCurrentCommentIndex == events.CommentTypeToIndex(stCommentInfo.e_Type.loginWeek));

		Click("Btt_girl");
		Assert.Equal(events.CommentTypeToIndex(stCommentInfo.e_Type.touch), events.m_nCurrentCommentIndex);
		Assert.True(ui.GetActiveUI("character_info"));
		Assert.Equal(("3 wins 2 losses", "60%"), (ui.GetUILabelText("playResult"), ui.GetUILabelText("playPVP_Rate")));
		Assert.Equal(("Defense : 10", "Critical rate + 3%"), (ui.GetUILabelText("txt_character_info_defence"), ui.GetUILabelText("playCri")));
		// The 10.5-second step passes the ten-second display, and one more short frame follows
		// before the stats panel is checked as hidden.
		FrameDriver.Step(10.5f);
		FrameDriver.Step(0.05f);
		Assert.False(ui.GetActiveUI("character_info"));
	}

	[Fact]
	public void IdleCharacterSaysItsTenMinuteLineWhichEndsAndThirtySecondsOnItsRotationLine()
	{
		// Stepping time before entry puts more than ten minutes between the last touch set in the
		// constructor and the lobby, which picks the idle line.
		FrameDriver.Step(600f);   // ten minutes and more since the last touch
		Enter();
		CEventControl events = Control<CEventControl>(CControl.EControlID.CI_EVENT_CONTROL);
		RunUntil(() => events.m_nCurrentCommentIndex == events.CommentTypeToIndex(stCommentInfo.e_Type.min10));
		// Thirty seconds on, the idle line has ended and the character is on its rotation line.
		FrameDriver.Step(30f);
		Assert.Equal(events.CommentTypeToIndex(stCommentInfo.e_Type.rotation), events.m_nCurrentCommentIndex);
	}

	[Fact]
	public void HeaderShowsTheHonourAndTheLifeRefillCountsDownFromTheEntry()
	{
		Enter();
		Assert.Equal("10", ui.GetUILabelText("honor_count"));
		// The refill counter starts at the entry; "09:55" means a few seconds of it have run,
		// while life stays at 5.
		RunUntil(() => ui.GetUILabelText("time_count") == "09:55");
		Assert.Equal(5, Player.life);
	}

	[Fact]
	public void WithEveryEventHiddenTheNoticeOpensThenAttendanceAndTheEventPageOpensTheNotice()
	{
		Enter();   // closes the notice
		RunUntil(() => ui.IsExistPopUIName("popup_daily(Clone)"));
		Click("Btt_daily_close");
		ui.gameObject.SendMessage("EH_btn_OpenEventPage");
		Assert.True(ui.IsExistPopUIName("popup_notice(Clone)"));
	}

	[Fact]
	public void LobbyMakesThePlayerModelWhichGoesIdle()
	{
		Enter();
		// The model is found by name, which is built from the number the entry handed out.
		GameObject model = GameObject.Find("1310230000000001c0");   // the player's number and gender, not the nickname
		Assert.Equal((8, new Vector3(0f, -0.9f, 0.7f), new Vector3(0.9f, 0.9f, 0.9f)), (model.layer, model.transform.localPosition, model.transform.localScale));
		Assert.False(model.GetComponent<Collider>().enabled);
		Assert.Equal(1310230000000001, CSingleton<CNetClient>.Instance.UserIndex);   // the lobby entry's personal number
		RunUntil(() => model.GetComponent<Animator>().GetInteger("iAnimState") == (int)CAnimatorController.e_State.Idle);
	}

	[Fact]
	public void EggBelowLevelFiveOnlyExplainsAndFromFiveBecomesThePet()
	{
		host.server.m_State.items.Add(new CPlayerState.Item { uid = 3, index = 4001 });
		host.server.m_State.equip = 4001;   // the pet the player equipped
		Enter();

		// Below level five, touching the egg only opens an explanation popup.
		Click("egg_touch(Clone)");
		Assert.True(ui.IsExistPopUIName("popup_egg_ok(Clone)egg"));
		Click("Btt_popup_set_okegg");

		// The admin packet raises the level to five, and experience of 1500 marks that the reply
		// has arrived.
		host.client.SendC_GS_ADMIN_LEVEL(5);
		RunUntil(() => Player.m_nExp == 1500);
		Click("egg_touch(Clone)");
		// At level five the touch removes the egg and sets the pet flag; the server's flag follows
		// once the request is answered.
		Assert.Null(ui.GetUI("egg_touch(Clone)"));
		Assert.True(Player.m_bPetDragon);
		RunUntil(() => host.server.m_State.petDragon);

		Click("Btt_popup_set_ok9999");
		GameObject pet = GameObject.Find("main_pet1310230000000001");
		Assert.Equal(new Vector3(0.9f, -0.65f, 3f), pet.transform.localPosition);
		Assert.True(ui.GetActiveUI("shadow_big"));
	}

	[Fact]
	public void QuestPopupListsTheQuestsAndAClaimPaysItsReward()
	{
		Enter();   // the level 3 quest clear, the hunt 4 of 10
		ui.gameObject.SendMessage("EH_btn_GoQuestBasic");
		Assert.Equal(("Hunt 10 monsters on stage 1-1", "4/10", false, true), (ui.GetUILabelText("txt_quest_name3"), ui.GetUILabelText("txt_quest_count3"),
			ui.GetActiveUI("Btt_quest_reward3"), ui.GetActiveUI("Btt_quest_reward1")));

		Click("Btt_quest_reward1");
		Click("Btt_quest_reward1");   // tapped twice before the reply: the second claim is refused
		RunUntil(() => ui.IsExistPopUIName("popup_set_ok(Clone)"));
		Assert.Equal("You received Gold +500.", OkText);
		// The claimed 500 gold brings 3000 to 3500, the row reads Rewarded, its button hides and
		// the server marks the quest as rewarded.
		Assert.Equal((3500, "Rewarded", false), (Player.gold, ui.GetUILabelText("txt_quest_count1"), ui.GetActiveUI("Btt_quest_reward1")));
		Assert.Equal((int)CQuestControl.e_State.reward, host.server.m_State.quests[0].state);
	}

	[Fact]
	public void LotteryCountsDownAndTurnsFreeWhenItsTimeHasCome()
	{
		Enter();
		// The free draw is a little under an hour away, so the free mark is off.
		Assert.StartsWith("Next free draw\n00:59:", ui.GetUILabelText("Label_date"));
		Assert.False(ui.GetActiveUI("on_time"));

		// The server's free time is moved to now and the main entry is sent again, so the client
		// receives the new time and the label turns to Free.
		host.server.m_State.lotteryFree = DateTime.Now;
		host.client.SendC_GS_MAIN_ENTER(false);
		RunUntil(() => ui.GetUILabelText("Label_date") == "Free");
		Assert.True(ui.GetActiveUI("on_time"));
	}

	[Fact]
	public void HelpPagesOpenOnceTheTopThenTheSide()
	{
		Global.isUseHelpPage = Global.isUseHelpPageSide = false;
		Enter();
		RunUntil(() => ui.IsExistPopUIName("popup_main_top_help_panel(Clone)"));

		// Escape closes the top help page and the side page opens next; the second Escape closes
		// that one, and two frames pass before checking what is left.
		Input.PressKey(KeyCode.Escape);
		FrameDriver.Step(0.05f);
		Assert.False(ui.IsExistPopUIName("popup_main_top_help_panel(Clone)"));
		Assert.True(ui.IsExistPopUIName("popup_main_side_help_panel(Clone)"));
		Input.PressKey(KeyCode.Escape);
		FrameDriver.Step(0.05f);
		FrameDriver.Step(0.05f);
		Assert.Equal("popup_notice(Clone)", ui.GetLastPopupUIName());   // the notice opened below them is left
	}

	[Fact]
	public void EscapeAsksToQuitAndOkQuits()
	{
		Enter();
		Input.PressKey(KeyCode.Escape);
		FrameDriver.Step(0.05f);
		Assert.Equal("Do you want to quit the game?", ui.GetUILabelText("txt_popup_set_ok_no_contents0"));
		Click("Btt_popup_set_ok_no_ok0");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void GoldShopBuysGoldWithCash()
	{
		Enter();
		Click("Btt_shop_gold");
		// The first gold row sells 1,000 gold for 10 cash: cash goes from 50 to 40, gold from 3000
		// to 4000, and the shop closes after the reply.
		Assert.Equal("1,000 Gold", ui.GetUILabelText("txt_shop_item_name0"));
		Click("Btt_shop_item_buy0");
		RunUntil(() => Player.gold == 4000);
		Assert.Equal((40, 40), (Player.cash, host.server.m_State.cash));
		Assert.Equal("You bought 1,000 Gold.", OkText);
		Assert.False(ui.IsExistPopUIName("popup_shop(Clone)"));
	}

	[Fact]
	public void PaidPurchaseKeepsItsReceiptUntilTheServerGrantsTheCash()
	{
		Enter();
		// With paying on, the store call succeeds and yields a receipt. The receipt is kept before
		// the server answers and removed once the 100 cash arrives, bringing 50 to 150.
		BillingManager.instance.SetPaying(true);
		Click("Btt_shop_cash");
		Click("Btt_shop_item_buy0");
		RunUntil(() => ReceiptFile.count == 1);
		RunUntil(() => Player.cash == 150);
		Assert.Equal((0, 150), (ReceiptFile.count, host.server.m_State.cash));
		Assert.Equal("You bought 100 Odin.", OkText);
	}

	[Fact]
	public void KeptReceiptIsOfferedOnTheLobbysFirstFrameAndSentAgain()
	{
		// The receipt is kept before the lobby exists, so the lobby finds it on its first frame
		// and asks whether to send it again.
		KeepPaidReceipt("guid-kept");
		Enter();
		RunUntil(() => ui.IsExistPopUIName("popup_set_ok_no(Clone)"));
		Assert.Equal("An unfinished purchase was found. Send it again?", ui.GetUILabelText("txt_popup_set_ok_no_contents9999"));

		Click("Btt_popup_set_ok_no_ok9999");
		// Resending grants the 100 cash and removes the kept receipt.
		RunUntil(() => Player.cash == 150);
		Assert.Equal(0, ReceiptFile.count);
	}

	[Fact]
	public void PackagesShowThenTheMonthlyOneIsBoughtAndItsDayClaimed()
	{
		// Both package images are marked as downloaded, so the lobby shows both package buttons.
		AccountManager.Instance.RookiePackageImgDownloaded = AccountManager.Instance.MonthlyPackageImgDownloaded = true;
		BillingManager.instance.SetPaying(true);
		Enter();
		Assert.True(ui.GetActiveUI("Btt_rookie_package") && ui.GetActiveUI("Btt_monthly_package"));
		Click("Btt_rookie_package");
		FrameDriver.Step(0.05f);
		// The purchase button carries a different data value for each package: 65538 for the
		// rookie one here, 65537 for the monthly one below.
		Assert.Equal((65538, "$9.99"), ((int)ui.GetUIData("Btt_purchase"), ui.GetUILabelText("popup_monthly_package_price")));
		Input.PressKey(KeyCode.Escape);
		FrameDriver.Step(0.05f);

		Click("Btt_monthly_package");
		FrameDriver.Step(0.05f);
		Assert.Equal(65537, ui.GetUIData("Btt_purchase"));
		Click("Btt_purchase");
		RunUntil(() => Player.player_monthly_package);
		// The monthly package adds 300 cash and 10000 gold to the starting 50 and 3000.
		Assert.Equal((350, 13000), (Player.cash, Player.gold));
		Click("Btt_popup_set_ok9999");

		Click("Btt_monthly_package");
		RunUntil(() => ui.GetActiveUI("Btt_receive1"));
		Assert.Equal("Today : Day 1", ui.GetUILabelText("popup_monthly_package_text"));
		// Holding the server's lock delays its reply, so the frame runs while the claim is still
		// unanswered.
		lock (host.server)   // the claim's reply held back
		{
			Click("Btt_receive1");
			FrameDriver.Step(0.05f);
			Assert.False(ui.GetActiveUI("Btt_receive1"));   // stays off until the claim is answered
		}
		RunUntil(() => ui.GetUILabelText("package_item_remain_time2").StartsWith("23:59:"));   // the next day's claim counts down
		// The day's claim adds 1000 gold and 10 cash to the server's 13000 and 350, and the next
		// day's button stays off while it counts down.
		Assert.Equal((14000, 360), (host.server.m_State.gold, host.server.m_State.cash));
		Assert.False(ui.GetActiveUI("Btt_receive2"));
	}

	[Fact]
	public void EventShopListsItsItemsCountsDownAndSellsOne()
	{
		Enter();
		// The event has about a day left, shown both on the lobby button and in the shop popup.
		Assert.StartsWith("Event shop\n23:59:", ui.GetUILabelText("Label_event_item"));
		Click("Btt_event");
		RunUntil(() => ui.IsExistPopUIName("popup_event_item_Panel(Clone)_event"));
		FrameDriver.Step(0.05f);
		Assert.StartsWith("Time left : 23:59:", ui.GetUILabelText("popup_time_event"));

		RunUntil(() => ui.GetActiveUI("txt_item_stat_event2"));   // the bow's option and stat take turns each second
		Assert.False(ui.GetActiveUI("txt_item_option_event2"));
		RunUntil(() => ui.GetActiveUI("txt_item_option_event2"));

		Click("Btt_inven_event1");
		Assert.Equal("50", ui.GetUILabelText("popup_txt_cost_num"));
		Click("Btt_shop_buy_item");
		// The event item costs 50, the player's whole cash, and it becomes the third item in the
		// list.
		RunUntil(() => Player.ItemListTemp.Count == 3);
		Assert.Equal((0, 4002), (Player.cash, Player.ItemListTemp[2].m_sItemInfo.m_iItemIndex));
		Assert.Equal("You bought Great Ent.", OkText);
	}

	[Fact]
	public void CashPurchaseUnderACashEventSendsTheEventGift()
	{
		// Paying is on, so the cash purchase completes, and the running cash event adds its own
		// messages after the purchase popup.
		BillingManager.instance.SetPaying(true);
		Enter();
		Click("Btt_shop_cash");
		Click("Btt_shop_item_buy0");
		RunUntil(() => Player.cash == 150);

		Click("Btt_popup_set_ok9999");
		Assert.Contains("event_cash_buy", OkText);
		Click("Btt_popup_set_ok9999");
		// The event list empties once the gift has been sent; the gift arrives as the newest mail
		// on the server.
		RunUntil(() => Control<CEventControl>(CControl.EControlID.CI_EVENT_CONTROL).m_lstEvent.Count == 0);
		Assert.StartsWith("[event_cash_buy]", OkText);
		Assert.Equal(6101, host.server.m_State.mails[^1].index);   // the event's gift, in the mailbox
	}

	[Fact]
	public void ReviewPromptOkOpensTheStoreAndTheRewardArrives()
	{
		Enter();
		// A review prompt is pushed as if the server sent it unasked.
		host.server.Push(new GS_C_OPTION_REVIEW());
		RunUntil(() => ui.IsExistPopUIName("popup_set_review(Clone)"));
		Click("Btt_popup_set_review_no");
		// Declining still sends a request; the test waits for its answer and one more frame, then
		// checks that no reward popup appeared.
		RunUntil(() => host.client.ExistLastPacket());
		FrameDriver.Step(0.05f);
		Assert.False(ui.IsExistPopUIName("popup_set_ok"));   // declined: no reward shown

		host.server.Push(new GS_C_OPTION_REVIEW());
		RunUntil(() => ui.IsExistPopUIName("popup_set_review(Clone)"));
		Click("Btt_popup_set_review_ok");
		Assert.Contains("http://store.example/google-kakao", Application.openedURLs);
		// Accepting opens the store page and brings a 10-cash reward: 50 becomes 60.
		RunUntil(() => Player.cash == 60);
		Assert.Equal("You received Odin +10.", OkText);
	}

	[Fact]
	public void TutorialAndAdRewardsFromTheServerFillTheClient()
	{
		Enter();
		// The tutorial reward carries absolute values that replace the player's gold, cash, life
		// and honour, and adds one item with uid 50.
		host.server.Push(new GS_C_TUTORIAL_REWARD { player_gold = new PKS_VALUE<int>(3100), player_cash = new PKS_VALUE<int>(55), player_life = new PKS_VALUE<int>(6),
			player_honor = new PKS_VALUE<int>(11), item_list = new PKS_ARRAY<PackItem>(new[] { new PackItem { m_nUniqueID = new PKS_VALUE<long>(50), m_nIndex = new PKS_VALUE<int>(1002) } }) });
		RunUntil(() => Player.gold == 3100);
		Assert.Equal((55, 6, 11, 3), (Player.cash, Player.life, Player.honor, Player.ItemListTemp.Count));
		// The new item is marked by its uid; reloading after clearing shows that the mark was
		// saved.
		Assert.Contains("50", Global.m_dicNewItem.Values);
		Global.m_dicNewItem.Clear();   // the next start reads the mark back from the save file
		Control<CFileControl>(CControl.EControlID.CI_FILE_CONTROL).LoadFile();
		Assert.Contains("50", Global.m_dicNewItem.Values);

		// The ad reward adds 5 cash to the 55 the tutorial set, giving 60.
		host.server.Push(new GS_C_EVENT_ADC_REWARD { add_seller_cash_reward = new PKS_VALUE<int>(5) });
		RunUntil(() => Player.cash == 60);
		Assert.Equal("You received Odin +5.", OkText);
	}

	// Rules and error paths the jobs rest on.

	[Fact]
	public void TooLittleCashOffersTheCashShopForAnEventItemAndAGoldRow()
	{
		// Five cash is below both the event item's price and the gold row's price of 10, so both
		// buys are refused.
		host.server.m_State.cash = 5;
		Enter();
		Click("Btt_event");
		RunUntil(() => ui.IsExistPopUIName("popup_event_item_Panel(Clone)_event"));
		Click("Btt_inven_event0");
		Assert.Equal("Not enough Odin. Go to the shop?", ui.GetUILabelText("txt_popup_set_ok_no_contents9999"));
		Click("Btt_popup_set_ok_no_ok9999");
		Assert.True(ui.IsExistPopUIName("popup_shop(Clone)"));
		Click("Btt_shop_close");
		Click("Btt_popup_set_ok_no_no9999");   // the prompt left below the shop

		Click("Btt_shop_gold");
		Assert.Equal("10", ui.GetUILabelText("txt_shop_item_price0"));   // the row's Odin price
		Click("Btt_shop_item_buy0");
		// Buying the gold row opens the not-enough prompt instead of sending a buy request.
		Assert.Equal("popup_set_ok_no(Clone)9999", ui.GetLastPopupUIName());
		for (int i = 0; i < 5; i++)
			FrameDriver.Step(0.05f);
		// Five frames later the shop is still open and gold is unchanged on both sides.
		Assert.True(ui.IsExistPopUIName("popup_shop(Clone)"));   // no buy sent, so no reply closed it
		Assert.Equal((5, 3000, 3000), (Player.cash, Player.gold, host.server.m_State.gold));
	}

	[Fact]
	public void UnpaidPurchaseKeepsNoReceiptAndGrantsNothing()
	{
		Enter();
		Click("Btt_shop_cash");
		Click("Btt_shop_item_buy0");
		// Without paying, the store fails and an empty popup appears. No receipt is kept and cash
		// stays at 50.
		RunUntil(() => ui.IsExistPopUIName("popup_set_empty(Clone)"));
		for (int i = 0; i < 5; i++)
			FrameDriver.Step(0.05f);
		Assert.Equal((0, 50, 50), (ReceiptFile.count, Player.cash, host.server.m_State.cash));
	}

	[Fact]
	public void ExpiredEventHidesTheEventShopButton()
	{
		// No seconds left on the event, so the lobby hides the event shop button.
		host.server.m_State.eventSeconds = 0;
		Enter();
		FrameDriver.Step(0.05f);
		Assert.False(ui.GetActiveUI("Btt_event"));
	}

	[Fact]
	public void LobbyShowsThePvPClassTheServerKeeps()
	{
		Enter();
		Assert.Equal((1, "Silver 1"), (Player.m_nLastRankIndex, ui.GetUILabelText("txt_pvp_grade")));
	}

	[Fact]
	public void AnotherPlayersItemDropShowsInTheFeedAfterItsDelay()
	{
		Enter();
		// Another player's drop arrives as a pushed packet, and frames run until the feed holds a
		// message of the item type.
		host.server.Push(new GS_C_GET_ITEM_MESSAGE { name = new PKS_STRING("Mira"), itemIndex = new PKS_VALUE<int>(1002) });
		var feed = Control<CSystemMessageControl>(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL).m_lstMessage;
		RunUntil(() => feed.Exists(m => m.m_eType == E_SYS_MESSAGE.getItem));
		Assert.StartsWith("#yMira#w님이 Long Bow(", feed.Find(m => m.m_eType == E_SYS_MESSAGE.getItem).m_strMessage);
	}

	[Fact]
	public void LongPressOnAnItemShowsItsNameDescriptionAndOption()
	{
		// The detail prefab is given its labels before entry, so the popup built from it has
		// places for the name, description and option.
		foreach (string label in new[] { "popup_item_name", "popup_item_etc", "popup_item_option" })
			Widget<UILabel>(Prefab("popup_item_detail02_Panel"), label);
		host.server.m_State.items.Add(new CPlayerState.Item { uid = 3, index = 1002 });
		Enter();
		// The item with uid 3 is put in slot 0, the slot whose long-press trigger was set in
		// Enter.
		ui.SetItemSet("0", Player.GetItem(3), false);
		ui.GetUI("button_item0").gameObject.SendMessage("OnLongPress");
		Assert.Equal(("Long Bow", "A tall bow that shoots far.", "Aim speed"), (ui.GetUILabelText("popup_item_nameSetItemInfomation"),
			ui.GetUILabelText("popup_item_etcSetItemInfomation"), ui.GetUILabelText("popup_item_optionSetItemInfomation")));
	}

	[Fact]
	public void TutorialNextSteps()
	{
		Enter();
		ui.gameObject.SendMessage("EH_btn_Tutorial_Next");
		Assert.Equal(1, Control<CTutorialControl>(CControl.EControlID.CI_TUTORIAL_CONTROL).m_nStep);
	}

	[Fact]
	public void RookiePackageIsNotSoldAgainToItsOwner()
	{
		AccountManager.Instance.RookiePackageImgDownloaded = AccountManager.Instance.MonthlyPackageImgDownloaded = true;
		BillingManager.instance.SetPaying(true);
		Enter();
		// The flag is set after entry, so the button still shows but the server refuses the
		// purchase.
		host.server.m_State.rookiePackage = true;   // bought meanwhile on another device
		Click("Btt_rookie_package");
		FrameDriver.Step(0.05f);
		Click("Btt_purchase");
		RunUntil(() => host.client.ExistLastPacket());
		for (int i = 0; i < 3; i++)
			FrameDriver.Step(0.05f);
		// The refused purchase leaves no receipt and the server's cash at 50.
		Assert.Equal((0, 50), (ReceiptFile.count, host.server.m_State.cash));
	}
}
