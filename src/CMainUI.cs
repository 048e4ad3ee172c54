/*
 * Runs the main lobby screen. Start sends a main-enter request, and each reply handler reached
 * through NetworkMessageParser stores its data in the shared client singletons and sends the next
 * request: main enter, daily check, mail list, quest list, clear map list, then paid package info.
 * Each frame, Update refreshes the lottery and event shop countdowns and routes the Escape key
 * through any open popups. Once bLoadEnd is set, Update also lets the player spin the lobby
 * character by dragging and plays lobby motions and idle comments. Handlers hand state to later
 * calls through fields: daily-check bytes feed the notice close, and event-reward values feed the
 * reward popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameServer;
using NetworkLibrary.Packet;

public class CMainUI : CUI
{
	/// <summary>
	/// True while the current touch began on an object whose name contains "Btt_comment". It is
	/// recomputed only when the touch start position changes, so it holds for the whole drag.
	/// </summary>
	private bool bTouch;
	/// <summary>
	/// Set once in ProcessGS_C_MAIN_ENTER, when every load check has passed and the lobby character
	/// has been built. Until then Update skips everything that touches m_lstSlotUnit.
	/// </summary>
	private bool bLoadEnd;
	/// <summary>
	/// Becomes true the first time SetLayer succeeds on the character, so the layer, arrow and
	/// Select animation setup in Update runs only once.
	/// </summary>
	private bool bDrag;
	private CPetInfo m_cPet;
	/// <summary>
	/// Per-frame rotation amounts worked out from mouse axis movement while bTouch is set.
	/// </summary>
	private float fRotX;
	private float fRotY;
	/// <summary>
	/// Set when clear map info is available, either from the server reply or from an earlier lobby
	/// visit. Update then runs the first-time help page flow.
	/// </summary>
	private bool isClearMap;
	/// <summary>
	/// Starts true, so CheckReceiptFile runs exactly once: on the first loaded frame with no popup
	/// open.
	/// </summary>
	private bool bCamMove = true;
	private GameObject goEgg;
	/// <summary>
	/// Daily check results are kept here until the notice popup closes. EH_btn_Notice_close then
	/// uses them to pick the daily or weekly attendance popup.
	/// </summary>
	private byte bEventID;
	private byte bEventRewardType;
	private byte bEventType;
	private bool bIsWeekendATT;
	/// <summary>
	/// Whether the character info panel is shown. fDisplayStateTime is the Time.time at which
	/// Update hides it.
	/// </summary>
	private bool bDisplayState;
	private bool bOptionReview;
	private float fDisplayStateTime;
	/// <summary>
	/// Event reward values are kept so ReceiveArrowFinished can show the reward after the arrow
	/// popup is confirmed.
	/// </summary>
	private byte bEventStartPack;
	private int nEventStartPackArrow;
	private bool isEventStartPackIsArrow;
	/// <summary>
	/// Last touch start position seen. A new value means a new touch, which is the only time the
	/// raycast in Update runs.
	/// </summary>
	private Vector2 m_vTouchBeganPos = Vector2.zero;
	/// <summary>
	/// Fetched from the client singleton when the component is created. Start calls init on it, and
	/// EH_btn_Notice_close shuts its web view.
	/// </summary>
	private CNoticeControl m_Notice = CSingleton<CClient>.It.Control(CControl.EControlID.CI_NOTICE_CONTROL) as CNoticeControl;

	/// <summary>
	/// Holds the lobby character at index 0. ProcessGS_C_MAIN_ENTER adds it only inside the
	/// bLoadEnd guard, and this class reads only index 0.
	/// </summary>
	private List<CUnit> m_lstSlotUnit = new List<CUnit>();
	/// <summary>
	/// Scale applied to the mouse axis before clamping to m_vMaxTouch. For example, an axis value
	/// of 0.5 gives 250, which is within ±1000; at a 0.016 s frame that is 4 degrees of turn.
	/// </summary>
	private Vector2 m_vBoundary = new Vector2(500f, 500f);
	private Vector2 m_vMaxTouch = new Vector2(1000f, 1000f);

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Puts the lobby character back to the Select state and sub-state 0, then destroys its
		// object. The list entry is removed only when the main object still exists.
		if(m_lstSlotUnit.Count != 0)
		{
			m_lstSlotUnit [0].SetAnimState (CAnimatorController.e_State.Select, false, false);
			m_lstSlotUnit [0].SetAnimSubState (0);

			if(m_lstSlotUnit[0].m_MainObject)
			{
				Destroy(m_lstSlotUnit [0].m_MainObject.gameObject);
				m_lstSlotUnit.RemoveAt(0);
			}
		}
	}

	// Use this for initialization
	void Awake()
	{
		// Sets the design size and initialises the client singleton before the UI is built,
		// because InitUI and Init3DUI come after it.
		m_uiDesignSize = CDefine.UI_DESIGN_SIZE;
		CSingleton<CClient>.It.Init();

		InitUI();
		Init3DUI();
	}

	// Use this for initialization
	void Start()
	{
		// Without a game client, Start returns before the notice init, the request and all button
		// setup.
		GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		if(gameClient == null)
		{
			return;
		}

		m_Notice.init();

		// The reply arrives through NetworkMessageParser at ProcessGS_C_MAIN_ENTER, which closes
		// the waiting popup opened next.
		gameClient.SendC_GS_MAIN_ENTER(CSingleton<CNetClient>.It.m_bSkeepTutorial);

		CSingleton<CGlobalUI>.It.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		// Starts the WaitForCloseEmpty coroutine by name with the argument 10.
		StartCoroutine("WaitForCloseEmpty", 10);


		// reflesh moation
		CVisualControl visualControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_VISUAL_CONTROL) as CVisualControl;
		if(visualControl != null)
			visualControl.ResetLobbyMotion();

		CSingleton<CClient>.It.m_Map.SetMapType(stMapInfo.e_Type.normal);

		// Until clear map info has loaded, the inventory and gacha buttons are linked to an empty
		// function name, so clicks do nothing. ProcessGS_C_CLEAR_MAP_LIST relinks them to their
		// real handlers.
		if(false == CSingleton<CClient>.It.m_Player.m_Info.m_bSetClearMapInfo)
		{
			EditButtonLinkFunction("Btt_inventory", string.Empty, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_inventory", this, UIButtonMessage.Trigger.OnClick);

			EditButtonLinkFunction("Btt_gacha", string.Empty, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_gacha", this, UIButtonMessage.Trigger.OnClick);
		}

		string strPlayerName = CSingleton<CNetClient>.It.m_strPlayerName;
		// An empty or null player name hides the name label instead of showing a blank one.
		if (strPlayerName == string.Empty || strPlayerName == null)
		{
			ActiveUI("txt_player_name", false);
		}
		else
		{
			ActiveUI("txt_player_name", true);
			EditUILabelText("txt_player_name", strPlayerName, null);
		}

		ResetProfileImage("img_player_profile");

		ActiveUI("Btt_rangking", false);
		ActiveUI("Btt_kakao_friend", true);
		ActiveUI("upgrade_info_+", false);
		ActiveUI("new_item", false);
		ActiveUI("on_time", false);

		// The event button starts hidden. Update shows it each frame while an event product ID
		// above zero is set.
		ActiveUI("Btt_event", false);
		EditButtonLinkFunction("Btt_event", "EH_btn_GoEventShop", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_event", this, UIButtonMessage.Trigger.OnClick);

		// The rookie package button is offered only when the player has not bought it and the
		// player location is no greater than the activation constant.
		if(!CSingleton<CClient>.It.m_Player.m_Info.m_bRookiePackage && CSingleton<CClient>.It.m_Player.m_Info.GetPlayerLocation() <= CDefine.ROOKIEPACKAGE_ACTIVE_SEARCH_PLACE)
		{
			ActiveUI("Btt_rookie_package", true, false);
		}
		ActiveUI("Btt_monthly_package", true, false);

		// Both package buttons are hidden again while the store is not marked valid or their
		// images are not downloaded. isStoreValid is set by ProcessGS_C_GET_PAID_PACKAGE_INFO,
		// which re-checks these buttons itself.
		if (!CSingleton<CGlobalUI>.It.isStoreValid || !AccountManager.Instance.RookiePackageImgDownloaded)
			ActiveUI("Btt_rookie_package", false, false);
		if (!CSingleton<CGlobalUI>.It.isStoreValid || !AccountManager.Instance.MonthlyPackageImgDownloaded)
			ActiveUI("Btt_monthly_package", false, false);
	}

	// Update is called once per frame
	void Update()
	{
		// Drives the client singleton and this screen's UI every frame before any lobby logic
		// runs.
		CSingleton<CClient>.It.Update();
		UpdateUI();
		CSingleton<CGlobalUI>.It.SetMainLifeTime(this);

		System.TimeSpan tsLeft;
		// Ticks above zero means a lottery deadline has been set by ProcessGS_C_MAIN_ENTER. The
		// countdown uses Hours, Minutes and Seconds only, so days are dropped: 1h 5m 9s left shows
		// "01:05:09". Once the deadline passes, the label switches to the free text and on_time is
		// shown.
		if (CSingleton<CClient>.It.m_Player.m_Info.m_LotteryTimer.Ticks > 0)
		{
			tsLeft = CSingleton<CClient>.It.m_Player.m_Info.m_LotteryTimer.Subtract(System.DateTime.Now);
			string strH = string.Format("{0:00}:{1:00}:{2:00}", tsLeft.Hours, tsLeft.Minutes, tsLeft.Seconds);
			string strF = CLocalization.Get("script_lottery_time", true);

			SetUIButtonEnabled("Btt_gacha", true);

			if (CSingleton<CClient>.It.m_Player.m_Info.m_LotteryTimer.Ticks < System.DateTime.Now.Ticks)
			{
				EditUILabelText("Label_date", null, "script_lottery_free");
				ActiveUI("on_time");
			}
			else
			{
				EditUILabelText("Label_date", string.Format("{0}\n{1}", strF, strH));
			}
		}

		// Counts down to the event shop expiry in the same HH:MM:SS format and hides the button
		// once the remaining time reaches zero or below.
		if(CEventShopPopup.Instance.m_EventProductItem_ID > 0)
		{
			ActiveUI("Btt_event", true);
			System.TimeSpan tsEventLeft = CEventShopPopup.Instance.m_SpecialExpiredTimer.Subtract(System.DateTime.Now);
			string strEventH = string.Format("{0:00}:{1:00}:{2:00}", tsEventLeft.Hours, tsEventLeft.Minutes, tsEventLeft.Seconds);
			string strEventF = CLocalization.Get("script_event_shop");
			EditUILabelText("Label_event_item", string.Format("{0}\n{1}", strEventF, strEventH));
			if(tsEventLeft.TotalSeconds <= 0)
			{
				ActiveUI("Btt_event", false);
			}
		}
		else
		{
			ActiveUI("Btt_event", false);
		}

		// On the first lobby visit with clear map data, shows the top help page and skips the rest
		// of this frame. A later tap or Escape while a help page is open shows the side help page
		// once, when ExistProcessEscape reports true.
		if(isClearMap)
		{
			if(!CSingleton<CGlobalUI>.It.isUseHelpPage)
			{
				CSingleton<CGlobalUI>.It.isUseHelpPage = true;
				EH_btn_TopHelpPage();
				return;
			}

			if ((CSingleton<CInput>.It.isHelpTouch || Input.GetKeyDown(KeyCode.Escape)) && (IsExistPopUIName("popup_main_top_help_panel(Clone)") || IsExistPopUIName("popup_main_side_help_panel(Clone)")))
			{
				if(ExistProcessEscape())
				{
					if(!CSingleton<CGlobalUI>.It.isUseHelpPageSide)
					{
						CSingleton<CGlobalUI>.It.isUseHelpPageSide = true;
						EH_btn_SideHelpPage();
					}
					return;
				}
			}
		}

		// Escape handling, in order. The gacha opening popups and the share and lotto result
		// popups ignore Escape. The notice list and notice popups close through their own
		// handlers, which chain to the next popup. Otherwise, if the base class handled nothing,
		// the quit confirmation opens.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (IsExistPopUIName("popup_cash_gacha_open(Clone)"))
			{
				return;
			}

			if (IsExistPopUIName("popup_gacha_open(Clone)"))
			{
				return;
			}

			if (IsExistPopUIName("popup_gacha_open_multi(Clone)"))
			{
				return;
			}

			if (IsExistPopUIName("popup_notice_list(Clone)"))
			{
				EH_btn_Event_close();
				return;
			}

			if (IsExistPopUIName("popup_notice(Clone)"))
			{
				EH_btn_Notice_close();
				return;
			}

			if (IsExistPopUIName("popup_share_result(Clone)") || IsExistPopUIName("popup_share_reward(Clone)") || IsExistPopUIName("popup_lotto_result(Clone)"))
			{
				return;
			}

			if(!ExistProcessEscape())
				EH_btn_GoBack();
		}

		// Everything below needs the lobby character, which exists only after
		// ProcessGS_C_MAIN_ENTER has set bLoadEnd.
		if(bLoadEnd)
		{
			if(bCamMove && PopupUICount() == 0)
			{
				bCamMove = false;
				CheckReceiptFile();
			}

			if(m_lstSlotUnit == null)
				return;

			// Stops here while no character exists or it has no idle state yet, so rotation,
			// motions and comments wait for it.
			if(m_lstSlotUnit.Count == 0 || m_lstSlotUnit [0] == null)
				return;

			if(!m_lstSlotUnit[0].m_bHasIdle)
				return;

			// Drag rotation runs only when CInput allows screen input and RestPopupUI returns
			// false.
			if(CSingleton<CInput>.It.IsCanScreen() && !RestPopupUI())
			{
				Vector2 vTouchBeganPos = CSingleton<CInput>.It.GetStartPosition();

				if(m_vTouchBeganPos != vTouchBeganPos)
				{
					RaycastHit hit;
					// Casts one ray from the touch start through the UI camera. Only a hit on a
					// "Btt_comment" object arms rotation for this touch.
					Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(new Vector3(vTouchBeganPos.x, vTouchBeganPos.y)), out hit);
					bTouch = (hit.transform != null && hit.transform.name.Contains("Btt_comment"));
				}

				if(bTouch)
				{
					// Clamps the scaled mouse axis and makes it frame-rate independent. The
					// character turns about the up axis, and the angle is negated, so a positive X
					// movement gives a negative turn.
					fRotX = Mathf.Clamp(Input.GetAxis("Mouse X") * m_vBoundary.x, -m_vMaxTouch.x, m_vMaxTouch.x) * Time.deltaTime;
					fRotY = Mathf.Clamp(Input.GetAxis("Mouse Y") * m_vBoundary.y, -m_vMaxTouch.y, m_vMaxTouch.y) * Time.deltaTime;

					m_lstSlotUnit[0].m_MainObject.gameObject.transform.Rotate(Vector3.up * -fRotX);
				}

				m_vTouchBeganPos = vTouchBeganPos;
			}

			// SetLayer is retried each frame until it returns true. After that the arrow is
			// hidden, and a player whose m_Equip is 0 gets the Select animation.
			if(!bDrag && SetLayer(string.Empty, 8, true, m_lstSlotUnit[0].m_MainObject.gameObject))
			{
				bDrag = true;
				RendererEnableUI("arrow01", false, GameObject.Find("arrow01"));
				if (CSingleton<CClient>.It.m_Player.m_Info.m_Equip == 0)
					m_lstSlotUnit [0].m_MainObject.SetAnimState(CAnimatorController.e_State.Select, false, false);
			}

			// Motions and comments run every loaded frame, including while a popup is open.
			UpdateLobbyMotion();
			UpdateComment();

			// Hides the character info panel once its deadline has passed. DisplayState pushes the
			// deadline forward on each touch.
			if(bDisplayState && fDisplayStateTime < Time.time)
			{
				bDisplayState = false;
				ActiveUI("character_info", false, false);
			}
		}
	}

	private void MakeUserPet()
	{
		// Switches from the small shadow used under the egg to the big shadow used under the pet.
		ActiveUI("shadow_small", false);
		ActiveUI("shadow_big");

		CItem cPetItem = CSingleton<CClient>.It.m_Player.m_Info.GetItemParts(CItemInfo.e_Part.pet);
		if(cPetItem != null)
		{
			// The pet is named after the player index and kept across scene loads, so an existing
			// object is normally just shown again. When isEggShow is set, the old pet is destroyed
			// and rebuilt once.
			GameObject goPet = GameObject.Find("main_pet" + CSingleton<CClient>.It.m_Player.m_Index);
			if(CSingleton<CGlobalUI>.It.isEggShow)
			{
				CSingleton<CGlobalUI>.It.isEggShow = false;
				if(goPet != null)
				{
					RendererEnableUI(string.Empty, false, goPet);
					Destroy(goPet);
				}
				CItemInfoPet cPetItemInfo = cPetItem.Info as CItemInfoPet;
				// Built with the same position, scale and name in both branches, then marked
				// DontDestroyOnLoad so the next lobby visit finds it through GameObject.Find.
				m_cPet = CGlobalUI.MakeUserPet(this, cPetItemInfo, new Vector3(0.9f, -0.65f, 3f), 0.7f, true, false, "main_pet" + CSingleton<CClient>.It.m_Player.m_Index);
				GameObject.DontDestroyOnLoad(m_cPet.m_goPet.gameObject);
			}
			else if (goPet != null)
			{
				RendererEnableUI(string.Empty, true, goPet);
			}
			else
			{
				CItemInfoPet cPetItemInfo = cPetItem.Info as CItemInfoPet;
				m_cPet = CGlobalUI.MakeUserPet(this, cPetItemInfo, new Vector3(0.9f, -0.65f, 3f), 0.7f, true, false, "main_pet" + CSingleton<CClient>.It.m_Player.m_Index);
				GameObject.DontDestroyOnLoad(m_cPet.m_goPet.gameObject);
			}
		}
	}

	public override void NetworkMessageParser(GameServer.CGamePacket.SUB eSubCode, PKS_PACKET pPacket)
	{
		// Routes each reply to its handler by sub code. Codes not listed here are ignored by this
		// screen.
		switch (eSubCode)
		{
		case GameServer.CGamePacket.SUB.GS_C_MAIN_ENTER:
			ProcessGS_C_MAIN_ENTER(pPacket as GameServer.CGamePacket.GS_C_MAIN_ENTER);
			break;
		case GameServer.CGamePacket.SUB.GS_C_ADMIN_LEVEL:
			ProcessGS_C_ADMIN_LEVEL(pPacket as GameServer.CGamePacket.GS_C_ADMIN_LEVEL);
			break;
		case GameServer.CGamePacket.SUB.GS_C_DAILY_CHECK:
			ProcessGS_C_DAILY_CHECK(pPacket as GameServer.CGamePacket.GS_C_DAILY_CHECK);
			break;
		case GameServer.CGamePacket.SUB.GS_C_MAIL_LIST:
			ProcessGS_C_MAIL_LIST(pPacket as GameServer.CGamePacket.GS_C_MAIL_LIST);
			break;
		case GameServer.CGamePacket.SUB.GS_C_MAIL_ITEM:
			ProcessGS_C_MAIL_ITEM(pPacket as GameServer.CGamePacket.GS_C_MAIL_ITEM);
			break;
		case GameServer.CGamePacket.SUB.GS_C_QUEST_LIST:
			ProcessGS_C_QUEST_LIST(pPacket as GameServer.CGamePacket.GS_C_QUEST_LIST);
			break;
		case GameServer.CGamePacket.SUB.GS_C_CLEAR_MAP_LIST:
			ProcessGS_C_CLEAR_MAP_LIST(pPacket as GameServer.CGamePacket.GS_C_CLEAR_MAP_LIST);
			break;
		case GameServer.CGamePacket.SUB.GS_C_EVENT_LIST:
			ProcessGS_C_EVENT_LIST(pPacket as GameServer.CGamePacket.GS_C_EVENT_LIST);
			break;
		case GameServer.CGamePacket.SUB.GS_C_EVENT_SHOP:
			ProcessGS_C_EVENT_SHOP(pPacket as GameServer.CGamePacket.GS_C_EVENT_SHOP);
			break;
		case GameServer.CGamePacket.SUB.GS_C_EVENT_REWARD:
			ProcessGS_C_EVENT_REWARD(pPacket as GameServer.CGamePacket.GS_C_EVENT_REWARD);
			break;
		case GameServer.CGamePacket.SUB.GS_C_GET_PAID_PACKAGE_INFO:
			ProcessGS_C_GET_PAID_PACKAGE_INFO(pPacket as GameServer.CGamePacket.GS_C_GET_PAID_PACKAGE_INFO);
			break;

		}
	}

	private void ProcessGS_C_MAIN_ENTER(GameServer.CGamePacket.GS_C_MAIN_ENTER value)
	{
		// Closes the waiting popup opened in Start before the error check, so it also closes on
		// failure.
		EH_btn_popup_empty();

		CDefine.DebugLog("GS_C_MAIN_ENTER error:----------------------------------------" + (CommonNet.ErrorNum)value.sError);

		// On error the handler stops before bLoadEnd is set, so no lobby character is created from
		// this reply.
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
		{
			CDefine.DebugLog("ERRRRRRRRRRRR");
			return;
		}

		CSingleton<CClient>.It.m_Player.m_Info.m_strPersonalNumber = value.m_SZPersonalNumber.str;
		// The same personal number string is stored as text, parsed as the long player index, and
		// used as the player object's name.
		CSingleton<CClient>.It.m_Player.m_Index = long.Parse(value.m_SZPersonalNumber.str);
		CSingleton<CClient>.It.m_Player.name = value.m_SZPersonalNumber.str;
		CSingleton<CClient>.It.m_Player.m_Info.m_nExp = value.m_nExp.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_Equip = value.m_nEquip.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nDiamond = value.m_nCash.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nGold = value.m_nGold.n;
		CSingleton<CClient>.It.m_Player.m_Info.nHonor = value.m_nHonor.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nLife = value.m_nLife.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nPresentPoint = value.m_nArrow.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_Rank = value.m_nArena.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nRank = value.m_nRank.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_strRankName = value.m_sRankName.str;
		CSingleton<CClient>.It.m_Player.m_Info.m_nTotalMailCnt = value.m_nTotalMailCnt.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nLastRefreshTime = CSingleton<CClock>.It.ProcessTime();
		CSingleton<CClient>.It.m_Player.m_Info.m_nBuyArrowCount = value.m_nBuyArrowCount.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_bIsSoundOn = value.m_bIsSoundON.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_bPetDragon = value.m_bPetDragon.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_bSalesPackge1 = value.m_bSalesPackge1.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_bSalesPackge2 = value.m_bSalesPackge2.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_bSalesPackge3 = value.m_bSalesPackge3.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_nEventStartPackItemRewardArrow = value.m_nEventStartPackItemRewardArrow.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nChapterCap = value.m_nChapterCap.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nLastRankIndex = value.m_nLastRankIndex.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_nLottoPoint = value.m_nLottoPoint.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_PVP_Win_Count = value.m_nPVPWinCount.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_PVP_Lose_Count = value.m_nPVPLoseCount.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_strMapEvent = value.m_strMapEvent.str;
		CSingleton<CClient>.It.m_Player.m_Info.m_nMaxStage = value.m_nMaxStage.n;
		CSingleton<CClient>.It.m_Player.m_Info.m_bRevengeBattleInvite = value.m_bRevengeBattleInvite.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_EventStartSoundOnDateTime = value.m_EventStartSoundOnDateTime.time;
		// The server sends seconds remaining, turned into a local deadline. For example, 3600
		// gives one hour from now; 0 gives now, which still has Ticks above zero, so Update shows
		// the free lottery at once.
		DateTime LotteryTimer = System.DateTime.Now.AddSeconds(value.m_nLotteryTimer.n);
		CSingleton<CClient>.It.m_Player.m_Info.m_LotteryTimer = LotteryTimer;
		CSingleton<CClient>.It.m_Player.m_Info.m_bNoticeUpdate = value.m_bNoticeUpdate.b;
		// Compare returning 1 means the event sound date is later than now. While sound is on
		// before that date, the volume is set to 30.
		if(CSingleton<CClient>.It.m_Player.m_Info.m_bIsSoundOn && DateTime.Compare(CSingleton<CClient>.It.m_Player.m_Info.m_EventStartSoundOnDateTime, DateTime.Now) == 1)
		{
			CSingleton<CClient>.It.m_Player.m_Info.m_nSoundVolume = 30;
		}

		COptionControl option_control = CSingleton<CClient>.It.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
		option_control.m_eRevengebattleInvite = (CSingleton<CClient>.It.m_Player.m_Info.m_bRevengeBattleInvite == true) ? COptionControl.e_BattleInvite.eInviteOn : COptionControl.e_BattleInvite.eInviteOff;

		// Equipped items are cleared first. Packet items are then added only when their index is
		// not already known, and the equip list is refilled from the packet.
		CSingleton<CClient>.It.m_Player.m_Info.ClearEquipItem();

		CItem cItemAfter = null;
		if (value.m_PackItemArray.array != null)
		{
			foreach (GameServer.CGamePacket.PackItem pPacket in value.m_PackItemArray.array)
			{
				// A null entry ends the whole handler at this point, so nothing after it in this
				// method runs.
				if (pPacket == null)
				{
					CDefine.DebugLog("null == pPackItem");
					return;
				}

				cItemAfter = new CItem (pPacket);

				if (false == CSingleton<CClient>.It.m_Player.m_Info.ExistItem(cItemAfter.m_nIndex))
				{
					CSingleton<CClient>.It.m_Player.m_Info.AddItem(cItemAfter);
				}
			}
		}
		for (int i = 0; value.equip_list.array != null && i < value.equip_list.array.Length; i++)
			CSingleton<CClient>.It.m_Player.m_Info.equipItemList.Add(value.equip_list.array[i].n);

		EditUILabelText("txt_player_name", CSingleton<CNetClient>.It.m_strPlayerName);
		ResetProfileImage("img_player_profile");

		GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;

		// Continues the request chain: the daily check reply goes on to request the mail list.
		gameClient.SendC_GS_DAILY_CHECK();
		CEventShopPopup.Instance.m_EventProductItem_ID = value.m_nEventCash.n;
		CEventShopPopup.Instance.SetExpireDateTime (value.m_nEventCashRemainTime.n);

		// The event shop is requested only before clear map info is set and while no event cash
		// time remains. The event list is always requested.
		if(!CSingleton<CClient>.It.m_Player.m_Info.m_bSetClearMapInfo && CEventShopPopup.Instance.m_nEventCashRemainTime <=0)
		{
			gameClient.SendC_GS_EVENT_SHOP();
		}
		gameClient.SendC_GS_EVENT_LIST();

		// 강화 버튼 보이게
		if(CSingleton<CClient>.It.m_Player.m_Info.CanUpgradeParts(CItemInfo.e_Part.weapon) ||
			CSingleton<CClient>.It.m_Player.m_Info.CanUpgradeParts(CItemInfo.e_Part.armor) ||
			CSingleton<CClient>.It.m_Player.m_Info.CanUpgradeParts(CItemInfo.e_Part.necklace) ||
			CSingleton<CClient>.It.m_Player.m_Info.CanUpgradeParts(CItemInfo.e_Part.ring) ||
			CSingleton<CClient>.It.m_Player.m_Info.CanUpgradeParts(CItemInfo.e_Part.earring))
		{
			// Shows the upgrade marker when any of the five part types can be upgraded. Nothing in
			// this handler hides it again.
			ActiveUI("upgrade_info_+", true);
		}

		// 새 장비 확인
		foreach (CItem pItem in CSingleton<CClient>.It.m_Player.m_Info.ItemListTemp)
		{
			// Clears the new-item entry for each temp item whose index is not a value in the
			// new-item dictionary. The file save that follows writes the updated dictionary.
			if (!CSingleton<CGlobalUI>.It.m_dicNewItem.ContainsValue(pItem.m_nIndex.ToString()))
			{
				CSingleton<CGlobalUI>.It.ClearNewItem(pItem.m_nIndex.ToString());
			}
		}

		CFileControl fileControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
		fileControl.SaveFile();

		if(CSingleton<CGlobalUI>.It.m_dicNewItem.Count > 0)
			ActiveUI("new_item");

		// Creates the lobby character once, on the first reply that finds every load check
		// complete. No other method in this class sets bLoadEnd.
		if(CSingleton<CClient>.It.IsLoadDefaultSettingComplete() && CSingleton<CClient>.It.IsControlLoadComplete() && CSingleton<CClient>.It.IsFileLoadComplete() && !bLoadEnd)
		{
			bLoadEnd = true;

			if(CSingleton<CGlobalUI>.It.isEggLayerShow)
			{
				// When isEggLayerShow is set, the object named player index + "c" + 0 is
				// destroyed. The unit is then built with an extra true argument.
				GameObject egg = GameObject.Find(CSingleton<CClient>.It.m_Player.m_Index + "c" + 0);
				CSingleton<CGlobalUI>.It.isEggLayerShow = false;
				if(egg != null)
				{
					RendererEnableUI(string.Empty, false, egg);
					Destroy(egg);
				}
				m_lstSlotUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.It.m_Player, new Vector3(0, -0.9f, 0.7f), 0.9f, true, true));
			}
			else
			{
				m_lstSlotUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.It.m_Player, new Vector3(0, -0.9f, 0.7f), 0.9f, true));
			}

			// A player who has the pet dragon gets the pet. Otherwise an egg prefab is placed,
			// along with a touch button that calls EH_btn_touch_egg.
			if(CSingleton<CClient>.It.m_Player.m_Info.m_bPetDragon)
			{
				MakeUserPet();
			}
			else
			{
				ActiveUI("shadow_small");

				goEgg = Instantiate(ResourceSwitcher.Load("Prefabs/background/obj_Egg", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;

				SetLocalPosition(goEgg.name, new Vector3(0.73f, -0.8f, 2.3f), goEgg);
				SetLocalRotation(goEgg.name, new Vector3(-10, 0, 0), goEgg);
				SetLocalScale(goEgg.name, new Vector3(1, 1, 1), goEgg);
				RendererEnableUI(string.Empty, true, goEgg);
				SetLayer(goEgg.name, 8, true, goEgg);

				CUnitControl cUnitControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
				int nLevel = cUnitControl.ExpToLevel(CSingleton<CClient>.It.m_Player.m_Info.m_nExp);

				GameObject effect_touch = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/egg_touch"));
				AddDynamicUI(effect_touch.transform, "Anchor", string.Empty);
				EditButtonLinkScript("egg_touch(Clone)", this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("egg_touch(Clone)", "EH_btn_touch_egg", UIButtonMessage.Trigger.OnClick);
				EditUILabelText("txt_touch", null, "script_awakening");

				// Below level 5 the egg layer stays hidden. From level 5 it is shown and the egg
				// animator gets iState 34.
				if(nLevel < 5)
				{
					ActiveUI("egg_layer", false);
				}
				else
				{
					ActiveUI("egg_layer");

					Animator eggAnimator = (Animator)goEgg.GetComponent(typeof(Animator));
					if(eggAnimator != null)
						eggAnimator.SetInteger("iState", 34);
				}
			}
		}

		//PVP탭 정보
		CUnitControl UnitControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
		CUser cUser = CSingleton<CClient>.It.m_Player;
		// The PVP class comes from the last rank index times 10 and the player chapter. Its m_nPVP
		// value is split into hundreds, tens and ones digits, so 325 gives grades 3, 2 and 5.
		CPVPClass cPVP = UnitControl.GetPVPClass(cUser.m_Info.m_nLastRankIndex * 10, cUser.m_Info.GetPlayerChapter());
		int Honor = cPVP.m_nPVP;
		int cLevel = Honor / 100;
		int mLevel = (Honor - (cLevel * 100)) / 10;
		int sLevel = Honor % 10;
		SetPvpGrade(cLevel, mLevel, sLevel);
		return;
	}

	private void ProcessGS_C_ADMIN_LEVEL(GameServer.CGamePacket.GS_C_ADMIN_LEVEL value)
	{
		CDefine.DebugLog("GS_C_ADMIN_LEVEL error:----------------------------------------" + (CommonNet.ErrorNum)value.sError);
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
		{
			return;
		}
		// Stores the new experience, refreshes the level UI, and appends the resulting level to
		// the chat label text.
		CSingleton<CClient>.It.m_Player.m_Info.m_nExp = value.m_nExp.n;
		SetCharacterUI();

		CUnitControl UnitControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
		int Level = UnitControl.ExpToLevel(CSingleton<CClient>.It.m_Player.m_Info.m_nExp);
		EditUILabelText("ChatTextListUILabel", GetUILabelText("ChatTextListUILabel") + '\n'+ "레벨 변경 성공 : " + Level);
	}

	private void ProcessGS_C_DAILY_CHECK(GameServer.CGamePacket.GS_C_DAILY_CHECK value)
	{
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		// Requests the mail list before the daily data is stored, so the chain continues even when
		// the daily event is blocked.
		gameClient.SendC_GS_MAIL_LIST();

		CShopControl shopControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_SHOP_CONTROL) as CShopControl;
		shopControl.SetRanker(value.m_nTotalRanker.n);

		// Event fields are kept only when not blocked. When blocked, the previous values stay and
		// EH_btn_Notice_close uses those.
		if(!value.m_bBlocked.b)
		{
			bEventID = value.m_bEventID.n;
			bEventRewardType = value.m_nRewardType.n;
			bEventType = value.m_nEventType.n;
			bIsWeekendATT = value.m_bIsWeekendATT.b;
		}
	}

	private void ProcessGS_C_MAIL_LIST(GameServer.CGamePacket.GS_C_MAIL_LIST value)
	{
		CDefine.DebugLog("ProcessGS_C_MAIL_LIST error:----------------------------------------" + (CommonNet.ErrorNum)value.sError);
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		// Requests the quest list first, then hands the mail array to the mail control.
		gameClient.SendC_GS_QUEST_LIST();

		CMailControl mailControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		mailControl.SetMailList(value.m_PackMailInfoArray.array);
	}

	private void ProcessGS_C_MAIL_ITEM(GameServer.CGamePacket.GS_C_MAIL_ITEM value)
	{
		CDefine.DebugLog("ProcessGS_C_MAIL_ITEM error:----------------------------------------" + (CommonNet.ErrorNum)value.sError);
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		CMailControl MailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		// Applies the received mail item, then re-registers this screen and refreshes the level
		// and experience display.
		MailControl.SetMailItem(value);

		CSingleton<CGlobalUI>.It.SetMainUI(this);
		SetCharacterUI();
	}

	private void ProcessGS_C_QUEST_LIST(GameServer.CGamePacket.GS_C_QUEST_LIST value)
	{
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;
		// MAIN UI 세팅
		CSingleton<CGlobalUI>.It.SetMainUI(this);

		// 여기서 만든다.
		SetCharacterUI();

		// Requests clear map data only the first time. On later visits the stored data is reused
		// and isClearMap is set here, and this path sends no paid package request.
		if(!CSingleton<CClient>.It.m_Player.m_Info.m_bSetClearMapInfo)
		{
			GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
			gameClient.SendC_GS_CLEAR_MAP_LIST();
		}
		else
		{
			isClearMap = true;
		}

		// Each queued drop message becomes a 3-second system message, and the queue is cleared at
		// the end of the handler.
		if (CSingleton<CGlobalUI>.It.listMapDropMessage.Count > 0)
		{
			CSystemMessageControl cSysMsgCtrl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL) as CSystemMessageControl;

			foreach (string itemName in CSingleton<CGlobalUI>.It.listMapDropMessage)
			{
				cSysMsgCtrl.Add(E_SYS_MESSAGE.dropitem, 3f, itemName);
			}
		}

		if(!CSingleton<CGlobalUI>.It.isFeverTime)
		{
			COptionControl cOptionInfo = CSingleton<CClient>.It.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
			if(!cOptionInfo.IsFeverPopup)
			{
				CUnitControl UnitControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
				int nLevel = UnitControl.ExpToLevel(CSingleton<CClient>.It.m_Player.m_Info.m_nExp);
			}
		}

		CSingleton<CGlobalUI>.It.listMapDropMessage.Clear();
	}

	private void ProcessGS_C_CLEAR_MAP_LIST(GameServer.CGamePacket.GS_C_CLEAR_MAP_LIST value)
	{
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		CUserInfo pUserInfo = CSingleton<CClient>.It.m_Player.m_Info;
		// Clear map info is rebuilt from scratch. An entry whose rank is 4 or higher is marked
		// m_bRave.
		pUserInfo.ResetClearMapInfo();

		if(value.m_PackClearMapArray.array != null && value.m_PackClearMapArray.array.Length > 0)
		{
			for(int i = 0; i < value.m_PackClearMapArray.array.Length; ++i)
			{
				stClearMapInfo cTempInfo = new stClearMapInfo();
				cTempInfo.m_nClearType = value.m_PackClearMapArray.array[i].m_nUnitIndex.n;
				cTempInfo.m_nClearRank = (CUnitControl.e_Rank)value.m_PackClearMapArray.array[i].m_nClearRank.n;
				cTempInfo.m_nClearScore_Kill = value.m_PackClearMapArray.array[i].m_nClearScore_Kill.n;
				cTempInfo.m_nClearScore_Star = value.m_PackClearMapArray.array[i].m_nClearScore_Star.n;
				cTempInfo.m_dtClearDate = value.m_PackClearMapArray.array[i].m_ClearDate.time;
				cTempInfo.m_nMaxScore = value.m_PackClearMapArray.array[i].m_nMaxScore.n;
				cTempInfo.m_iRewardCount = value.m_PackClearMapArray.array[i].m_nRewardCount.n;

				if((int)cTempInfo.m_nClearRank >= 4)
				{
					cTempInfo.m_bRave = true;
				}
				pUserInfo.AddClearMapInfo(cTempInfo);
			}
		}

		// Marks clear map data as loaded, so later lobby visits skip the request and buttons stay
		// live.
		pUserInfo.m_bSetClearMapInfo = true;
		isClearMap = true;

		// Replaces the empty links set in Start, so inventory and gacha work from here on.
		EditButtonLinkFunction("Btt_inventory", "EH_btn_GoInvenBow", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_inventory", this, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkFunction("Btt_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_gacha", this, UIButtonMessage.Trigger.OnClick);

		// PVP탭 정보
		CUnitControl cUnitControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
		CPVPClass cPVP = cUnitControl.GetPVPClass(pUserInfo.m_nLastRankIndex * 10, pUserInfo.GetPlayerChapter());
		int nHonor = cPVP.m_nPVP;
		int cLevel = nHonor / 100;
		int mLevel = (nHonor - (cLevel * 100)) / 10;
		int sLevel = nHonor % 10;
		SetPvpGrade(cLevel, mLevel, sLevel);

		// 튜토리얼 완료 퀘스트 
		CQuestControl cQuestInfo = CSingleton<CClient>.It.Control(CControl.EControlID.CI_QUEST_CONTROL) as CQuestControl;
		// Reports each cleared basic quest that has a non-empty unique name at progress 100.
		foreach(int key in cQuestInfo.m_Quest.Keys)
		{
			CQuestProcess cQuest = cQuestInfo.m_Quest[key];

			if(cQuest.m_SectionType == E_QUEST_SECTION.quest_basic && cQuest.m_nState == (int)CQuestControl.e_State.clear && cQuest.m_szUniqueName != null && cQuest.m_szUniqueName != string.Empty)
			{
				AccountManager.Instance.ReportProgress(cQuest.m_szUniqueName, 100);
			}
		}

		GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		// The last step of the chain: requests paid package info, the friend list when friends are
		// known, and the invite list.
		gameClient.SendC_GS_GET_PAID_PACKAGE_INFO();

		//Kakao friend 리스트 달라고 보내자
		if (CFriendKakao.Kakao.m_lstKakaoFriend.Count > 0)
		{
			gameClient.SendC_GS_KAKAO_FRIEND_LIST(CFriendKakao.Kakao.m_lstKakaoFriend);
		}

		gameClient.SendC_GS_KAKAO_INVITE_LIST();
	}

	private void ProcessGS_C_EVENT_LIST(GameServer.CGamePacket.GS_C_EVENT_LIST value)
	{
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		CEventControl pEventControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
		// Passes the whole event list packet to the event control.
		pEventControl.SetEventList(value);

		isEventStartPackIsArrow = true;
	}

	private void ProcessGS_C_EVENT_REWARD(GameServer.CGamePacket.GS_C_EVENT_REWARD value)
	{
		EH_btn_popup_empty();
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		// When arrows are due, the arrow popup comes first and its OK runs ReceiveArrowFinished,
		// which then shows the reward. With none due, the reward is shown at once.
		CSingleton<CClient>.It.m_Player.m_Info.m_nEventStartPackItemRewardArrow = value.m_nEventStartPackItemRewardArrow.n;
		bEventStartPack = value.m_nEventStartPackItemType.n;
		nEventStartPackArrow = value.m_nEventStartPackCount.n;
		bOptionReview = value.m_bOptionReview.b;
		int nReceiveArrow = CSingleton<CClient>.It.m_Player.m_Info.m_nEventStartPackItemRewardArrow;
		if(nReceiveArrow > 0)
		{
			ReceiveArrowUpdate(nReceiveArrow);
		}
		else
		{
			ProcessEventReward(bEventStartPack, nEventStartPackArrow, bOptionReview);
		}
	}

	private void ProcessGS_C_EVENT_SHOP(GameServer.CGamePacket.GS_C_EVENT_SHOP value)
	{
		EH_btn_popup_empty();
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;
		CEventShopPopup.Instance.m_EventProductItem_ID = value.m_nEventCash.n;
		CEventShopPopup.Instance.SetExpireDateTime (value.m_nEventCashRemainTime.n);

		// Pairs each packet item with the price at the same position in the price array, for
		// example item 2 with price 2. The event item list is rebuilt each time.
		int index = 0;

		CEventShopPopup.Instance.lstEventItem.Clear();
		if (value.m_PackItemArray != null && value.m_PackItemArray.array != null)
		{
			foreach (GameServer.CGamePacket.PackItem itempack in value.m_PackItemArray.array)
			{
				CItem cItemNow = new CItem(itempack);

				if (cItemNow != null)
				{
					cItemNow.m_dwPrice = value.m_Price_ItemArray.array[index].n;
					CEventShopPopup.Instance.lstEventItem.Add(cItemNow);
				}
				index++;
			}
			// The event shop popup opens only when an item array arrived and the product ID is
			// above zero.
			if(CEventShopPopup.Instance.m_EventProductItem_ID > 0)
				CEventShopPopup.Instance.ShowEventShopPopup();
		}
	}

	private void ProcessGS_C_GET_PAID_PACKAGE_INFO(GameServer.CGamePacket.GS_C_GET_PAID_PACKAGE_INFO value)
	{
		EH_btn_popup_empty();
		if(value.sError != (short)CommonNet.ErrorNum.NONE)
			return;

		// Stores the package flags and the shared price values, then re-evaluates both package
		// buttons the same way Start does.
		CSingleton<CClient>.It.m_Player.m_Info.m_bRookiePackage = value.m_bRookiePackage.b;
		CSingleton<CClient>.It.m_Player.m_Info.m_bSalesPackage = value.m_bSalesPackage.b;
		CDefine.SalesPackgeDime = value.m_nSalesPackgeDime.n;
		CDefine.SalesPackgePrice = value.m_sSalesPackgePrice.n;

		if(!CSingleton<CClient>.It.m_Player.m_Info.m_bRookiePackage && CSingleton<CClient>.It.m_Player.m_Info.GetPlayerLocation() <= CDefine.ROOKIEPACKAGE_ACTIVE_SEARCH_PLACE)
		{
			ActiveUI("Btt_rookie_package", true, false);
		}
		ActiveUI("Btt_monthly_package", true, false);

		if (!AccountManager.Instance.RookiePackageImgDownloaded)
			ActiveUI("Btt_rookie_package", false, false);
		if (!AccountManager.Instance.MonthlyPackageImgDownloaded)
			ActiveUI("Btt_monthly_package", false, false);

		// Setting isStoreValid lets Start show the package buttons directly on later lobby visits.
		CSingleton<CGlobalUI>.It.isStoreValid = true;
	}

	public void EH_btn_Event_close()
	{
		// iActiveIndex is one past the event popup currently shown, so the shown event is at
		// iActiveIndex - 1.
		CNoticeControl cInfo = CSingleton<CClient>.It.Control(CControl.EControlID.CI_NOTICE_CONTROL) as CNoticeControl;

		bool isClose = GetUICheckbox("notice_Checkbox");
		// When the checkbox is ticked, today's date in "yyMMdd" form is recorded for the shown
		// event and saved to file, so that event is skipped for the rest of the day.
		if (isClose && cInfo.iActiveIndex - 1 < cInfo.m_lstWebEvent.Count)
		{
			CSingleton<CGlobalUI>.It.m_dicEventPopup[cInfo.m_lstWebEvent[cInfo.iActiveIndex - 1].m_strIDEventBoard] = DateTime.Now.ToString("yyMMdd");

			CFileControl fileControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
			fileControl.SaveFile();
		}

		RemovePopupUI("popup_notice_list");

		bool isNotice = false; 
		if (cInfo.iActiveIndex < cInfo.m_lstWebEvent.Count)
		{
			// Finds the next event not dismissed today, moving iActiveIndex past each one it
			// skips. For example, with 3 events, event 0 shown and event 1 dismissed today, event
			// 1 is skipped, event 2 is shown and iActiveIndex becomes 3.
			for (int i = cInfo.iActiveIndex; i < cInfo.m_lstWebEvent.Count; ++i)
			{
				if (CSingleton<CGlobalUI>.It.m_dicEventPopup.ContainsKey(cInfo.m_lstWebEvent[i].m_strIDEventBoard))
				{
					if (DateTime.Now.ToString("yyMMdd") == CSingleton<CGlobalUI>.It.m_dicEventPopup[cInfo.m_lstWebEvent[i].m_strIDEventBoard])
					{
						cInfo.iActiveIndex = i + 1;
						continue;
					}
				}
				cInfo.ShowEventPopup(i);
				cInfo.iActiveIndex = i + 1;
				isNotice = true;
				break;
			}
		}

		// Once no event is left, the in-web notice opens, and only once, guarded by
		// bCurrentActiveNotice.
		if(!isNotice)
		{
			if (cInfo.m_lstWebEvent.Count <= cInfo.iActiveIndex)
			{
				if (!cInfo.bCurrentActiveNotice)
				{
					cInfo.bCurrentActiveNotice = true;
					cInfo.ActiveInWebNotice();
				}
			}
		}
	}


	public void EH_btn_Notice_close()
	{
		// Removes the notice popup, shuts its web view and re-registers this screen before the
		// attendance popups start.
		RemoveDynamicUI("popup_notice(Clone)");

		RemovePopupUI();
		m_Notice.DeactivateWebView();

		CSingleton<CGlobalUI>.It.SetMainUI(this);
		// 출석체크 확인
		CDailyControl Dialy_control = CSingleton<CClient>.It.Control (CControl.EControlID.CI_DAILY_CONTROL) as CDailyControl;
		// Uses the daily check results to open the daily or weekly attendance popup with a 1f
		// argument. Any other bEventID opens neither.
		if (bEventID == (byte)CDailyControl.eDailyEventType.eDailyEventDaily)
		{
			StartCoroutine(Dialy_control.OpenDailyPopup(bEventRewardType, bEventType, 1f));
		}
		else if (bEventID == (byte)CDailyControl.eDailyEventType.eDailyEventWeek)
		{
			StartCoroutine(Dialy_control.OpenWeeklyPopup(bEventRewardType, bEventType, bIsWeekendATT, 1f));
		}
	}

	public void EH_btn_OpenEventPage()
	{
		CMailControl mailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		mailControl.OpenNoticePopup();
	}

	public void EH_btn_mail_item(object go)
	{
		// Reads the value stored on the clicked button. A missing value ignores the click;
		// otherwise it is unboxed as a long mail index.
		if(GetUIData(((GameObject)go).name, UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		long nItemIndex = (long)GetUIData(((GameObject)go).name, UIButtonMessage.Trigger.OnClick);

		CMailControl mailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		mailControl.GetMailItem(nItemIndex, mailControl.m_eTab);

		CSingleton<CGlobalUI>.It.AddSelectCardEffect (this, go, null);
	}

	public void EH_btn_mail_item_all(object go)
	{
		CMailControl mailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		// Passes index 0 for the current tab.
		mailControl.GetMailItem(0, mailControl.m_eTab);

		CSingleton<CGlobalUI>.It.AddSelectCardEffect (this, go, null);
	}

	private void EH_btn_SelectTab_Item()
	{
		CMailControl mailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		// Each tab handler sets the tab before opening the popup, so the popup opens on that tab.
		mailControl.m_eTab = CMailControl.e_Tab.item;
		mailControl.OpenMailPopup();
	}

	private void EH_btn_SelectTab_PresentPoint()
	{
		CMailControl mailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		mailControl.m_eTab = CMailControl.e_Tab.presentPoint;
		mailControl.OpenMailPopup();
	}

	private void EH_btn_SelectTab_Coin()
	{
		CMailControl mailControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_MAIL_CONTROL) as CMailControl;
		mailControl.m_eTab = CMailControl.e_Tab.coin;
		mailControl.OpenMailPopup();
	}

	// 출석 닫기
	public void EH_btn_daily_close()
	{
		CDailyControl Dialy_control = CSingleton<CClient>.It.Control (CControl.EControlID.CI_DAILY_CONTROL) as CDailyControl;
		Dialy_control.CloseDailyPopup();
	}

	private void EH_btn_PVP_REG()
	{
	}

	public void SetCharacterUI()
	{
		CUnitControl UnitControl = CSingleton<CClient>.It.Control (CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;

		// The level comes from total experience. CalPercent turns the experience needed and gained
		// into a fraction, which is shown times 100 and floored to one decimal place, and also
		// drives the progress slider.
		EditUILabelText("Lv_count", "Lv. " + UnitControl.ExpToLevel(CSingleton<CClient>.It.m_Player.m_Info.m_nExp).ToString());

		int gain = UnitControl.LevelToGainExp(CSingleton<CClient>.It.m_Player.m_Info.m_nExp);
		int need = UnitControl.LevelNeedExp(UnitControl.ExpToLevel(CSingleton<CClient>.It.m_Player.m_Info.m_nExp));
		float fPC = CDefine.CalPercent(need, gain);
		EditUILabelText("exp_count", CDefine.FloorPoint(fPC * 100, 1) + "%");
		EditUISliderValue("exp_Prog", fPC);

		// m_Rank 비교 아이템 레벨 업 경고문 = 축하 ( 레벨업 )
		if(CSingleton<CClient>.It.m_Player.m_Info.m_WarningItemLV != CSingleton<CClient>.It.m_Player.m_Info.m_Rank)
		{
			CSingleton<CClient>.It.m_Player.m_Info.m_WarningItemLV = CSingleton<CClient>.It.m_Player.m_Info.m_Rank;
		}		
	}

	// 뒤로가기 처리
	protected override void EH_btn_GoBack()
	{
		GameObject quitDynamic = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));

		// The current popup count is added to every name, so stacked confirmations stay distinct.
		// With 2 popups open, the names end in "2", for example "popup_set_ok_no(Clone)2".
		string strPopupCount = PopupUICount().ToString() ;
		AddDynamicUI(quitDynamic.transform, "Anchor", strPopupCount);

		AddPopupUI("popup_set_ok_no(Clone)" + strPopupCount);

		ActiveUI("popup_set_ok_no(Clone)" + strPopupCount);
		EditButtonLinkScript("Btt_popup_set_ok_no_ok" + strPopupCount, this, UIButtonMessage.Trigger.OnClick);
		// OK calls EH_btn_Quit_OK; No only removes this popup.
		EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + strPopupCount , "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_popup_set_ok_no_no" + strPopupCount, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_ok_no_no" + strPopupCount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

		EditUILabelText("txt_popup_set_ok_no_contents" + strPopupCount, null, "script_exit_game");
	}

	private void EH_btn_TouchGirl()
	{
		// Resetting the shared touch time restarts the 30-second rotation comment timer in
		// UpdateComment.
		CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
		CEventControl pEventControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;

		pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.touch));

		DisplayState();
	}

	private void DisplayState()
	{
		// Each call pushes the hide time to 10 seconds from now. The panel is filled only when it
		// becomes visible, so repeated touches keep the values shown first.
		fDisplayStateTime = Time.time + 10f;

		if(bDisplayState == false)
		{
			CUnitControl unit_control = CSingleton<CClient>.It.Control (CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
			CUser p_User = CSingleton<CClient>.It.m_Player;
			// UI 화면 띄워준다
			bDisplayState = true;
			ActiveUI("character_info", true, false);

			string strHP = CLocalization.Get ("script_const_player_HP");

			// Shows base HP as total HP minus added HP, followed by the added HP.
			string strAllHP = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fHP - p_User.m_Info.GetMainPlayer().m_fAddHP).ToString());
			string strAddHP = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fAddHP).ToString());
			EditUILabelText("playHP",  (strHP + " : " + strAllHP +" +" + strAddHP ));

			string strATT = CLocalization.Get ("script_const_attack");
			string strAllATT = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fATK).ToString());
			string strAddATT = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fAddATK).ToString());
			EditUILabelText("txt_character_info_attack", strATT + " : " + strAllATT +" +" + strAddATT);

			string strPDEF = CLocalization.Get ("script_const_shield");
			string strAllPDEF = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fPDEF).ToString());
			EditUILabelText("txt_character_info_defence",  (strPDEF  + " : " + strAllPDEF));

			float fAcc = p_User.m_Info.GetMainPlayer().m_fACC;
			// Accuracy is shown inverted within the MIN_ACC to MAX_ACC range: ACC at MIN_ACC shows
			// 100%, at MAX_ACC 0%, and at the midpoint 50%.
			float fAccP = 100 - ((fAcc - CPlayerInfo.MIN_ACC) / (CPlayerInfo.MAX_ACC - CPlayerInfo.MIN_ACC)) * 100;

			string strAcc = CLocalization.Get("script_const_player_AIM");
			string strAllAcc = Mathf.FloorToInt(fAccP).ToString();
			EditUILabelText("playAim", strAcc + " : "+ strAllAcc + "%");

			string strCri = CLocalization.Get("script_const_player_CRI");
			string strAllCri = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fCRI).ToString());
			EditUILabelText("playCri", strCri+ " + "+ strAllCri + "%");

			string strCriAdd = CLocalization.Get("script_const_player_cri_attack_add");
			string strAllCriAdd = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fCriDamage).ToString());
			EditUILabelText("playCriDamage", strCriAdd+ " + "+ strAllCriAdd);

			string strDEF = CLocalization.Get("script_const_player_attack_reduce");
			string strAllDef = InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fDEF).ToString());
			EditUILabelText("playDamageReduce", strDEF+ " + "+ strAllDef);

			int nWin = p_User.m_Info.m_PVP_Win_Count;
			int nLose = p_User.m_Info.m_PVP_Lose_Count;

			string strPVP = CLocalization.Get("script_const_player_PVP");
			strPVP = strPVP.Replace("%1", nWin.ToString());
			strPVP = strPVP.Replace("%2", nLose.ToString());
			EditUILabelText("playResult", strPVP);

			int nRate = 0;
			// Integer win rate, for example 7 wins and 3 losses gives 70. With no games played it
			// stays 0, which also avoids dividing by zero.
			if((nWin + nLose) > 0)
				nRate = Mathf.FloorToInt((nWin*100) / (nWin + nLose));

			EditUILabelText("playPVP_Rate", nRate.ToString() + "%");

			string strHonor = CLocalization.Get("script_playerinfo_honor");
			EditUILabelText("txt_honor", strHonor);

			// The PVP class is looked up with the same key as the grade display. It supplies the
			// next target score and the current honor.
			CPVPClass cGradeClassData = unit_control.GetPVPClass(p_User.m_Info.m_nLastRankIndex * 10, p_User.m_Info.GetPlayerChapter());
			int nLimitScore = cGradeClassData.m_nPVPUpScore;			// 다음 target
			int nNowScore = cGradeClassData.GetHonor(p_User.m_Info.m_nLastRankIndex * 10);	// 현재 target

			EditUILabelText("playNextHonor", "/ " + InsertComma(nLimitScore.ToString()));
			EditUILabelText("playNowHonor", InsertComma(nNowScore.ToString()));

			// Each accessory slot shows its sprite and stat value. An empty slot hides its sprite
			// and blanks its value label.
			if(p_User.m_Info.GetItemParts(CItemInfo.e_Part.earring) != null)
			{
				EditUISprite("skill_info_earring", p_User.m_Info.GetItemParts(CItemInfo.e_Part.earring).Info.m_szImageName);

				ActiveUI("txt_skill_info_fire", false);
				EditUILabelText("txt_skill_info_fire_value", CalcItemPartStat(p_User.m_Info.GetItemParts(CItemInfo.e_Part.earring), -1, -1, -1) + " +" + InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fEnergyRecharge).ToString()));
			}
			else
			{
				ActiveUI("skill_info_earring", false);
				EditUILabelText("txt_skill_info_fire_value", string.Empty);
			}
			if(p_User.m_Info.GetItemParts(CItemInfo.e_Part.necklace) != null)
			{
				EditUISprite("skill_info_amulet", p_User.m_Info.GetItemParts(CItemInfo.e_Part.necklace).Info.m_szImageName);
				ActiveUI("txt_skill_info_holy", false);
				EditUILabelText("txt_skill_info_holy_value", CalcItemPartStat(p_User.m_Info.GetItemParts(CItemInfo.e_Part.necklace), -1, -1, -1) + " +" + InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fSlow).ToString()));
			}
			else
			{
				ActiveUI("skill_info_amulet", false);
				EditUILabelText("txt_skill_info_holy", "Empty");
				EditUILabelText("txt_skill_info_holy_value", string.Empty);
			}
			if(p_User.m_Info.GetItemParts(CItemInfo.e_Part.ring) != null)
			{
				EditUISprite("skill_info_rings", p_User.m_Info.GetItemParts(CItemInfo.e_Part.ring).Info.m_szImageName);
				ActiveUI("txt_skill_info_light", false);
				EditUILabelText("txt_skill_info_light_value", CalcItemPartStat(p_User.m_Info.GetItemParts(CItemInfo.e_Part.ring), -1, -1, -1) + " +" + InsertComma(Mathf.FloorToInt(p_User.m_Info.GetMainPlayer().m_fHPRecharge).ToString()));
			}
			else
			{
				ActiveUI("skill_info_rings", false);
				EditUILabelText("txt_skill_info_light", "Empty");
				EditUILabelText("txt_skill_info_light_value", string.Empty);
			}
		}
	}

	void UpdateComment()
	{
		// On the first lobby entry the weekly login comment plays, and on a later entry the login
		// comment. Both flags are set together, so each plays once until they are cleared.
		if(!CSingleton<CGlobalUI>.It.m_bWeeklyAttendance)
		{
			CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
			CSingleton<CGlobalUI>.It.m_bWeeklyAttendance = true;
			CSingleton<CGlobalUI>.It.m_bLobbyStart = true;
			CEventControl pEventControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
			pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.loginWeek));
		}
		else if(!CSingleton<CGlobalUI>.It.m_bLobbyStart)
		{
			CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
			CSingleton<CGlobalUI>.It.m_bWeeklyAttendance = true;
			CSingleton<CGlobalUI>.It.m_bLobbyStart = true;
			CEventControl pEventControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
			pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.login));
		}
		else
		{
			// In normal play the idle comments are checked first. A rotation comment then plays
			// every 30 seconds while no comment is in progress.
			UpdateCommentSleep();
			CEventControl pEventControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
			if (!pEventControl.IsProgresComment() && CSingleton<CGlobalUI>.It.fTouchTime + 30 <= Time.time)
			{
				CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
				pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.rotation));
			}
		}
	}

	void UpdateCommentSleep()
	{
		CEventControl pEventControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
		// Windows based on the last touch: 180 to 300 seconds selects min3, 300 to 600 selects
		// min5, and over 600 selects min10. Each is set only when it is not already the current
		// comment; for example, 400 idle seconds selects min5 once.
		float fTouchTime = CSingleton<CInput>.It.GetLastTouchTime();

		if (fTouchTime + 180 <= Time.time && Time.time < fTouchTime + 300)
		{
			if (pEventControl.GetCommentInfo(pEventControl.m_nCurrentCommentIndex).m_eType != stCommentInfo.e_Type.min3)
			{
				CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
				pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.min3));
			}
		}

		if (fTouchTime + 300 <= Time.time && Time.time < fTouchTime + 600)
		{
			if (pEventControl.GetCommentInfo(pEventControl.m_nCurrentCommentIndex).m_eType != stCommentInfo.e_Type.min5)
			{
				CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
				pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.min5));
			}
		}

		if (fTouchTime + 600 < Time.time)
		{
			if (pEventControl.GetCommentInfo(pEventControl.m_nCurrentCommentIndex).m_eType != stCommentInfo.e_Type.min10)
			{
				CSingleton<CGlobalUI>.It.fTouchTime = Time.time;
				pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.min10));
			}
		}
	}

	private void EH_btn_touch_egg()
	{
		CUnitControl unit_control = CSingleton<CClient>.It.Control (CControl.EControlID.CI_UNIT_CONTROL) as CUnitControl;
		int nLevel = unit_control.ExpToLevel(CSingleton<CClient>.It.m_Player.m_Info.m_nExp);

		// Below level 5, touching the egg only opens a popup with the fixed "egg" suffix.
		if(nLevel < 5)
		{
			GameObject eggsml = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_egg_ok"));

			string strPopupCount = "egg";
			AddDynamicUI(eggsml.transform, "Anchor", strPopupCount);

			EditButtonLinkScript("Btt_popup_set_ok" + strPopupCount, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_popup_set_ok" + strPopupCount , "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

			AddPopupUI(eggsml.transform.name);
		}
		else
		{
			// From level 5 the egg and its touch button are removed and the flag is set locally.
			// The server is told, and the popup's OK calls DisplayPetDragon to build the pet.
			RemoveDynamicUI("egg_touch(Clone)");

			GameObject goEgg = GameObject.Find("obj_Egg(Clone)");
			if(goEgg != null)
			{
				RendererEnableUI(string.Empty, false, goEgg);
				Destroy(goEgg);
			}

			CSingleton<CGlobalUI>.It.NGUIPopupSetOk(CLocalization.Get("script_pvp_stage_opened"), null, "DisplayPetDragon", this);
			CSingleton<CClient>.It.m_Player.m_Info.m_bPetDragon = true;
			GameServer.CGameClient gameClient = CSingleton<CNetClient>.It.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
			gameClient.SendC_GS_FLAG_EGG();
		}
	}

	// 펫 드래곤 등장
	private void DisplayPetDragon()
	{
		// Closes the popup, then builds the pet now that the pet dragon flag is set.
		RemovePopupUI();
		MakeUserPet();
	}

	void UpdateLobbyMotion()
	{
		if(m_lstSlotUnit.Count == 0)
			return;

		CVisualControl visualControl = CSingleton<CClient>.It.Control(CControl.EControlID.CI_VISUAL_CONTROL) as CVisualControl;
		CAnimatorController.e_State eAnim = CAnimatorController.e_State.None;
		float fIdleSubState = 0;

		// The visual control decides the motion. None means no change; otherwise the sub-state is
		// set before the state.
		visualControl.UpdateLobbyMotion(ref eAnim, ref fIdleSubState);
		if (CAnimatorController.e_State.None != eAnim)
		{
			m_lstSlotUnit[0].SetAnimSubState(fIdleSubState);

			m_lstSlotUnit[0].SetAnimState(eAnim, false, false);
		}
	}

	public void ReceiveArrowUpdate(int nReceiveArrow)
	{
		if(nReceiveArrow > 0)
		{
			string strReward = CLocalization.Get("script_kakao_receive_arrow");
			// Fills both placeholders with the same arrow count. The popup's OK calls
			// ReceiveArrowFinished.
			strReward = strReward.Replace("%1", nReceiveArrow.ToString());
			strReward = strReward.Replace("%2", nReceiveArrow.ToString());
			CSingleton<CGlobalUI>.It.NGUIPopupSetOk(strReward, null, "ReceiveArrowFinished", this);
		}
	}

	private void ReceiveArrowFinished()
	{
		RemovePopupUI("popup_set_ok(Clone)");
		// Shows the event reward with the values stored by ProcessGS_C_EVENT_REWARD.
		ProcessEventReward(bEventStartPack, nEventStartPackArrow, bOptionReview);
	}

	private void OptionReview()
	{
		RemovePopupUI("popup_set_ok(Clone)");
		// Closes the reward popup, then opens the review popup.
		CSingleton<CGlobalUI>.It.NGUIPopupSetReview (this);
	}

	private void ProcessEventReward(byte bContentType, int nAmount, bool bOption)
	{
		string strReward = CLocalization.Get("script_const_get_reward_item");

		// Cash, gold and life rewards are added to the local player totals straight away and named
		// in the message.
		switch((eContentType)bContentType)
		{
			case eContentType.cash :
				strReward = strReward.Replace("%1", CLocalization.Get("script_const_odin") + " +" + nAmount);
				CSingleton<CClient>.It.m_Player.m_Info.m_nDiamond += nAmount;
				break;
			case eContentType.gold :
				strReward = strReward.Replace("%1", CLocalization.Get("script_const_gold") + " +" + nAmount);
				CSingleton<CClient>.It.m_Player.m_Info.m_nGold += nAmount;
				break;
			case eContentType.life :
				strReward = strReward.Replace("%1", CLocalization.Get("script_const_life") + " +" + nAmount);
				CSingleton<CClient>.It.m_Player.m_Info.m_nLife += nAmount;
				break;
		}

		// Type 0 with the option shows only the review popup. Above 0 with the option, the reward
		// popup's OK leads to the review. Above 0 without it, the reward popup just closes. Type 0
		// without the option shows nothing.
		if(bContentType == 0 && bOption)
		{
			CSingleton<CGlobalUI>.It.NGUIPopupSetReview (this);
		}

		if(bContentType > 0 && bOption)
		{
			CSingleton<CGlobalUI>.It.NGUIPopupSetOk(strReward, null, "OptionReview", this);
		}

		if(bContentType > 0 && !bOption)
		{
			CSingleton<CGlobalUI>.It.NGUIPopupSetOk(strReward, null, "RemovePopupUI", this);
		}
	}
}
