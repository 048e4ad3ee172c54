/*
 * Runs a reward screen in one of two modes, chosen by CGlobalUI.Instance.m_RewardType: a mission
 * reward board (SELECT_REWARD) or a paid or free lottery board (GET_LOTTERYBOARD and
 * PICK_LOTTERY). Start sends the opening request and puts up a waiting popup, and
 * NetworkMessageParser routes each reply to a handler. Each handler rebuilds
 * m_dicLotteryBoardItems from the packet, fills three reel dictionaries and their card grids, and
 * either spins the reels or shows the board at once. LateUpdate drives the reels and the roulette
 * from real elapsed time. The roulette stops on a goal index derived from the server's m_iPickup,
 * and then RewardResultPopup and RemoveResultEffect show the outcome, all sharing m_iPickup, the
 * m_PickLife snapshots and the lock flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.Packet;
using UnityEngine;

public class CRewardUI : CUI
{
	// 로터리 보드 슬롯 인덱스 
	public const byte ROTATION_ACCELERATION = 3;// 속도를 늘려주는 간격
	public const int PANEL_NORMAL_Y = 86;
	/// <summary>
	/// Resting local y of the three reel panels. Reels are reset to it, wrap back to the top
	/// whenever they scroll below it, and snap to it when their timer runs out.
	/// </summary>
	public const int PANEL_DEFAULT_Y = -30;
	public const int ARROW_LEFT_INDEX = 101;
	/// <summary>
	/// Base numbers for the three board columns. Card UI names carry a numeric suffix built from
	/// these: server slot 0 uses 201, slot 1 uses 301 and slot 2 uses 401, so "Background-sel" +
	/// 301 is the highlight of slot 1. Reel dictionaries use the base plus 0 to 5 as keys.
	/// </summary>
	public const int ARROW_CENTER_INDEX = 201;
	public const int ARROW_RIGHT_INDEX = 301;
	public const int ARROW_BOTTOM_INDEX = 401;

	/// <summary>
	/// Reel scroll speed in local units per second of real time. At a 60 fps frame delta of about
	/// 0.0167 a reel moves about 16.7 units.
	/// </summary>
	public const float SLOT_SPEED = 1000.0f;
	/// <summary>
	/// Seconds of constant-speed stepping that the roulette runs before it starts looking for its
	/// goal index.
	/// </summary>
	public const float ROTATION_TIME_DEFAULT = 1.0f;
	/// <summary>
	/// Factor applied to the roulette step interval after each slowing step: 0.08, then 0.1024,
	/// then about 0.131, then about 0.168 seconds, so the highlight visibly decelerates.
	/// </summary>
	public const float ROTATION_ACCELERATION_RATIO = 1.28f;
	/// <summary>
	/// Percent threshold for the rare look. A card whose first option value lies more than 80
	/// percent of the way from the option's min to its max gets the rare marker and an orange
	/// background.
	/// </summary>
	public const float BEST_GRADE_ABILITY = 80.0f;

	bool m_bReceiveRewardComplete;

	stGachaElement.e_GachaRewardType m_GachaRewardType;
	int m_iRewardSlot;
	int m_iRewardGrade;
	int m_iRewardScale;
	/// <summary>
	/// Server slot won by the latest reply, 0 to 2. A negative value means no card was won. It
	/// drives the roulette goal, the slot highlights, the snapshots in m_PickLife0..2 and the
	/// inventory add.
	/// </summary>
	short m_iPickup;
	/// <summary>
	/// Stage id from the SELECT_REWARD reply. It is kept so the remaining mission reward count can
	/// be read again by RewardOnemore, SetRewardBoardPanel and RewardResultPopup.
	/// </summary>
	int m_iRewardClearMapId;
	int m_iPickCount;
	int m_iLotteryCount;
	int m_iSelectIndex;
	float m_fTimerLottery;
	float m_fTimerShuffle;
	float m_fTimerPick;
	/// <summary>
	/// Picks still allowed on the lottery board. It is set from the price table minus the server
	/// pick count when a board arrives, and lowered by one on each successful PICK_LOTTERY reply.
	/// </summary>
	int m_nLeftRewardCount;
	/// <summary>
	/// True when a pick came from the pick button and false when it came from an immediate-buy
	/// popup. The PICK_LOTTERY handler and HideShareUI branch on it.
	/// </summary>
	bool m_bFreeLottery;
	/// <summary>
	/// When true, the next board reply spins the reels, and SetLotteryBoardPanel starts a free pick
	/// by itself and then clears the flag.
	/// </summary>
	bool m_bInitLotterySetting;
	/// <summary>
	/// Type and amount of the non-card reward in the latest reply. A positive value lights the
	/// matching gold, cash or life counter and the boom count on the board.
	/// </summary>
	eContentType m_RewardContentType;
	int m_RewardContentValue;
	/// <summary>
	/// Copies of m_I_Picked for slots 0 to 2, taken before the current pick marks its slot. A zero
	/// for the won slot means the slot was fresh, which the result code treats as a win rather than
	/// a boom.
	/// </summary>
	int m_PickLife0;
	int m_PickLife1;
	int m_PickLife2;
	/// <summary>
	/// Seconds each reel still has to spin. Any value above zero makes UpdateLotteryBoardSlot
	/// scroll that reel.
	/// </summary>
	float m_fTimerLotteryBoardItem1;
	float m_fTimerLotteryBoardItem2;
	float m_fTimerLotteryBoardItem3;
	float m_fLotteryBoardSpeed;
	/// <summary>
	/// realtimeSinceStartup from the previous LateUpdate. The difference gives the frame delta. It
	/// starts at zero, so the first delta is the whole time since startup, but nothing consumes it
	/// then because every spin timer is zero.
	/// </summary>
	float m_fTimeSinceStarted;
	float m_fLotteryBoardPos1;
	float m_fLotteryBoardPos2;
	float m_fLotteryBoardPos3;
	/// <summary>
	/// Reel position in half-cell units, derived from the panel y. Only the third reel's value is
	/// compared across frames, to tick the reel sound.
	/// </summary>
	int m_iLotteryPickTop1;
	int m_iLotteryPickTop2;
	int m_iLotteryPickTop3;
	/// <summary>
	/// Set by SkipShuffle so that a pending LotteryBoardSlot2MixFinished does not schedule a second
	/// panel setup. SetLotteryBoardPanel and RewardResultPopup clear it.
	/// </summary>
	bool m_bNextStep;
	/// <summary>
	/// True from the start of a reel shuffle until a panel setup coroutine runs. The shop buttons
	/// ignore clicks while it is set.
	/// </summary>
	bool m_bLockBoardSetting;
	/// <summary>
	/// True from the start of a pick until the result popup appears. While set, Escape does not
	/// leave the screen, the free-card popup is not offered, the cost and buy labels stop
	/// alternating, and the shop buttons do nothing.
	/// </summary>
	bool m_bEnableTweenLock;
	/// <summary>
	/// True while the roulette is spinning, so Escape can skip straight to the result.
	/// </summary>
	bool m_bLockRoulette;
	/// <summary>
	/// True while the reels shuffle, so Escape can skip the shuffle. Clearing it is also how the
	/// Escape handler stops a roulette skip from running a shuffle skip too.
	/// </summary>
	bool m_bLockShuffleCard;
	/// <summary>
	/// Set once the free-card popup is shown so that Update does not rebuild it every frame. A
	/// successful board or reward reply clears it.
	/// </summary>
	bool m_bEnablePickBtnLock;
	/// <summary>
	/// Time left in the first, constant-speed roulette phase. Once it reaches zero it is held at
	/// 0.0001 until the highlight lands on the goal.
	/// </summary>
	float m_fTimerRoulette1;
	/// <summary>
	/// Index into cfBoardSelectInfos of the highlight that is currently lit.
	/// </summary>
	int m_iRouletteIndex_Outer;
	/// <summary>
	/// Countdown to the next roulette step. It is reset to 0.08 in phase one and grows by
	/// m_fTimerRouletteDeltaUp in phase two.
	/// </summary>
	float m_fTimerRoulette2;
	/// <summary>
	/// Non-zero while the slowing second roulette phase runs. It is never counted down, only set to
	/// 1 when phase two starts and to 0 when the highlight reaches the goal.
	/// </summary>
	float m_fTimerRoulette3;
	/// <summary>
	/// Current phase-two step interval. It is multiplied by ROTATION_ACCELERATION_RATIO after every
	/// step.
	/// </summary>
	float m_fTimerRouletteDeltaUp;
	/// <summary>
	/// Index into cfBoardSelectInfos where the roulette must stop. Even values belong to card slots
	/// and odd values to boom cells.
	/// </summary>
	int m_iRouletteGoalIndex;
	int m_iRouletteIndex_Inner;
	/// <summary>
	/// Makes the scale and colour tweens stop only once during phase one. It is cleared again when
	/// phase two starts.
	/// </summary>
	bool m_bTimerRouletteFinish;
	/// <summary>
	/// Marks which of the three cards alternate between option text and grade display in the
	/// OptionTween loop. CardSetting sets the flags for cards with options, and DisablePickSlot
	/// clears them for taken slots.
	/// </summary>
	bool m_bShowItemOption0;
	bool m_bShowItemOption1;
	bool m_bShowItemOption2;

	/// <summary>
	/// Server board slots keyed 0, 1, 2 and so on, in packet order. The three reel dictionaries,
	/// the prices and the picked state are all read from keys 0 to 2, so a board needs at least
	/// three entries.
	/// </summary>
	Dictionary<int, CLotteryItem> m_dicLotteryBoardItems = new Dictionary<int, CLotteryItem>();
	Dictionary<int, int> m_dicLotteryBoardItemsSkill = new Dictionary<int, int>();
	/// <summary>
	/// Cards of one reel, keyed by column base: base + 0 holds the real server item, base + 1 to
	/// base + 3 hold random display items, and base + 5 holds a random bonus. The keys double as UI
	/// name suffixes in CardSetting. Add throws on a repeated key, so these must be cleared before
	/// SetLotteryBoardSlot refills them.
	/// </summary>
	Dictionary<int, CLotteryItem> m_dicLotteryBoardItems1 = new Dictionary<int, CLotteryItem>();
	Dictionary<int, CLotteryItem> m_dicLotteryBoardItems2 = new Dictionary<int, CLotteryItem>();
	Dictionary<int, CLotteryItem> m_dicLotteryBoardItems3 = new Dictionary<int, CLotteryItem>();

	/// <summary>
	/// Pools of at most ten sound instances each, keyed 0 to 9 in creation order. PlaySound reuses
	/// an idle instance once a pool is full.
	/// </summary>
	public Dictionary<int, AudioSource> m_dicReelSound = new Dictionary<int, AudioSource>();
	public Dictionary<int, AudioSource> m_dicRouletteSound = new Dictionary<int, AudioSource>();

	/// <summary>
	/// Shared generator seeded from the clock ticks. It picks the boom cell icons and the arrow
	/// goal index for a won slot.
	/// </summary>
	static System.Random s_random = new System.Random((int)System.DateTime.Now.Ticks);

	/// <summary>
	/// Twelve roulette highlight objects in ring order. Even indices are arrows and odd indices are
	/// booms. UpdateRoulette ties indices 8 and 10 to slot 0, 0 and 6 to slot 1, and 2 and 4 to
	/// slot 2.
	/// </summary>
	public static readonly string[] cfBoardSelectInfos = new string[] { "arrow_select_T_21", "Boom_select_2", "arrow_select_TR_31", "Boom_select_3", "arrow_select_BR_32", "Boom_select_4", "arrow_select_B_22", "Boom_select_5", "arrow_select_BL_12", "Boom_select_6", "arrow_select_TL_11", "Boom_select_1" };
	/// <summary>
	/// Board arrow and icon objects that SetActiveListArrow, SetTweenerEnableListArrow and
	/// SetTweenerEnableListArrowScaleColor act on as one group.
	/// </summary>
	public static readonly string[] cfObjBoardInfos = new string[] { "arrow_TL_11", "arrow_T_21", "arrow_TR_31", "arrow_BL_12", "arrow_B_22", "arrow_BR_32", "bow_img", "ring_img", "earing_img", "amulet_img", "pet_img ", "gold_img", "armor_img", "arrow_img", "odin_img", "bow_bg_img", "ring_bg_img", "earing_bg_img", "amulet_bg_img", "pet_bg_img", "gold_bg_img", "armor_bg_img", "arrow_bg_img", "odin_bg_img" };
	/// <summary>
	/// Six boom panels. RewardResultPopup indexes them with boom cell number minus one, so cell 1
	/// maps to entry 0.
	/// </summary>
	public static readonly string[] cfObjBoomInfos = new string[] { "Boom_panel_TL", "Boom_panel_TR", "Boom_panel_R", "Boom_panel_BR", "Boom_panel_BL", "Boom_panel_L" };
	/// <summary>
	/// Per-cell objects of the six boom cells: count labels, then three icon families, each
	/// numbered 1 to 6. StartRoulette shows one random icon per cell.
	/// </summary>
	public static readonly string[] cfObjBoomIconInfos = new string[] { "result_count_1", "result_count_2", "result_count_3", "result_count_4", "result_count_5", "result_count_6", "arrow_img_1", "arrow_img_2", "arrow_img_3", "arrow_img_4", "arrow_img_5", "arrow_img_6", "odin_img_1", "odin_img_2", "odin_img_3", "odin_img_4", "odin_img_5", "odin_img_6", "gold_img_1", "gold_img_2", "gold_img_3", "gold_img_4", "gold_img_5", "gold_img_6" };

	void Awake()
	{
		// The scene name is set before the client and the UI are initialised.
		m_strSceneName = CDefine.ksRewardFileName;
		CClient.Instance.Init();
		InitUI();
		Init3DUI();
	}

	void Start()
	{
		// Picks the opening request by mode. Mission requests the reward for the current stage,
		// PVP and GACHA request the lottery board, and any other type sends nothing but still gets
		// the waiting popup below.
		CGameClient _gameClient = (CGameClient)CNetClient.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);

		CGlobalUI.E_REWARD_TYPE rewardType = CGlobalUI.Instance.m_RewardType;
		switch (rewardType)
		{
		case CGlobalUI.E_REWARD_TYPE.REWARD_MISSION:
			{
				ActiveUI("Btt_pick", false, true);
				EditUILabelText("price_pick_00", string.Empty);
				EditUILabelText("pick_count_00", null, "script_remain_point");
				EditUILabelText("txt_tag", null, "lottery_txt_tag");
				// Stage from gameInfo, with zeros for the two other arguments. EH_btn_OnceMore and
				// EH_btn_Reset_RewardCard send the same request again.
				_gameClient.SendC_GS_SELECT_REWARD(CClient.Instance.gameInfo.m_gameStage, 0, 0);
			}
			break;

		case CGlobalUI.E_REWARD_TYPE.REWARD_PVP:
		case CGlobalUI.E_REWARD_TYPE.REWARD_GACHA:
			{
				bool bFreeCardSetting = false;
				// The free shuffle is due once the stored lottery date lies in the past. The flag
				// then makes the board reply spin the reels and start a free pick.
				if (CClient.Instance.userData.userInfo.m_LotteryDate.Ticks < System.DateTime.Now.Ticks)
				{
					bFreeCardSetting = true;
				}
				EditUILabelText("pick_count_00", null, "lottery_pick_count_00");
				EditUILabelText("txt_tag", null, "script_lottery_shop_title");
				_gameClient.SendC_GS_GET_LOTTERYBOARD(false);
				m_bInitLotterySetting = bFreeCardSetting;
			}
			break;
		}

		ActiveUI("txt_reward_count", false, true);
		RemovePopupUI();
		// Waiting popup shown until a reply handler closes it through EH_btn_popup_empty.
		// WaitForCloseEmpty is started by name with 10 as its argument.
		CGlobalUI.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);

		ActiveUI("Pick_stage", false, true);
		ActiveUI("Pick_count", true, true);

		// Two self-repeating loops that last as long as the scene: every second OptionTween
		// switches card option text against grade display, and BuyTween switches cost against the
		// buy label.
		StartCoroutine(OptionTween(1.0f));
		StartCoroutine(BuyTween(1.0f));
	}

	void Update()
	{
		CClient.Instance.Update();
		UpdateUI();

		#region < Input Key >
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape does nothing at all while a share or result popup is open, so it cannot leave
			// the scene or skip anything behind them.
			if (IsExistPopUIName("popup_share_result(Clone)") ||
				IsExistPopUIName("popup_share_reward(Clone)") ||
				IsExistPopUIName("popup_lotto_result(Clone)")
			)
			{
				return;
			}

			CGlobalUI.E_REWARD_TYPE rewardType = CGlobalUI.Instance.m_RewardType;
			if (rewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
			{
				// Lottery mode leaves the scene on Escape only when no result popup is open, the
				// base class has no escape handling pending and no pick is running.
				if (IsExistPopUIName("popup_lotto_result(Clone)") == false && ExistProcessEscape() == false && m_bEnableTweenLock == false)
				{
					EH_btn_GoBack();
				}
			}

			if (m_bLockRoulette)
			{
				// Clearing the shuffle lock first keeps one key press from skipping both the
				// roulette and a shuffle.
				m_bLockShuffleCard = false;
				SkipRoulette();
			}

			if (m_bLockShuffleCard)
			{
				SkipShuffle();
			}
		}
		#endregion

		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			// Countdown to the next free shuffle. For a date 1 h 2 min 5 s ahead the label reads
			// "01:02:05". Days are not shown, because only Hours, Minutes and Seconds are
			// formatted.
			System.TimeSpan ts = CClient.Instance.userData.userInfo.m_LotteryDate.Subtract(System.DateTime.Now);
			string strTimer = string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);

			if (CClient.Instance.userData.userInfo.m_LotteryDate.Ticks < System.DateTime.Now.Ticks)
			{
				EditUILabelText("pick_count_num_00", "00:00:00");

				// Offers the free shuffle once, only when no waiting popup is up and no pick is
				// running. OK calls ResultPopupResetBoard, and m_bEnablePickBtnLock keeps the
				// popup from being rebuilt on the following frames.
				if (IsExistPopUIName("popup_set_empty(Clone)") == false && m_bEnableTweenLock == false && m_bEnablePickBtnLock == false)
				{
					m_bEnablePickBtnLock = true;
					RemovePopupUI();
					string strMessage = "Free card shuffling has been activated.\nProceed with the card shuffling.";
					string anchorId = PopupUICount().ToString();
					CGlobalUI.Instance.NGUIPopupSetOk(strMessage, anchorId, "ResultPopupResetBoard", this);
				}
			}
			else
			{
				EditUILabelText("pick_count_num_00", strTimer);
			}
		}
	}

	void LateUpdate()
	{
		// Real time is used so that the reels and the roulette run at the same speed whatever
		// Time.timeScale is. At 30 fps the delta is about 0.033 s.
		float fElapsedTime = Time.realtimeSinceStartup - m_fTimeSinceStarted;
		m_fTimeSinceStarted = Time.realtimeSinceStartup;

		// Each reel grid is told to lay out its children again on every frame, so cards added or
		// removed by CardSetting and ClearGridElement settle into place.
		if (GetUI("itempack1_grid") != null)
		{
			((UIGrid)GetUI("itempack1_grid")).repositionNow = true;
		}

		if (GetUI("itempack2_grid") != null)
		{
			((UIGrid)GetUI("itempack2_grid")).repositionNow = true;
		}

		if (GetUI("itempack3_grid") != null)
		{
			((UIGrid)GetUI("itempack3_grid")).repositionNow = true;
		}

		// Reels are advanced before the roulette. The two use separate timers and do not interact
		// within a frame.
		UpdateLotteryBoardSlot(fElapsedTime);
		UpdateRoulette(fElapsedTime);
	}

	// 룰렛 멈추라는 명령이 떨어졌을 때, 몇 번째에서 멈추든 떨어진 시점에서 가장 가까운 타점의 룰렛에 하이라이트 켜졌으면
	// 바로 결과팝업 뜨게 해야함
	void SkipRoulette()
	{
		// Zeroing both phase timers makes UpdateRoulette stop at once. The highlight then jumps
		// from its current index straight to the goal.
		m_fTimerRoulette1 = 0.0f;   m_fTimerRoulette3 = 0.0f;
		m_bTimerRouletteFinish = false;
		m_bLockRoulette = false;

		ActiveUI(cfBoardSelectInfos[m_iRouletteIndex_Outer], false, true);
		ActiveUI(cfBoardSelectInfos[m_iRouletteGoalIndex], true, true);

		// Highlights the column of the won slot, or no column when m_iPickup is negative, matching
		// what the normal stop in UpdateRoulette shows.
		if (m_iPickup < 0)
		{
			ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
		}
		if (m_iPickup == 0)
		{
			ActiveUI("Background-sel" + ARROW_CENTER_INDEX, true, true);
			ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
		}
		if (m_iPickup == 1)
		{
			ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, true, true);
			ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
		}
		if (m_iPickup == 2)
		{
			ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, true, true);
		}

		// Zero delay, so the result popup is built on the next coroutine step.
		StartCoroutine(RewardResultPopup(0.0f));
	}

	// 셔플 중단
	void SkipShuffle()
	{
		// Set first so that a LotteryBoardSlot2MixFinished already waiting does not schedule a
		// second panel setup.
		m_bNextStep = true;
		m_bLockShuffleCard = false;

		// Puts all three reels back at rest and zeroes their timers, so UpdateLotteryBoardSlot
		// stops moving them on the next frame.
		InitLotteryBoardSlot();
		CGlobalUI.E_REWARD_TYPE type = CGlobalUI.Instance.m_RewardType;
		if (type == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			StartCoroutine(SetRewardBoardPanel(0.5f));
		}
		else if (type == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			StartCoroutine(SetLotteryBoardPanel(0.5f));
		}
	}

	/// <summary>
	/// Removes every descendant of a grid, inactive ones included, whose name contains the pattern.
	/// Each component reports the name of its GameObject, so RemoveDynamicUI can be called more
	/// than once for the same name. A missing grid is ignored.
	/// </summary>
	void ClearGridElement(string gridName, string pattern)
	{
		Component componentGrid = GetUI(gridName);
		if (componentGrid != null)
		{
			Component[] comps = componentGrid.GetComponentsInChildren<Component>(true);
			foreach (Component comp in comps)
			{
				if (comp.name.Contains(pattern))
				{
					RemoveDynamicUI(comp.name);
				}
			}
		}
	}

	#region < Buy Immediately Item >
	public override void NetworkMessageParser(CGamePacket.SUB pksSUB, PKS_PACKET pksPacket)
	{
		// Only these three replies are handled here. Any other SUB value falls through with no
		// effect.
		switch (pksSUB)
		{
		case CGamePacket.SUB.GS_C_SELECT_REWARD:
			ProcessGS_C_SELECT_REWARD(pksPacket as CGamePacket.GS_C_SELECT_REWARD);
			break;

		case CGamePacket.SUB.GS_C_PICK_LOTTERY:
			ProcessGS_C_PICK_LOTTERY(pksPacket as CGamePacket.GS_C_PICK_LOTTERY);
			break;

		case CGamePacket.SUB.GS_C_GET_LOTTERYBOARD:
			ProcessGS_C_GET_LOTTERYBOARD(pksPacket as CGamePacket.GS_C_GET_LOTTERYBOARD);
			break;
		}
	}

	void ProcessGS_C_SELECT_REWARD(CGamePacket.GS_C_SELECT_REWARD rcvPakcet)
	{
		// The waiting popup is closed before the error check, so a failed request does not leave
		// it on screen.
		EH_btn_popup_empty();

		// On any error code the handler returns with the board, the currencies and the pickup left
		// as they were.
		if (rcvPakcet.sError != (short)CDefine.ErroCode_Result.ERR_SUCCESS)
		{
			// Notice.
			switch (rcvPakcet.sError)
			{
			default:
				break;
			}

			return;
		}

		// From here the old board is thrown away, because SetLotteryBoardSlot uses Add and would
		// throw on keys left from the previous board.
		RemovePopupUI();
		m_bEnablePickBtnLock = false;

		m_dicLotteryBoardItems.Clear();
		m_dicLotteryBoardItems1.Clear();
		m_dicLotteryBoardItems2.Clear();
		m_dicLotteryBoardItems3.Clear();

		ActiveUI("itempack00", false, true);
		ActiveUI("itempack01", true, true);
		ActiveUI("itempack02", true, true);
		ActiveUI("itempack03", true, true);
		EditUILabelText("Label_pick_00", null, "script_pick_it");
		EditButtonLinkFunction("Btt_pick", "EH_btn_RewardStart", UIButtonMessage.Trigger.OnClick);

		// Old cards are removed from the grids so that CardSetting creates fresh ones under the
		// same names.
		ClearGridElement("itempack1_grid", "inven_armor");
		ClearGridElement("itempack2_grid", "inven_armor");
		ClearGridElement("itempack3_grid", "inven_armor");

		// Item 구성
		int j = 0;
		int k = 0;
		// Two cursors walk two packet arrays beside the box list: k advances through
		// lottery_win_item for card categories and j through GameConst_BonusCost for all others.
		// For box categories weapon, gold, armor the cards take items 0 and 1 and the gold takes
		// bonus cost 0.
		for (int i = 0; i < rcvPakcet.Lottery_Box.array.Length; i++)
		{
			CLotteryItem item = new CLotteryItem();
			item.m_I_ContentsPart = rcvPakcet.Lottery_Box.array[i].n;
			switch (item.m_ContentsCategory)
			{
			case eContentType.weapon:
			case eContentType.armor:
			case eContentType.skill:
			case eContentType.weapon_costume:
			case eContentType.armor_costume:
			case eContentType.pet:
			{
				item.m_Item = new CItem(rcvPakcet.lottery_win_item.array[k]);
				k++;
			}
			break;

			default:
			{
				item.m_I_BonusCost = rcvPakcet.GameConst_BonusCost.array[j].n;
				j++;
			}
			break;
			}

			m_dicLotteryBoardItems.Add(i, item);
		}

		// The remaining reward count of the cleared stage is updated from the reply, and the label
		// is then read back through GetClearMapReward rather than taken from the packet.
		if (CClient.Instance.userData.userInfo.m_dicClearMapInfo.ContainsKey(rcvPakcet.GameConst_ClearStageId.n))
		{
			stClearMapInfo clearMap = CClient.Instance.userData.userInfo.m_dicClearMapInfo[rcvPakcet.GameConst_ClearStageId.n];
			clearMap.m_iRewardCount = rcvPakcet.GameConst_PointRemain.n;
			CClient.Instance.userData.userInfo.UpdateClearMapInfo(clearMap);

			m_iRewardClearMapId = rcvPakcet.GameConst_ClearStageId.n;
			int iRemainCount = CClient.Instance.userData.userInfo.GetClearMapReward(m_iRewardClearMapId);
			EditUILabelText("pick_count_num_00", iRemainCount.ToString());
		}

		// Player currencies and level are copied from the reply, replacing whatever the client
		// held.
		CClient.Instance.userData.userInfo.m_I_LIFE = rcvPakcet.m_I_LIFE.n;
		CClient.Instance.userData.userInfo.m_I_CASH = rcvPakcet.m_I_CASH.n;
		CClient.Instance.userData.userInfo.m_I_GOLD = rcvPakcet.m_I_GOLD.n;
		CClient.Instance.userData.userInfo.m_I_LIFE_TIME = rcvPakcet.m_I_LIFE_TIME.n;
		CClient.Instance.userData.userInfo.m_I_EXP = rcvPakcet.m_I_EXP.n;
		CClient.Instance.userData.userInfo.m_I_LEVEL = rcvPakcet.m_I_LEVEL.n;

		// item pick
		m_bReceiveRewardComplete = true;
		// m_iPickup, the reward type and the reward value stay as shared state for the roulette
		// and result popup that follow.
		m_iPickup = rcvPakcet.Pickup.n;
		m_RewardContentType = (eContentType)rcvPakcet.eContentType.n;
		m_RewardContentValue = rcvPakcet.eContentValue.n;

		long lUniqueID = rcvPakcet.nDBItemUniqueID.n;
		// Only a won slot with a real database id gets that id, goes into the inventory and is
		// kept for screenshot sharing. The save that follows persists it.
		if (((m_iPickup >= 0) && (lUniqueID > 0)))
		{
			if (m_dicLotteryBoardItems[m_iPickup] != null)
			{
				if (m_dicLotteryBoardItems[m_iPickup].m_Item != null)
				{
					m_dicLotteryBoardItems[m_iPickup].m_Item.m_uniqueID = lUniqueID;
					CClient.Instance.userData.userInfo.AddItem(m_dicLotteryBoardItems[m_iPickup].m_Item);
				}
			}

			// 보상 받은 아이템. 스크린샷 공유를 위해 key 값 저장.
			CGlobalUI.Instance.m_RewardItemShareList.Add(CGlobalUI.Instance.m_RewardItemShareList.Count, lUniqueID.ToString());

			CFileControl fileControl = (CFileControl)CClient.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
			fileControl.SaveFile();
		}

		// Rank and remaining count are read for the game's current stage, which can differ from
		// the stage id the reply carried.
		int iRewardCount = CClient.Instance.userData.userInfo.GetClearMapReward(CClient.Instance.gameInfo.m_gameStage);
		CUnitControl.e_Rank iRank = CClient.Instance.userData.userInfo.GetClearMapRank(CClient.Instance.gameInfo.m_gameStage);
		int iRankIndex = (int)iRank;

		ActiveUI("reward_lottery_set", false, false);
		// Reward points are drawn only for ranks from platinum up. EffectRewardPoint also returns
		// early for rank indices below 4.
		if (iRank >= CUnitControl.e_Rank.GRADE_PLATINUM)
		{
			EffectRewardPoint(iRankIndex, iRewardCount);
		}

		// Mission mode always spins the reels after a reward reply. It has no direct-display path
		// like the lottery board handler.
		InitLotteryBoardSlot();
		SetLotteryBoardSlot(1);
		SetLotteryBoardSlot(2);
		SetLotteryBoardSlot(3);
		StartLotteryBoardSlot();
	}

	void ProcessGS_C_PICK_LOTTERY(CGamePacket.GS_C_PICK_LOTTERY rcvPakcet)
	{
		EH_btn_popup_empty();

		// Same error handling as the other handlers: popup closed, state untouched.
		if (rcvPakcet.sError != (short)CDefine.ErroCode_Result.ERR_SUCCESS)
		{
			// Notice.
			switch (rcvPakcet.sError)
			{
			default:
				break;
			}

			return;
		}

		ActiveUI("price_pick_00", true, true);
		ActiveUI("price_pick_img_00", true, true);

		EditUILabelText("Label_pick_00", null, "script_pick_it");
		EditButtonLinkFunction("Btt_pick", "EH_btn_RewardStart", UIButtonMessage.Trigger.OnClick);

		CClient.Instance.userData.userInfo.m_I_LIFE = rcvPakcet.m_I_LIFE.n;
		CClient.Instance.userData.userInfo.m_I_CASH = rcvPakcet.m_I_CASH.n;
		CClient.Instance.userData.userInfo.m_I_GOLD = rcvPakcet.m_I_GOLD.n;
		CClient.Instance.userData.userInfo.m_I_LIFE_TIME = rcvPakcet.m_I_LIFE_TIME.n;

		m_bReceiveRewardComplete = true;
		// m_iPickup is the slot the server awarded, which need not be the slot that was asked for.
		m_iPickup = rcvPakcet.m_iPickup.n;
		--m_nLeftRewardCount;

		m_RewardContentType = (eContentType)rcvPakcet.eContentType.n;
		m_RewardContentValue = rcvPakcet.eContentValue.n;

		// 슬롯 표시용. 다른 슬롯 OPEN 전. 리워드 0이 뜰 수 있으므로...
		m_PickLife0 = m_dicLotteryBoardItems[0].m_I_Picked;
		// The snapshots must be taken before the won slot is marked below, otherwise a fresh slot
		// would read as already taken and the result would show "Boom!".
		m_PickLife1 = m_dicLotteryBoardItems[1].m_I_Picked;
		m_PickLife2 = m_dicLotteryBoardItems[2].m_I_Picked;

		if (m_iPickup == 0)
		{
			m_dicLotteryBoardItems[0].m_I_Picked = 1;
		}
		if (m_iPickup == 1)
		{
			m_dicLotteryBoardItems[1].m_I_Picked = 1;
		}
		if (m_iPickup == 2)
		{
			m_dicLotteryBoardItems[2].m_I_Picked = 1;
		}

		// A pick-button request goes straight into the roulette with the close, reset and buy
		// buttons disabled. An immediate buy skips the roulette and shows the purchase message.
		if (m_bFreeLottery == true)
		{
			ActiveUI("Btt_close", false, true);
			SetUIButtonEnabled("Btt_reset_now_00", false, true);
			SetUIButtonEnabled("Btt_buy_now_00", false, true);
			SetUIButtonEnabled("Btt_buy_now_02", false, true);
			SetUIButtonEnabled("Btt_buy_now_03", false, true);
			EH_btn_RewardStart_Start();
		}
		else
		{
			// Immediate buy: the won slot is greyed out by DisablePickSlot at once, since it was
			// marked picked above.
			CGlobalUI.Instance.SetMainUI(this);

			int nImageUiIndex = 0;

			if (m_iPickup == 0)
			{
				nImageUiIndex = ARROW_CENTER_INDEX;
			}
			if (m_iPickup == 1)
			{
				nImageUiIndex = ARROW_RIGHT_INDEX;
			}
			if (m_iPickup == 2)
			{
				nImageUiIndex = ARROW_BOTTOM_INDEX;
			}

			GetActiveUI("item_rare" + nImageUiIndex);

			ShowImmediatelyBuyItem();
			DisablePickSlot();
		}

		// Same inventory add as in the reward handler. It runs after the branch above, so on the
		// free path it happens while the roulette is already running.
		long lUniqueID = rcvPakcet.nDBItemUniqueID.n;
		if (((m_iPickup >= 0) && (lUniqueID > 0)))
		{
			if (m_dicLotteryBoardItems[m_iPickup] != null)
			{
				if (m_dicLotteryBoardItems[m_iPickup].m_Item != null)
				{
					m_dicLotteryBoardItems[m_iPickup].m_Item.m_uniqueID = lUniqueID;
					CClient.Instance.userData.userInfo.AddItem(m_dicLotteryBoardItems[m_iPickup].m_Item);
				}
			}

			// 보상 받은 아이템. 스크린샷 공유를 위해 key 값 저장.
			CGlobalUI.Instance.m_RewardItemShareList.Add(CGlobalUI.Instance.m_RewardItemShareList.Count, lUniqueID.ToString());

			CFileControl fileControl = (CFileControl)CClient.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
			fileControl.SaveFile();
		}
	}

	void ProcessGS_C_GET_LOTTERYBOARD(CGamePacket.GS_C_GET_LOTTERYBOARD rcvPakcet)
	{
		// Closes the waiting popup and returns early on error, like the other handlers.
		EH_btn_popup_empty();

		if (rcvPakcet.sError != (short)CDefine.ErroCode_Result.ERR_SUCCESS)
		{
			// Notice.
			switch (rcvPakcet.sError)
			{
			default:
				break;
			}

			return;
		}

		RemovePopupUI();
		m_bEnablePickBtnLock = false;

		m_dicLotteryBoardItems.Clear();

		ActiveUI("itempack00", false, true);
		ActiveUI("itempack01", true, true);
		ActiveUI("itempack02", true, true);
		ActiveUI("itempack03", true, true);

		m_dicLotteryBoardItems1.Clear();
		m_dicLotteryBoardItems2.Clear();
		m_dicLotteryBoardItems3.Clear();

		ClearGridElement("itempack1_grid", "inven_armor");
		ClearGridElement("itempack2_grid", "inven_armor");
		ClearGridElement("itempack3_grid", "inven_armor");

		// Item 구성
		int j = 0;
		int k = 0;
		// The player chapter selects the price and type-rate rows used for pick prices and card
		// costs.
		int iPlayer_chp = CClient.Instance.userData.userInfo.GetPlayerChapter();

		CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));

		// Same item build as in the reward handler, plus each slot's picked state, which
		// DisablePickSlot and the BuyTween loop read.
		for (int i = 0; i < rcvPakcet.Lottery_Box.array.Length; i++)
		{
			CLotteryItem item = new CLotteryItem();
			item.m_I_Picked = rcvPakcet.Lottery_Pick.array[i].n;
			item.m_I_ContentsPart = rcvPakcet.Lottery_Box.array[i].n;
			switch (item.m_ContentsCategory)
			{
			case eContentType.weapon:
			case eContentType.armor:
			case eContentType.skill:
			case eContentType.weapon_costume:
			case eContentType.armor_costume:
			case eContentType.pet:
				{
					item.m_Item = new CItem(rcvPakcet.lottery_win_item.array[k]);
					k++;
				}
				break;

			default:
				{
					item.m_I_BonusCost = rcvPakcet.GameConst_BonusCost.array[j].n;
					j++;
				}
				break;
			}

			m_dicLotteryBoardItems.Add(i, item);
		}

		CLotteryPrice clotteryPrice = itemControl.GetLotteryPrice(iPlayer_chp);

		// 각각을 뽑았는지 체크해서 가격 계산
		int iLotteryCount = clotteryPrice.m_iLotteryCount - rcvPakcet.PickCount.n;
		// Picks left: table count minus picks the server reports. With a table count of 5 and
		// PickCount 2, three picks remain.
		m_nLeftRewardCount = iLotteryCount;
		// Price of the next pick rises by the coupon amount per pick already made. With
		// m_iFreeLimitCount 0, coupon 10 and PickCount 2 the label reads 20, and a total of 0
		// shows the localized free text.
		int limitFreeCount = clotteryPrice.m_iFreeLimitCount + clotteryPrice.m_iDailyFreeCouponCnt * rcvPakcet.PickCount.n;
		EditUILabelText("pick_count_num_00", iLotteryCount.ToString());
		EditUILabelText("price_pick_00", (limitFreeCount == 0) ? CLocalization.Get("script_price_free", true) : limitFreeCount.ToString());
		EditUILabelText("price_reset_00", clotteryPrice.m_iResetPrice.ToString());

		// With picks left the button starts a pick. With none it returns to the lottery scene
		// through GachaFinish.
		if (m_nLeftRewardCount > 0)
		{
			ActiveUI("price_pick_00", true, true);
			ActiveUI("price_pick_img_00", true, true);
			EditUILabelText("Label_pick_00", null, "script_pick_it");
			EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
			ActiveUI("price_pick_00", false, true);
			ActiveUI("price_pick_img_00", false, true);
			EditUILabelText("Label_pick_00", null, "script_return_to_main");
			EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
		}

		// 서버에서 내려오는 리셋 시간으로 보정
		System.DateTime refreshResetTime = System.DateTime.Now.AddSeconds(rcvPakcet.Lottery_RefreshTime.n);
		// The reset time is rebuilt from the local clock plus the server's remaining seconds, so
		// the countdown in Update follows the server.
		CClient.Instance.userData.userInfo.m_LotteryDate = refreshResetTime;
		CClient.Instance.userData.userInfo.m_I_CASH = rcvPakcet.m_I_CASH.n;
		CClient.Instance.userData.userInfo.m_I_GOLD = rcvPakcet.m_I_GOLD.n;

		CGlobalUI.Instance.SetMainUI(this);

		// Reels are rebuilt on every board reply. They spin only when a free shuffle or a free
		// coupon is pending, and otherwise SetLotteryBoardPanel shows the board at once.
		InitLotteryBoardSlot();
		SetLotteryBoardSlot(1);
		SetLotteryBoardSlot(2);
		SetLotteryBoardSlot(3);

		if (m_bInitLotterySetting || CClient.Instance.userData.userInfo.m_bGetLotteryFreeCoupon)
		{
			StartLotteryBoardSlot();
			// The coupon flag is used up once the spin it triggered has started.
			CClient.Instance.userData.userInfo.m_bGetLotteryFreeCoupon = false;
		}
		else
		{
			StartCoroutine(SetLotteryBoardPanel(0));
		}

		((UIGrid)GetUI("itempack1_grid")).repositionNow = true;
		((UIGrid)GetUI("itempack2_grid")).repositionNow = true;
		((UIGrid)GetUI("itempack3_grid")).repositionNow = true;

		// Cost labels for the three slots. Only weapon, armor and skill cards are priced through
		// GetItemPrice. Every other category, costumes and pets included, shows the type-rate
		// weight at its content part index, the same figure EH_btn_ImmediatelyBuy charges.
		for (int i = 0; i < 3; i++)
		{
			switch (m_dicLotteryBoardItems[i].m_ContentsCategory)
			{
			case eContentType.weapon:
			case eContentType.armor:
			case eContentType.skill:
				{
					CItem item = m_dicLotteryBoardItems[i].m_Item;
					if (item != null)
					{
						CItemPrice itemPrice = itemControl.GetItemPrice(item.m_iGrade, item.m_iGrowLevel, item.m_iEvolution);
						if (itemPrice != null)
						{
							int nImageUiIndex = 0;

							if (i == 0)
							{
								nImageUiIndex = ARROW_CENTER_INDEX;
							}
							if (i == 1)
							{
								nImageUiIndex = ARROW_RIGHT_INDEX;
							}
							if (i == 2)
							{
								nImageUiIndex = ARROW_BOTTOM_INDEX;
							}

							EditUILabelText(string.Concat("txt_cost", nImageUiIndex),
											InsertComma(itemPrice.GetLotteryCash(item.m_iSlotID).ToString()));
						}
					}
				}
				break;

			default:
				{
					CLotteryTypeRate[] typeRate = itemControl.GetLotteryTypeRate(iPlayer_chp);
					if (typeRate != null)
					{
						int nImageUiIndex = 0;

						if (i == 0)
						{
							nImageUiIndex = ARROW_CENTER_INDEX;
						}
						if (i == 1)
						{
							nImageUiIndex = ARROW_RIGHT_INDEX;
						}
						if (i == 2)
						{
							nImageUiIndex = ARROW_BOTTOM_INDEX;
						}

						EditUILabelText(string.Concat("txt_cost", nImageUiIndex),
										InsertComma(typeRate[m_dicLotteryBoardItems[i].m_I_ContentsPart].m_type_weight.ToString()));
					}
				}
				break;
			}
		}

		// Slots the server already reports as picked are greyed out straight after the board is
		// drawn.
		DisablePickSlot();
	}

	void DisablePickSlot()
	{
		// Keys 0 to 2 map to the column bases. A picked entry with any higher key would be handled
		// under suffix 0.
		foreach (int key in m_dicLotteryBoardItems.Keys)
		{
			if (m_dicLotteryBoardItems[key].m_I_Picked == 1)
			{
				int nImageUiIndex = 0;
				if (key == 0)
				{
					nImageUiIndex = ARROW_CENTER_INDEX;
				}
				if (key == 1)
				{
					nImageUiIndex = ARROW_RIGHT_INDEX;
				}
				if (key == 2)
				{
					nImageUiIndex = ARROW_BOTTOM_INDEX;
				}

				// Clearing the option flag takes the taken card out of the OptionTween loop, so
				// its hidden labels are not switched back on.
				if (nImageUiIndex == ARROW_CENTER_INDEX)
				{
					m_bShowItemOption0 = false;
				}
				if (nImageUiIndex == ARROW_RIGHT_INDEX)
				{
					m_bShowItemOption1 = false;
				}
				if (nImageUiIndex == ARROW_BOTTOM_INDEX)
				{
					m_bShowItemOption2 = false;
				}

				ActiveUI("panel_cash" + nImageUiIndex, false, true);
				ActiveUI("panel_cash_count" + nImageUiIndex, false, true);
				ActiveUI("txt_item_Rarity" + nImageUiIndex, false, true);
				ActiveUI("image_grade" + nImageUiIndex, false, true);
				ActiveUI("txt_item_lv" + nImageUiIndex, false, true);
				ActiveUI("txt_item_g_num" + nImageUiIndex, false, true);
				ActiveUI("img_chapter_bg" + nImageUiIndex, false, true);
				ActiveUI("txt_item_g" + nImageUiIndex, false, true);
				ActiveUI("txt_item_stat" + nImageUiIndex, false, true);
				ActiveUI("txt_item_option" + nImageUiIndex, false, true);
				ActiveUI("Background-sel" + nImageUiIndex, false, true);
				ActiveUI("Background-in" + nImageUiIndex, false, true);
				// The disabled overlay is shown and the card button is unbound, so a taken slot
				// cannot open a buy popup.
				ActiveUI("Panel_disable" + nImageUiIndex, true, true);
				EditUILabelText("txt_disable" + nImageUiIndex, CLocalization.Get("script_text_rewarded", false));
				EditButtonLinkScript("Btt_inven" + nImageUiIndex, this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_inven" + nImageUiIndex, string.Empty, UIButtonMessage.Trigger.OnClick);
			}
		}
	}
	// 무료 뽑기 갱신 버튼(팝업)
	void EH_btn_Reset_RewardCard()
	{
		ActiveUI("txt_reward_count", false, true);

		// The reset price is checked against cash only while the free shuffle is not yet due. Once
		// the date has passed the reset goes ahead even without enough cash.
		CUserInfo userInfo = CClient.Instance.userData.userInfo;
		int iPlayer_chp = userInfo.GetPlayerChapter();

		CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));
		CLotteryPrice clotteryPrice = itemControl.GetLotteryPrice(iPlayer_chp);

		if (userInfo.m_I_CASH < clotteryPrice.m_iResetPrice)
		{
			// 무료 슬롯 머신일 땐 캐쉬가 없더라도 정상 작동
			if (CClient.Instance.userData.userInfo.m_LotteryDate.Ticks > System.DateTime.Now.Ticks)
			{
				// 이상한 경로를 통해 버튼이 눌렸을 때 예외처리
				OpenNeedCashPopup();
				return;
			}
		}

		CGameClient _gameClient = (CGameClient)CNetClient.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		CGlobalUI.E_REWARD_TYPE type = CGlobalUI.Instance.m_RewardType;
		// Lottery mode asks for a fresh board and sets m_bInitLotterySetting so the reply spins
		// the reels and starts a free pick. Mission mode asks for a new reward instead.
		if (type == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			_gameClient.SendC_GS_GET_LOTTERYBOARD(true);
			m_bInitLotterySetting = true;
		}
		else if (type == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			ActiveUI("Btt_pick", false, true);
			m_dicLotteryBoardItemsSkill.Clear();
			_gameClient.SendC_GS_SELECT_REWARD(CClient.Instance.gameInfo.m_gameStage, 0, 0);
		}
		RemovePopupUI();
		CGlobalUI.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}

	// 무료 뽑기 갱신 버튼(Chapter 선정 후)
	void EH_btn_Reset_GachaCard()
	{
		ActiveUI("txt_reward_count", false, true);

		int iPlayer_chp = CClient.Instance.userData.userInfo.GetPlayerChapter();

		CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));
		CLotteryPrice clotteryPrice = itemControl.GetLotteryPrice(iPlayer_chp);

		// 각각을 뽑았는지 체크해서 가격 계산
		int iLotteryCount = clotteryPrice.m_iLotteryCount - m_nLeftRewardCount;
		// The label is computed from local state, without waiting for a server reply.
		int limitFreeCount = clotteryPrice.m_iFreeLimitCount + clotteryPrice.m_iDailyFreeCouponCnt * iLotteryCount;

		ActiveUI("price_pick_00", true, true);
		ActiveUI("price_pick_img_00", true, true);
		EditUILabelText("price_pick_00", (limitFreeCount == 0) ? CLocalization.Get("script_price_free", true) : limitFreeCount.ToString());
		EditUILabelText("Label_pick_00", null, "script_pick_it");
		EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
	}

	// 보물 상자 뽑기
	void EH_btn_RewardStart()
	{
		EH_btn_RewardStart_Start();
	}

	// 슬롯머신 뽑기
	void EH_btn_GachaStart()
	{
		EH_btn_GachaStart_Start();
	}

	//슬롯머신 Again 버튼
	void RewardOnemore()
	{
		// Sets the pick button for the state after a result: on the free path it depends on the
		// picks left, otherwise on the remaining mission rewards of the stored stage.
		int iPlayer_chp = CClient.Instance.userData.userInfo.GetPlayerChapter();
		CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));
		CLotteryPrice clotteryPrice = itemControl.GetLotteryPrice(iPlayer_chp);

		if (m_bFreeLottery == true)
		{
			if (m_nLeftRewardCount > 0)
			{
				// 각각을 뽑았는지 체크해서 가격 계산
				int iLotteryCount = clotteryPrice.m_iLotteryCount - m_nLeftRewardCount;
				int limitFreeCount = clotteryPrice.m_iFreeLimitCount + clotteryPrice.m_iDailyFreeCouponCnt * iLotteryCount;

				ActiveUI("price_pick_00", true, true);
				ActiveUI("price_pick_img_00", true, true);
				EditUILabelText("price_pick_00", (limitFreeCount == 0) ? CLocalization.Get("script_price_free", true) : limitFreeCount.ToString());
				EditUILabelText("Label_pick_00", null, "script_pick_it");
				EditButtonLinkFunction("Btt_pick", "EH_btn_GachaStart", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				ActiveUI("price_pick_00", false, true);
				ActiveUI("price_pick_img_00", false, true);
				EditUILabelText("Label_pick_00", null, "script_return_to_main");
				EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
			}
		}
		else
		{
			if (CClient.Instance.userData.userInfo.GetClearMapReward(m_iRewardClearMapId) > 0)
			{
				ActiveUI("price_pick_00", false, true);
				ActiveUI("price_pick_img_00", false, true);
				EditUILabelText("Label_pick_00", null, "script_pick_it");
				// Another mission reward is taken by resetting the board, which sends a new
				// SELECT_REWARD request.
				EditButtonLinkFunction("Btt_pick", "EH_btn_Reset_RewardCard", UIButtonMessage.Trigger.OnClick);
			}
			else
			{
				ActiveUI("price_pick_00", false, true);
				ActiveUI("price_pick_img_00", false, true);
				EditUILabelText("Label_pick_00", "Return to the inven");
				EditButtonLinkFunction("Btt_pick", "RewardFinish", UIButtonMessage.Trigger.OnClick);
			}
		}
	}

	// 보물 상자에서 결과 나오고 확인버튼 클릭
	void RewardFinish()
	{
		// Mission flow ends in the inventory scene, while the lottery flow and GoBack go to the
		// lottery scene.
		StartCoroutine(LoadScene(CDefine.ksInvenFileName, 0));
	}

	//슬롯머신 Ok 버튼
	void GachaFinish()
	{
		StartCoroutine(LoadScene(CDefine.ksLotteryFileName, 0));
	}

	void EH_btn_GachaStart_Start()
	{
		RemovePopupUI();

		// Lottery
		m_bFreeLottery = true;

		CGameClient _gameClient = (CGameClient)CNetClient.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		// Slot argument 0 for a pick-button pick. Immediate buys send 1 to 3 from
		// EH_btn_ImmediatelyBuy_Send.
		_gameClient.SendC_GS_PICK_LOTTERY(0);
		RemovePopupUI();

		CGlobalUI.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}

	// 처음 뽑기 시작 누를 때
	void EH_btn_RewardStart_Start()
	{
		RemovePopupUI();

		// Locks Escape, the shop buttons and the BuyTween label changes until RewardResultPopup
		// releases them.
		m_bEnableTweenLock = true;

		ActiveUI("Btt_pick", false, true);
		ActiveUI("Btt_GoBack", false, true);
		ActiveUI("Btt_reset_now_00", false, true);
		ActiveUI("Pick_stage", true, true);
		ActiveUI("itempack_back00", false, true);
		ActiveUI("pick_slot_set_00", false, true);

		// Board icons and highlights are cleared, and the arrow and boom tweens run during the
		// spin.
		SetActiveListBoomIcon(false);
		SetActiveListSelect(false);
		SetTweenerEnableListArrow(true);
		SetTweenerEnableListBoom(true);

		// Card buttons are unbound for the length of the spin, so no buy popup can be opened
		// mid-spin.
		EditButtonLinkScript("Btt_inven" + ARROW_CENTER_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_CENTER_INDEX, string.Empty, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_inven" + ARROW_RIGHT_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_RIGHT_INDEX, string.Empty, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_inven" + ARROW_BOTTOM_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_BOTTOM_INDEX, string.Empty, UIButtonMessage.Trigger.OnClick);

		// The half-second delay lets the lock and the board reset take effect before the roulette
		// starts.
		StartCoroutine(StartRoulette(0.5f));
	}

	void RewardStart_Finished()
	{
		CGlobalUI.Instance.SetMainUI(this);

		// Counter tweens play for the bonus reward and, below, for a won gold, cash or life slot
		// that was fresh before this pick.
		if (m_RewardContentValue > 0)
		{
			if (m_RewardContentType == eContentType.gold) SetTweenerEnable("Btt_gold_set", true);
			if (m_RewardContentType == eContentType.cash) SetTweenerEnable("Btt_cash_set", true);
			if (m_RewardContentType == eContentType.life) SetTweenerEnable("Btt_life_set", true);
		}

		int iCount = 0;
		if (m_iPickup == 0)
		{
			iCount = m_PickLife0;
		}
		if (m_iPickup == 1)
		{
			iCount = m_PickLife1;
		}
		if (m_iPickup == 2)
		{
			iCount = m_PickLife2;
		}

		// Uses the snapshot taken before the pick. A slot that was already taken plays no counter
		// tween.
		if ((m_iPickup >= 0) && (m_iPickup < m_dicLotteryBoardItems.Count) && (iCount == 0))
		{
			CLotteryItem item = m_dicLotteryBoardItems[m_iPickup];
			if (item.m_ContentsCategory == eContentType.gold) SetTweenerEnable("Btt_gold_set", true);
			if (item.m_ContentsCategory == eContentType.cash) SetTweenerEnable("Btt_cash_set", true);
			if (item.m_ContentsCategory == eContentType.life) SetTweenerEnable("Btt_life_set", true);
		}

		// Btt_inven Set
		EditButtonLinkScript("Btt_inven" + ARROW_CENTER_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_CENTER_INDEX, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_inven" + ARROW_CENTER_INDEX, ARROW_CENTER_INDEX, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_inven" + ARROW_RIGHT_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_RIGHT_INDEX, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_inven" + ARROW_CENTER_INDEX, ARROW_CENTER_INDEX, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_inven" + ARROW_BOTTOM_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_BOTTOM_INDEX, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_inven" + ARROW_CENTER_INDEX, ARROW_CENTER_INDEX, UIButtonMessage.Trigger.OnClick);

		//--- 완료 되었을 때, 각 원소들 초기화
		SetUIButtonEnabled("Btt_pick", true, true);
		ActiveUI("itempack00", false, true);
		ActiveUI("Btt_pick", false, false);
		ActiveUI("Btt_GoBack", true, true);
		ActiveUI("Btt_reset_now_00", true, true);

		Component componentBttResetNow_00 = GetUI("Btt_reset_now_00");
		// The reset button collider is switched back on. It is cast straight to BoxCollider, so
		// the button must carry one.
		BoxCollider colBttResetNow_00 = (BoxCollider)componentBttResetNow_00.gameObject.GetComponent<Collider>();
		colBttResetNow_00.enabled = true;
		ActiveUI("Pick_stage", true, true);
		ActiveUI("itempack_back00", false, true);
		ActiveUI("pick_slot_set_00", false, true);
		//------

		SetActiveListArrow(false);
		SetActiveListSelect(false);
		SetActiveListBoom(false);
		SetActiveListBoomIcon(false);
		SetTweenerEnableListArrow(false);
		SetTweenerEnableListBoom(false);

		ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
		ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
		ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
		// Run last so that the slot just won ends greyed out even though the buttons above were
		// rebound.
		DisablePickSlot();
	}

	// 보물 상자 즉시 구매
	void EH_btn_ImmediatelyBuy(object sender)
	{
		RemovePopupUI();

		// The button data holds the column base set by CardSetting. A button without data opens
		// nothing.
		if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null) return;
		int iUI = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);

		// 201, 301 and 401 map to slots 0, 1 and 2. Any other value falls back to slot 0.
		int index = 0;
		if (iUI == ARROW_CENTER_INDEX)
		{
			index = 0;
		}
		if (iUI == ARROW_RIGHT_INDEX)
		{
			index = 1;
		}
		if (iUI == ARROW_BOTTOM_INDEX)
		{
			index = 2;
		}

		CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));
		CLotteryItem item = m_dicLotteryBoardItems[index];
		int iPrice = 0;
		// Price follows the same split as the cost labels: item price for weapon, armor and skill,
		// and the type-rate weight for every other category. A missing item or price row aborts
		// the buy without any popup.
		switch (item.m_ContentsCategory)
		{
		case eContentType.weapon:
		case eContentType.armor:
		case eContentType.skill:
			{
				if (item.m_Item != null)
				{
					CItemPrice itemPrice = itemControl.GetItemPrice(item.m_Item.m_iGrade, item.m_Item.m_iGrowLevel, item.m_Item.m_iEvolution);
					if (itemPrice != null)
						iPrice = itemPrice.GetLotteryCash(item.m_Item.m_iSlotID);
					else
						return;
				}
				else return;
			}
			break;

		default:
			{
				int iPlayer_chp = CClient.Instance.userData.userInfo.GetPlayerChapter();
				CLotteryTypeRate[] typeRate = itemControl.GetLotteryTypeRate(iPlayer_chp);
				if (typeRate != null)
					iPrice = typeRate[item.m_I_ContentsPart].m_type_weight;
				else
					return;
			}
			break;
		}

		// Not enough cash opens the need-cash popup instead of the buy popup, and nothing is sent.
		if (CClient.Instance.userData.userInfo.m_I_CASH < iPrice)
		{
			OpenNeedCashPopup();
			return;
		}

		// Every name inside the buy popup carries this suffix, which keeps its labels apart from
		// the board labels of the same base name.
		string strPostfix = "_buypopup";
		GameObject gameObjectPopup = GameObject.Instantiate((GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_buy_equip_item_Panel"));
		AddDynamicUI(gameObjectPopup.transform, "Anchor", strPostfix);
		AddPopupUI("popup_buy_equip_item_Panel(Clone)" + strPostfix);

		EditUILabelText("popup_txt_message", null, "script_const_immediately_buy_txt");
		// The popup copies its texts and sprites from the card's own labels, so it shows whatever
		// CardSetting last wrote there.
		EditUILabelText("popup_item_name" + strPostfix, GetUILabelText("txt_item_title" + iUI));
		EditUILabelText("popup_txt_cost_num" + strPostfix, InsertComma(iPrice.ToString()));
		ActiveUI("txt_item_name_set" + strPostfix, false, true);

		EditUISprite("popup_item" + strPostfix, GetUISpriteName("image_item" + iUI));
		EditUISprite("popup_image_gold" + strPostfix, "image_odin_S");
		EditUISprite("popup_item_rune" + strPostfix, GetUISpriteName("image_rune" + iUI));

		// Bonus rewards have no item: the rune, rarity and cost parts are hidden, and the name
		// becomes the card's count text plus the currency word.
		if (item.m_Item == null)
		{
			string sCaption = string.Empty;
			ActiveUI("popup_rune_circle" + strPostfix, false, true);
			ActiveUI("popup_rarity_num" + strPostfix, false, true);
			ActiveUI("popup_item_rune" + strPostfix, false, true);
			ActiveUI("popup_txt_cost" + strPostfix, false, true);

			if (item.m_ContentsCategory == eContentType.life)
				sCaption = CLocalization.Get("script_const_life", false);
			else if (item.m_ContentsCategory == eContentType.gold)
				sCaption = CLocalization.Get("script_const_gold", false);
			else if (item.m_ContentsCategory == eContentType.cash)
				sCaption = CLocalization.Get("script_const_odin", false);

			EditUILabelText("popup_item_name" + strPostfix, GetUILabelText("txt_cost_count" + iUI.ToString()) + " " + sCaption);
			ActiveUI("txt_item_stat_set" + strPostfix, false, true);
		}
		else
		{
			ActiveUI("txt_item_stat_set" + strPostfix, true, true);
			ActiveUI("popup_txt_message" + strPostfix, false, true);

			// Costume and pet cards hide grade and rune, weapon and armor show the grade sprite
			// without rune, and every other part shows both rune and grade.
			switch (item.m_Item.m_iSlotID)
			{
			case CItemInfo.e_Part.costume_weapon:
			case CItemInfo.e_Part.costume_armor:
			case CItemInfo.e_Part.pet:
				{
					ActiveUI("popup_rune_circle" + strPostfix, false, true);
					ActiveUI("popup_item_rune" + strPostfix, false, true);
					ActiveUI("popup_txt_item_g" + strPostfix, false, true);
					ActiveUI("popup_txt_item_g_num" + strPostfix, false, true);
					ActiveUI("popup_txt_item_Rarity" + strPostfix, false, true);
					ActiveUI("popup_rarity_num" + strPostfix, false, true);
					ActiveUI("popup_img_chapter_bg" + strPostfix, false, true);
					EditUILabelText("popup_txt_item_stat" + strPostfix, GetUILabelText("txt_item_stat" + iUI));

					string uiName = "txt_item_option" + iUI;
					ActiveUI("popup_txt_item_option" + strPostfix, GetActiveUI(uiName), true);
					EditUILabelText("popup_txt_item_option" + strPostfix, GetUILabelText("txt_item_option" + iUI));
				}
				break;

			case CItemInfo.e_Part.weapon:
			case CItemInfo.e_Part.armor:
				{
					ActiveUI("popup_rune_circle" + strPostfix, false, true);
					ActiveUI("popup_item_rune" + strPostfix, false, true);
					ActiveUI("popup_txt_item_g" + strPostfix, false, true);
					ActiveUI("popup_txt_item_Rarity" + strPostfix, false, true);
					UISprite image_grade = (UISprite)GetUI("popup_rarity_num" + strPostfix);
					image_grade.spriteName = GetUISpriteName("image_grade" + iUI);
					image_grade.type = UISprite.Type.Simple;
					image_grade.MakePixelPerfect();
					EditUILabelText("popup_txt_item_g_num" + strPostfix, GetUILabelText("txt_item_g_num" + iUI));
					EditUILabelText("popup_txt_item_stat" + strPostfix, GetUILabelText("txt_item_stat" + iUI));
					EditUILabelText("popup_txt_item_option" + strPostfix, GetUILabelText("txt_item_option" + iUI));
				}
				break;

			default:
				{
					ActiveUI("popup_rune_circle" + strPostfix, true, true);
					ActiveUI("popup_item_rune" + strPostfix, true, true);
					ActiveUI("popup_txt_item_g" + strPostfix, false, true);
					ActiveUI("popup_txt_item_Rarity" + strPostfix, false, true);
					UISprite image_grade = (UISprite)GetUI("popup_rarity_num" + strPostfix);
					image_grade.spriteName = GetUISpriteName("image_grade" + iUI);
					image_grade.type = UISprite.Type.Simple;
					image_grade.MakePixelPerfect();
					EditUILabelText("popup_txt_item_g_num" + strPostfix, GetUILabelText("txt_item_g_num" + iUI));
					EditUILabelText("popup_txt_item_stat" + strPostfix, GetUILabelText("txt_item_stat" + iUI));
					EditUILabelText("popup_txt_item_option" + strPostfix, GetUILabelText("txt_item_option" + iUI));
				}
				break;
			}
		}

		// The confirm button gets the same column base, which EH_btn_ImmediatelyBuy_Send turns
		// into a slot number.
		EditButtonLinkFunction("Btt_shop_buy_item" + strPostfix, "EH_btn_ImmediatelyBuy_Send", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_shop_buy_item" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_shop_buy_item" + strPostfix, iUI, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkFunction("Btt_close" + strPostfix, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_close" + strPostfix, this, UIButtonMessage.Trigger.OnClick);

		//------ Image Sprite Scale.

		UISprite image_popup_item = (UISprite)GetUI("popup_item" + strPostfix);
		image_popup_item.type = UISprite.Type.Simple;
		image_popup_item.MakePixelPerfect();

		UISprite image_popup_item_rune = (UISprite)GetUI("popup_item_rune" + strPostfix);
		image_popup_item_rune.type = UISprite.Type.Simple;
		image_popup_item_rune.MakePixelPerfect();
	}

	// 보물상자 즉시구매 팝업에서 구매하기 버튼
	void EH_btn_ImmediatelyBuy_Send(object sender)
	{
		// The column base becomes a one-based slot number for the request: 201 gives 1, 301 gives
		// 2 and 401 gives 3. Other values are sent unchanged.
		if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) == null) return;
		int UIID = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
		if (UIID == ARROW_CENTER_INDEX)
		{
			UIID = 1;
		}
		if (UIID == ARROW_RIGHT_INDEX)
		{
			UIID = 2;
		}
		if (UIID == ARROW_BOTTOM_INDEX)
		{
			UIID = 3;
		}

		RemovePopupUI();
		// Marks the pick as bought, so the reply shows the purchase message and skips the
		// roulette.
		m_bFreeLottery = false;
		CGameClient _gameClient = (CGameClient)CNetClient.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		_gameClient.SendC_GS_PICK_LOTTERY(UIID);

		CGlobalUI.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}
	#endregion

	void CardSetting(CLotteryItem item, int i, string panelname)
	{
		// Builds or refreshes one card. The instance is named "inven_armor(Clone)" plus the key,
		// so an existing card with that key is reused and only its contents are rewritten.
		GameObject slotSource = (GameObject)ResourceSwitcher.Load("Prefabs/UI/inven_armor");
		GameObject gameObjectCard = null;
		if (GetUI(string.Concat("inven_armor(Clone)", i)) == null)
		{
			gameObjectCard = GameObject.Instantiate(slotSource);
			AddDynamicUI(gameObjectCard.transform, panelname, i.ToString());
			ActiveUI("inven_armor(Clone)" + i, true, true);
		}

		// Btt_inven Set
		EditButtonLinkScript("Btt_inven" + i, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + i, "EH_btn_ImmediatelyBuy", UIButtonMessage.Trigger.OnClick);
		SetUIData("Btt_inven" + i, i, UIButtonMessage.Trigger.OnClick);

		CGlobalUI.E_REWARD_TYPE type = CGlobalUI.Instance.m_RewardType;
		// Mission cards never show a price panel.
		if (type == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			ActiveUI("panel_cash" + i, false, true);
		}

		ActiveUI("slot_check" + i, false, true);
		ActiveUI("select_box" + i, false, true);
		ActiveUI("effect_new" + i, false, true);
		ActiveUI("txt_box" + i, false, true);
		ActiveUI("txt_equip" + i, false, true);
		ActiveUI("image_rune" + i, false, true);
		ActiveUI("rune_circle" + i, false, true);
		ActiveUI("Background-sel" + i, false, true);
		ActiveUI("Panel_disable" + i, false, true);
		ActiveUI("txt_item_option" + i, false, true);
		ActiveUI("panel_cash_count" + i, false, true);
		ActiveUI("txt_buy" + i, false, true);

		// Option display is reset first and set again further down only for cards with options.
		if (i == ARROW_CENTER_INDEX) m_bShowItemOption0 = false;
		if (i == ARROW_RIGHT_INDEX) m_bShowItemOption1 = false;
		if (i == ARROW_BOTTOM_INDEX) m_bShowItemOption2 = false;

		switch (item.m_ContentsCategory)
		{
		case eContentType.life:
			{
				ActiveUI("panel_cash_count" + i, true, true);
				EditUILabelText("txt_item_stat" + i, string.Empty);
				EditUILabelText("txt_cost_count" + i, "+" + item.m_I_BonusCost.ToString());
				EditUISprite("cost_image_count" + i, "image_arrow_s");

				ActiveUI("image_grade" + i, false, true);
				ActiveUI("txt_item_Rarity" + i, false, true);
				ActiveUI("txt_item_g_num" + i, false, true);
				ActiveUI("img_chapter_bg" + i, false, true);
				ActiveUI("txt_item_g" + i, false, true);
				ActiveUI("txt_item_lv" + i, false, true);
				ActiveUI("txt_item_name_set" + i, false, false);
				ActiveUI("txt_item_title" + i, false, false);
				ActiveUI("item_rare" + i, false, true);

				// Icon tier by bonus size. A bonus of 16 passes the 14 check and gets tier 005,
				// and a bonus of 4 or less gets 002.
				if (item.m_I_BonusCost > 17)
				{
					EditUISprite("image_item" + i, "arrow_006");
				}
				else if (item.m_I_BonusCost > 14)
				{
					EditUISprite("image_item" + i, "arrow_005");
				}
				else if (item.m_I_BonusCost > 9)
				{
					EditUISprite("image_item" + i, "arrow_004");
				}
				else if (item.m_I_BonusCost > 4)
				{
					EditUISprite("image_item" + i, "arrow_003");
				}
				else
				{
					EditUISprite("image_item" + i, "arrow_002");
				}

				// The icon is moved 20 units down from its current position on each call, relative
				// to wherever it already sits.
				Vector3 p = GetLocalPosition("image_item" + i);
				p.y -= 20;
				SetLocalPosition("image_item" + i, p);
			}
			break;

		case eContentType.gold:
			{
				ActiveUI("panel_cash_count" + i, true, true);
				EditUILabelText("txt_item_stat" + i, string.Empty);
				EditUILabelText("txt_cost_count" + i, "+" + item.m_I_BonusCost);
				EditUISprite("cost_image_count" + i, "image_gold_s");

				ActiveUI("image_grade" + i, false, true);
				ActiveUI("txt_item_Rarity" + i, false, true);
				ActiveUI("txt_item_g_num" + i, false, true);
				ActiveUI("img_chapter_bg" + i, false, true);
				ActiveUI("txt_item_g" + i, false, true);
				ActiveUI("txt_item_lv" + i, false, true);
				ActiveUI("txt_item_name_set" + i, false, false);
				ActiveUI("txt_item_title" + i, false, false);
				ActiveUI("item_rare" + i, false, true);

				// Gold tiers: above 1000, 500, 200 and 100, otherwise the lowest. A bonus of 300
				// gets tier 004.
				if (item.m_I_BonusCost > 1000)
				{
					EditUISprite("image_item" + i, "gold_006");
				}
				else if (item.m_I_BonusCost > 500)
				{
					EditUISprite("image_item" + i, "gold_005");
				}
				else if (item.m_I_BonusCost > 200)
				{
					EditUISprite("image_item" + i, "gold_004");
				}
				else if (item.m_I_BonusCost > 100)
				{
					EditUISprite("image_item" + i, "gold_003");
				}
				else
				{
					EditUISprite("image_item" + i, "gold_002");
				}

				Vector3 p = GetLocalPosition("image_item" + i);
				p.y -= 20;
				SetLocalPosition("image_item" + i, p);
			}
			break;

		case eContentType.cash:
			{
				ActiveUI("panel_cash_count" + i, true, true);
				EditUILabelText("txt_item_stat" + i, string.Empty);
				EditUILabelText("txt_cost_count" + i, "+" + item.m_I_BonusCost);
				EditUISprite("cost_image_count" + i, "image_odin_S");

				ActiveUI("image_grade" + i, false, true);
				ActiveUI("txt_item_Rarity" + i, false, true);
				ActiveUI("txt_item_g_num" + i, false, true);
				ActiveUI("img_chapter_bg" + i, false, true);
				ActiveUI("txt_item_g" + i, false, true);
				ActiveUI("txt_item_lv" + i, false, true);
				ActiveUI("txt_item_name_set" + i, false, false);
				ActiveUI("txt_item_title" + i, false, false);
				ActiveUI("item_rare" + i, false, true);

				// Cash tiers: above 70, 50, 30 and 10, otherwise the lowest. A bonus of 40 gets
				// tier 004.
				if (item.m_I_BonusCost > 70)
				{
					EditUISprite("image_item" + i, "odin_006");
				}
				else if (item.m_I_BonusCost > 50)
				{
					EditUISprite("image_item" + i, "odin_005");
				}
				else if (item.m_I_BonusCost > 30)
				{
					EditUISprite("image_item" + i, "odin_004");
				}
				else if (item.m_I_BonusCost > 10)
				{
					EditUISprite("image_item" + i, "odin_003");
				}
				else
				{
					EditUISprite("image_item" + i, "odin_002");
				}

				Vector3 p = GetLocalPosition("image_item" + i);
				p.y -= 20;
				SetLocalPosition("image_item" + i, p);
			}
			break;

		default:
			{
				// Card items start with their own icon. Accessory parts below replace it with a
				// sprite name built from the shop type and the effect image.
				EditUISprite("image_item" + i, item.m_Item.m_itemIconName);
				switch (item.m_Item.m_iSlotID)
				{
				case CItemInfo.e_Part.weapon:
					EditUILabelText("txt_item_stat" + i, CLocalization.Get("script_const_attack", false) + " +" + InsertComma(item.m_Item.Attack().ToString()));
					break;

				case CItemInfo.e_Part.armor:
					EditUILabelText("txt_item_stat" + i, CLocalization.Get("script_const_shield", false) + " +" + InsertComma(item.m_Item.Deffence().ToString()));
					break;

				case CItemInfo.e_Part.accessory:
					EditUILabelText("txt_item_stat" + i, string.Empty);
					break;

				case CItemInfo.e_Part.necklace:
				case CItemInfo.e_Part.ring:
				case CItemInfo.e_Part.earring:
					{
						ActiveUI("image_rune" + i, true, true);
						ActiveUI("rune_circle" + i, true, true);

						switch (item.m_Item.m_iSlotID)
						{
						case CItemInfo.e_Part.necklace:
							{
								// Coin shop items use the "A" family and all others "S". The
								// number is the part of m_EffectImage after its first ten
								// characters.
								string strType = (item.m_Item.m_itemShopInfo.m_typeShopType == CItemInfo.e_ShopType.coin) ? "A" : "S";
								EditUISprite("image_item" + i, "amulet_" + strType + "_0" + item.m_Item.m_itemShopInfo.m_EffectImage.Substring(10));
								ActiveUI("image_rune" + i, true, true);
								EditUISprite("image_rune" + i, item.m_Item.m_itemShopInfo.m_EffectImage);
							}
							break;

						case CItemInfo.e_Part.ring:
							{
								string strType = (item.m_Item.m_itemShopInfo.m_typeShopType == CItemInfo.e_ShopType.coin) ? "A" : "S";
								EditUISprite("image_item" + i, "ring_" + strType + "_0" + item.m_Item.m_itemShopInfo.m_EffectImage.Substring(10));
								ActiveUI("image_rune" + i, true, true);
								EditUISprite("image_rune" + i, item.m_Item.m_itemShopInfo.m_EffectImage);
							}
							break;

						case CItemInfo.e_Part.earring:
							{
								string strType = (item.m_Item.m_itemShopInfo.m_typeShopType == CItemInfo.e_ShopType.coin) ? "A" : "S";
								EditUISprite("image_item" + i, "earring_" + strType + "_0" + item.m_Item.m_itemShopInfo.m_EffectImage.Substring(10));
								ActiveUI("image_rune" + i, true, true);
								EditUISprite("image_rune" + i, item.m_Item.m_itemShopInfo.m_EffectImage);
							}
							break;
						}

						EditUILabelText("item_slot_stat0" + i, string.Empty);
						EditUILabelText("txt_item_stat" + i, CLocalization.Get("script_const_player_skill_attack_add", false) + " +" + InsertComma(item.m_Item.RuneStat().ToString()));
					}
					break;
				}

				// The title label is written twice, and the second call, with the item's enum
				// type, is the one that stays.
				EditUILabelText("txt_item_title" + i, null, item.m_Item.m_strNameTag);
				EditUISprite("image_grade" + i, CDefine.cfItemKindNameTable[item.m_Item.m_iGrade]);
				((UISprite)GetUI("image_grade" + i)).MakePixelPerfect();

				ActiveUI("txt_item_Rarity" + i, false, true);
				EditUILabelText("txt_item_g_num" + i, item.m_Item.m_iGrowLevel.ToString());

				EditUILabelText("txt_item_title" + i, null, item.m_Item.m_itemShopInfo.m_strItemEnumType);

				ActiveUI("txt_item_lv" + i, false, true);
				ActiveUI("txt_item_name_set" + i, false, false);
				// The first option sets the option label. Aim speed, critical rate and damage down
				// get a percent sign, and only parts other than costumes and pets join the
				// OptionTween loop.
				if (item.m_Item.m_dicOption.Count > 0)
				{
					string stringOperator = string.Empty;

					if (item.m_Item.m_dicOption[0].m_opType == eItemOption.aim_speed ||
						item.m_Item.m_dicOption[0].m_opType == eItemOption.critical_rate ||
						item.m_Item.m_dicOption[0].m_opType == eItemOption.damage_down)
					{
						stringOperator = " %";
					}

					EditUILabelText("txt_item_option" + i, GetOptionStringKey(item.m_Item) + " + " + item.m_Item.m_dicOption[0].m_opValue + stringOperator);
					if ((item.m_Item.m_iSlotID != CItemInfo.e_Part.costume_armor) &&
						(item.m_Item.m_iSlotID != CItemInfo.e_Part.costume_weapon) &&
						(item.m_Item.m_iSlotID != CItemInfo.e_Part.pet))
					{
						if (i == ARROW_CENTER_INDEX)
							m_bShowItemOption0 = true;
						if (i == ARROW_RIGHT_INDEX)
							m_bShowItemOption1 = true;
						if (i == ARROW_BOTTOM_INDEX)
							m_bShowItemOption2 = true;
					}
				}
				else
				{
					ActiveUI("txt_item_option" + i, false, true);
				}

				// Costumes and pets hide grade and level and show a plain "Costume" or "Pet" line,
				// with the option text shown directly when there is one.
				if ((item.m_Item.m_iSlotID == CItemInfo.e_Part.costume_armor) ||
						(item.m_Item.m_iSlotID == CItemInfo.e_Part.costume_weapon) ||
						(item.m_Item.m_iSlotID == CItemInfo.e_Part.pet))
				{
					ActiveUI("txt_item_g_num" + i, false, true);
					ActiveUI("img_chapter_bg" + i, false, true);
					ActiveUI("txt_item_g" + i, false, true);
					ActiveUI("txt_item_Rarity" + i, false, true);
					ActiveUI("image_grade" + i, false, true);
					ActiveUI("txt_item_lv" + i, false, true);

					ActiveUI("txt_item_stat" + i, true, true);
					EditUILabelText("txt_item_stat" + i, "Costume");

					if (item.m_Item.m_iSlotID == CItemInfo.e_Part.pet)
						EditUILabelText("txt_item_stat" + i, "Pet");

					if (item.m_Item.m_dicOption.Count > 0)
					{
						ActiveUI("txt_item_option" + i, true, true);
					}
				}

				ActiveUI("item_rare" + i, false, true);
				// Background colour is reset before the rare check, so a reused card loses an
				// earlier orange tint.
				SetUISpriteColor("Background" + i, GetOriginalUIColor("Background" + i));

				CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));
				if (item.m_Item.m_dicOption.Count > 0)
				{
					CLotteryOption lotteryOption = itemControl.GetLotteryOption(item.m_Item.m_iGrowLevel, item.m_I_ContentsPart, (int)item.m_Item.m_dicOption[0].m_opType);
					// Places the option value inside its table range as a percent. For min 10 and
					// max 30 a value of 26 gives 80, which is not rare, while 27 gives 85 and
					// lights the rare marker.
					float fAbility = (item.m_Item.m_dicOption[0].m_opValue - lotteryOption.m_iMin) / (lotteryOption.m_fMax - lotteryOption.m_iMin) * 100;

					if (fAbility > BEST_GRADE_ABILITY)
					{
						ActiveUI("item_rare" + i, true, true);
						SetUISpriteColor("Background" + i, new Color(255.0f / 255.0f, 174.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f));
					}
				}
			}
			break;
		}

		// Image Sprite Scale.
		UISprite image_item = (UISprite)GetUI("image_item" + i);
		// Both sprites are made pixel perfect after their sprite names may have changed. Both
		// lookups must succeed for every card.
		UISprite image_item_rune = (UISprite)GetUI("image_rune" + i);

		image_item.type = UISprite.Type.Simple;
		image_item.MakePixelPerfect();
		image_item_rune.type = UISprite.Type.Simple;
		image_item_rune.MakePixelPerfect();
	}

	//------------------------------------------------------------------

	private void ShowSharePopup()
	{
		GameObject gameObjectPopup = GameObject.Instantiate((GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));

		string strPostfix = "Winning";
		AddDynamicUI(gameObjectPopup.transform, "Anchor", strPostfix);
		AddPopupUI(gameObjectPopup.transform.name);

		EditButtonLinkScript("Btt_close" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_close" + strPostfix, string.Empty, UIButtonMessage.Trigger.OnClick);

		COptionControl optionControl = (COptionControl)(CClient.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL));
		if (optionControl.m_iFX == COptionControl.E_FX.FX_OFF)
		{
			Component componentFx = GetUI("Fx_card_select" + strPostfix);
			if (componentFx != null)
			{
				Component[] components = componentFx.transform.GetComponentsInChildren(typeof(AudioSource), true);
				if (components.Length > 0)
				{
					for (int i = 0; i < components.Length; i++)
					{
						AudioSource audioSource = (AudioSource)components[i];
						audioSource.mute = true;
					}
				}
			}
		}

		ActiveUI("Fx_card_select" + strPostfix, true, true);

		PlaySound("fx_gamble_success");

		ActiveUI("Fx_success_set" + strPostfix, true, true);
		ActiveUI("Fx_fail_set" + strPostfix, false, true);
		ActiveUI("Btt_popup_set_ok_no_ok" + strPostfix, false, true);
		ActiveUI("Btt_popup_set_ok_no_no" + strPostfix, false, true);
		ActiveUI("Btt_GoBack_result" + strPostfix, false, true);
		ActiveUI("popup_image_gold" + strPostfix, false, true);

		SetColor("Background" + strPostfix, new Color(0, 0, 0, 0.5f), false);

		// Result Popup에서 Clone을 선택해서 보여준다
		int iSlot = 0;
		if (m_iPickup == 0) iSlot = ARROW_CENTER_INDEX;
		if (m_iPickup == 1) iSlot = ARROW_RIGHT_INDEX;
		if (m_iPickup == 2) iSlot = ARROW_BOTTOM_INDEX;

		Component componentCard = GetUI("inven_armor(Clone)" + iSlot.ToString());
		GameObject shareObj = UnityEngine.Object.Instantiate(componentCard.gameObject);
		AddDynamicUI(shareObj.transform, "Item_panel" + strPostfix, strPostfix);
		ActiveUI("panel_cash" + iSlot.ToString() + strPostfix, false, false);

		EditButtonLinkScript("Btt_inven" + iSlot.ToString() + strPostfix, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + iSlot.ToString() + strPostfix, string.Empty, UIButtonMessage.Trigger.OnClick);

		StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshotDelay(2.4f));
		StartCoroutine(RemoveShareEffect(2.8f, strPostfix));
	}

	IEnumerator RemoveShareEffect(float fSecond, string strPostfix)
	{
		yield return new WaitForSeconds(fSecond);

		ActiveUI("Fx_success_set" + strPostfix, false, true);
		ActiveUI("Fx_fail_set" + strPostfix, false, true);
		ActiveUI("Btt_popup_share_reward" + strPostfix, true, true);
		EditButtonLinkFunction("Btt_popup_share_reward" + strPostfix, "EH_btn_ShareImage_Facebook", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_popup_share_reward" + strPostfix, this, UIButtonMessage.Trigger.OnClick);

		CUnitControl unitControl = (CUnitControl)CClient.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("popup_txt_cost_num_share", "x" + unitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LOTTERY));
		SetUIData("Btt_popup_share_reward" + strPostfix, 3, UIButtonMessage.Trigger.OnClick);

		ActiveUI("Btt_popup_share_continue" + strPostfix, true, true);
		EditButtonLinkFunction("Btt_popup_share_continue" + strPostfix, "HideShareUI", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_popup_share_continue" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
	}

	private void HideShareUI()
	{
		// Closes the share buttons. Mission results and free picks return to the result buttons,
		// and a bought pick goes on to the purchase message with the slot greyed out.
		string strPostfix = "Winning";

		ActiveUI("Btt_popup_share_continue" + strPostfix, false, true);
		ActiveUI("Btt_popup_share_reward" + strPostfix, false, true);

		switch (CGlobalUI.Instance.m_RewardType)
		{
		case CGlobalUI.E_REWARD_TYPE.REWARD_MISSION:
			RemoveResultPopup();
			break;

		case CGlobalUI.E_REWARD_TYPE.REWARD_GACHA:
			if (m_bFreeLottery == false)
			{
				RemovePopupUI();
				ShowImmediatelyBuyItem();
				DisablePickSlot();
			}
			else
			{
				RemoveResultPopup();
			}
			break;
		}

		CSoomlaManager.Instance.ScreenshotDestroy();
	}

	/// <summary>
	/// After the share reward reply, the OK popup is closed and the share buttons are put away as
	/// if continue had been pressed.
	/// </summary>
	public override void onProcessGS_C_SHARE_REWARD()
	{
		EH_btn_popup_set_ok_OK();
		HideShareUI();
	}

	//-----------------


	private void ShowImmediatelyBuyItem()
	{
		// Without an entry for m_iPickup, for example a negative pickup, no message is shown.
		CLotteryItem item = null;
		if (m_dicLotteryBoardItems.ContainsKey(m_iPickup))
			item = m_dicLotteryBoardItems[m_iPickup];

		string strRewardName = null;
		if (item != null)
		{
			switch (item.m_ContentsCategory)
			{
			case eContentType.life:
				strRewardName = CLocalization.Get("script_const_life", false);
				break;
			case eContentType.gold:
				strRewardName = CLocalization.Get("script_const_gold", false);
				break;
			case eContentType.cash:
				strRewardName = CLocalization.Get("script_const_odin", false);
				break;
			case eContentType.weapon:
			case eContentType.armor:
			case eContentType.skill:
			case eContentType.weapon_costume:
			case eContentType.armor_costume:
			case eContentType.pet:
					strRewardName = CLocalization.Get(item.m_Item.m_strNameTag, false);
				break;
			}

			// "%1" in the localized text is replaced by the reward name. Categories outside the
			// switch leave the name null, and string.Replace with a null value removes the
			// placeholder.
			string buyItemMsg = CLocalization.Get("script_format_buy_item_success", false);
			buyItemMsg = buyItemMsg.Replace("%1", strRewardName);
			CGlobalUI.Instance.NGUIPopupSetOk(buyItemMsg, null, "ImmediatelyBuyItemFinished", this);
		}
	}

	void ImmediatelyBuyItemFinished()
	{
		// After the purchase message the board is fetched again without the free-start flag, so
		// the reply shows the updated board at once.
		RemovePopupUI();
		CGameClient _gameClient = (CGameClient)CNetClient.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		_gameClient.SendC_GS_GET_LOTTERYBOARD(false);
		m_bInitLotterySetting = false;

		CGlobalUI.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
	}

	protected override void EH_btn_GoBack()
	{
		RemovePopupUI();
		StartCoroutine(LoadScene(CDefine.ksLotteryFileName, 0));
	}

	//--------------------------------------------------------------------------------

	// 로터리 보드 표출 방식
	void SetLotteryBoardSlot(int iCase)
	{
		// The real server item is added under the column base first. The three random cards and
		// the bonus follow under base + 1 to base + 3 and base + 5.
		if (iCase == 1)
		{
			m_dicLotteryBoardItems1.Add(ARROW_CENTER_INDEX, m_dicLotteryBoardItems[0]);
		}
		if (iCase == 2)
		{
			m_dicLotteryBoardItems2.Add(ARROW_RIGHT_INDEX, m_dicLotteryBoardItems[1]);
		}
		if (iCase == 3)
		{
			m_dicLotteryBoardItems3.Add(ARROW_BOTTOM_INDEX, m_dicLotteryBoardItems[2]);
		}

		// Each pass takes a random entry from the item table for part iCase - 1 and wraps it in a
		// display item. These cards only fill the reel and are never sent to the server.
		for (int i = 1; i < 4; i++)
		{
			List<int> listKeyItems = new List<int>();

			CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));

			CLotteryItem item = new CLotteryItem();
			item.m_I_ContentsPart = iCase - 1;
			CItemInfo.e_Part slot = (CItemInfo.e_Part)(item.m_I_ContentsPart);

			Dictionary<int, CItemInfo> dicItems = itemControl.gameItemDB[slot];
			foreach (int key in dicItems.Keys)
			{
				listKeyItems.Add(key);
			}

			// Range on ints excludes its upper bound, so every table key can be drawn. An empty
			// table would fail on the index.
			int index = UnityEngine.Random.Range(0, listKeyItems.Count);
			if (!m_dicLotteryBoardItems1.ContainsKey(listKeyItems[index]))
			{
				item.m_Item = new CItem(long.MaxValue, dicItems[listKeyItems[index]].m_typeShopType, dicItems[listKeyItems[index]].m_typeShopWeps, dicItems[listKeyItems[index]].m_iAffix, dicItems[listKeyItems[index]].m_lEffectImage, true, 0, 1);

				if (iCase == 1)
				{
					m_dicLotteryBoardItems1.Add(ARROW_CENTER_INDEX + i, item);
				}
				if (iCase == 2)
				{
					m_dicLotteryBoardItems2.Add(ARROW_RIGHT_INDEX + i, item);
				}
				if (iCase == 3)
				{
					m_dicLotteryBoardItems3.Add(ARROW_BOTTOM_INDEX + i, item);
				}
			}
		}

		CLotteryItem bonusItem = new CLotteryItem();
		// Display bonus of 0 to 49, with content part iCase + 2, placed under base + 5. Base + 4
		// is never used, so a full reel holds five cards, for example 301, 302, 303, 304 and 306.
		bonusItem.m_I_BonusCost = UnityEngine.Random.Range(0, 50);
		bonusItem.m_I_ContentsPart = iCase + 2;
		if (iCase == 1)
		{
			m_dicLotteryBoardItems1.Add(ARROW_CENTER_INDEX + 5, bonusItem);

			// Cards are built in dictionary order into the reel's grid, and the grid layout places
			// them.
			foreach (int key in m_dicLotteryBoardItems1.Keys)
			{
				CardSetting(m_dicLotteryBoardItems1[key], key, "itempack1_grid");
			}
		}
		if (iCase == 2)
		{
			m_dicLotteryBoardItems2.Add(ARROW_RIGHT_INDEX + 5, bonusItem);

			foreach (int key in m_dicLotteryBoardItems2.Keys)
			{
				CardSetting(m_dicLotteryBoardItems2[key], key, "itempack2_grid");
			}
		}
		if (iCase == 3)
		{
			m_dicLotteryBoardItems3.Add(ARROW_BOTTOM_INDEX + 5, bonusItem);

			foreach (int key in m_dicLotteryBoardItems3.Keys)
			{
				CardSetting(m_dicLotteryBoardItems3[key], key, "itempack3_grid");
			}
		}
	}

	void InitLotteryBoardSlot()
	{
		// Each reel panel goes back to its rest y with its clip offset at zero. The panel and its
		// clip move in opposite directions, so the visible window stays put while the content
		// slides.
		UIPanel panelLotteryBoardItemPack1 = (UIPanel)GetUI("itempack01");
		Vector3 slotPos = panelLotteryBoardItemPack1.transform.localPosition;
		slotPos.y = PANEL_DEFAULT_Y;
		panelLotteryBoardItemPack1.transform.localPosition = slotPos;

		Vector4 slotClip = panelLotteryBoardItemPack1.baseClipRegion;
		slotClip.y = 0.0f;
		panelLotteryBoardItemPack1.baseClipRegion = slotClip;

		UIPanel panelLotteryBoardItemPack2 = (UIPanel)GetUI("itempack02");
		slotPos = panelLotteryBoardItemPack2.transform.localPosition;
		slotPos.y = PANEL_DEFAULT_Y;
		panelLotteryBoardItemPack2.transform.localPosition = slotPos;

		slotClip = panelLotteryBoardItemPack2.baseClipRegion;
		slotClip.y = 0.0f;
		panelLotteryBoardItemPack2.baseClipRegion = slotClip;

		UIPanel panelLotteryBoardItemPack3 = (UIPanel)GetUI("itempack03");
		slotPos = panelLotteryBoardItemPack3.transform.localPosition;
		slotPos.y = PANEL_DEFAULT_Y;
		panelLotteryBoardItemPack3.transform.localPosition = slotPos;

		slotClip = panelLotteryBoardItemPack3.baseClipRegion;
		slotClip.y = 0.0f;
		panelLotteryBoardItemPack3.baseClipRegion = slotClip;

		// Zeroed timers keep UpdateLotteryBoardSlot from moving any reel.
		m_fTimerLotteryBoardItem1 = 0.0f;
		m_fTimerLotteryBoardItem2 = 0.0f;
		m_fTimerLotteryBoardItem3 = 0.0f;
	}

	void StartLotteryBoardSlot()
	{
		// Both locks hold until a panel setup coroutine runs. They block the shop buttons and let
		// Escape skip the shuffle.
		m_bLockBoardSetting = true;
		m_bLockShuffleCard = true;

		// 여기서 잠시 보정을 넣어준다
		UIPanel panelLotteryBoardItemPack1 = (UIPanel)GetUI("itempack01");
		Vector3 slotPos = panelLotteryBoardItemPack1.transform.localPosition;
		// Starts each reel at its top: y is (cards - 1) × 235 + rest, and the clip is offset by
		// the same amount the other way. For five cards y is 4 × 235 − 30 = 910 and the clip y is
		// −940.
		slotPos.y = ((m_dicLotteryBoardItems1.Count - 1) * 235) + PANEL_DEFAULT_Y;
		panelLotteryBoardItemPack1.transform.localPosition = slotPos;
		Vector4 slotClip1 = panelLotteryBoardItemPack1.baseClipRegion;
		slotClip1.y = -(m_dicLotteryBoardItems1.Count - 1) * 235;
		panelLotteryBoardItemPack1.baseClipRegion = slotClip1;

		UIPanel panelLotteryBoardItemPack2 = (UIPanel)GetUI("itempack02");
		slotPos = panelLotteryBoardItemPack2.transform.localPosition;
		slotPos.y = ((m_dicLotteryBoardItems2.Count - 1) * 235) + PANEL_DEFAULT_Y;
		panelLotteryBoardItemPack2.transform.localPosition = slotPos;
		Vector4 slotClip2 = panelLotteryBoardItemPack2.baseClipRegion;
		slotClip2.y = -(m_dicLotteryBoardItems2.Count - 1) * 235;
		panelLotteryBoardItemPack2.baseClipRegion = slotClip2;

		UIPanel panelLotteryBoardItemPack3 = (UIPanel)GetUI("itempack03");
		slotPos = panelLotteryBoardItemPack3.transform.localPosition;
		slotPos.y = ((m_dicLotteryBoardItems3.Count - 1) * 235) + PANEL_DEFAULT_Y;
		panelLotteryBoardItemPack3.transform.localPosition = slotPos;
		Vector4 slotClip3 = panelLotteryBoardItemPack3.baseClipRegion;
		slotClip3.y = -(m_dicLotteryBoardItems3.Count - 1) * 235;
		panelLotteryBoardItemPack3.baseClipRegion = slotClip3;

		// Staggered spin times, so the reels stop one after another at 1.0, 1.8 and 2.6 seconds.
		TimerLotteryBoardSlot(1, 1.0f);
		TimerLotteryBoardSlot(2, 1.8f);
		TimerLotteryBoardSlot(3, 2.6f);
		// Resets the frame clock so the first reel delta does not include time spent before the
		// spin.
		m_fTimeSinceStarted = Time.realtimeSinceStartup;
		RemovePopupUI();

		// A waiting popup with a transparent background, whose text and box are hidden. It stays
		// registered until a panel setup coroutine calls RemovePopupUI.
		GameObject gameObjectPopup = GameObject.Instantiate((GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_set_empty"));
		AddDynamicUI(gameObjectPopup.transform, "Anchor", "Reward");

		AddPopupUI(gameObjectPopup.transform.name);

		ActiveUI(gameObjectPopup.transform.name, true, true);
		EditUILabelText("txt_popup_set_empty_contentsReward", "You are mixing the cards!");
		UISprite black_bg = (UISprite)GetUI("black_bgReward");
		black_bg.color = new Color(1,1,1,0);

		ActiveUI("txt_popup_set_empty_contentsReward", false, true);
		ActiveUI("popup_bgReward", false, true);
		ActiveUI("Btt_pick", false, true);
		ActiveUI("Btt_GoBack", false, true);
		ActiveUI("Btt_reset_now_00", false, true);

		SetActiveListArrow(false);
		SetTweenerEnableListArrow(false);
		SetTweenerEnableListBoom(false);
	}

	void TimerLotteryBoardSlot(int iPack, float fSet)
	{
		switch (iPack)
		{
		case 1: m_fTimerLotteryBoardItem1 = fSet; break;
		case 2: m_fTimerLotteryBoardItem2 = fSet; break;
		case 3: m_fTimerLotteryBoardItem3 = fSet; break;
		}
	}

	void UpdateLotteryBoardSlot(float fDelta)
	{
		UIPanel panelLotteryBoardItemPack1 = (UIPanel)GetUI("itempack01");
		Vector3 slotPos1 = panelLotteryBoardItemPack1.transform.localPosition;
		Vector4 slotClip1 = panelLotteryBoardItemPack1.baseClipRegion;

		UIGrid gridLotteryBoardItems1 = (UIGrid)GetUI("itempack1_grid");
		if (m_fTimerLotteryBoardItem1 > 0)
		{
			// Scrolls down by speed times delta. Once below the rest y, the reel jumps back to its
			// top using the grid's cell height, so the cards loop.
			slotPos1.y -= SLOT_SPEED * fDelta;
			slotClip1.y += SLOT_SPEED * fDelta;
			if (slotPos1.y < PANEL_DEFAULT_Y)
			{
				slotPos1.y = (m_dicLotteryBoardItems1.Count - 1) * gridLotteryBoardItems1.cellHeight + PANEL_DEFAULT_Y;
				slotClip1.y = -(m_dicLotteryBoardItems1.Count - 1) * gridLotteryBoardItems1.cellHeight;
			}

			panelLotteryBoardItemPack1.transform.localPosition = slotPos1;
			panelLotteryBoardItemPack1.baseClipRegion = slotClip1;

			m_fTimerLotteryBoardItem1 -= fDelta;
			// When the spin time runs out, the reel snaps to rest and SpringPanel eases it to its
			// column x of −200, 0 or 200.
			if (m_fTimerLotteryBoardItem1 <= 0)
			{
				slotPos1 = panelLotteryBoardItemPack1.transform.localPosition;
				slotClip1 = panelLotteryBoardItemPack1.baseClipRegion;

				slotPos1.y = PANEL_DEFAULT_Y;
				slotClip1.y = 0;
				panelLotteryBoardItemPack1.transform.localPosition = slotPos1;
				panelLotteryBoardItemPack1.baseClipRegion = slotClip1;

				SpringPanel.Begin(panelLotteryBoardItemPack1.gameObject, new Vector3(-200.0f, PANEL_DEFAULT_Y, 0f), 6f);
				StartCoroutine(LotteryBoardSlot1MixFinished(0.5f));

			}
		}
		// Position in half cells. With a cell height of 235, a y of 910 gives 910 / 117.5 = 7.
		m_iLotteryPickTop1 = (int)(slotPos1.y / (gridLotteryBoardItems1.cellHeight / 2.0f));

		UIPanel panelLotteryBoardItemPack2 = (UIPanel)GetUI("itempack02");
		Vector3 slotPos2 = panelLotteryBoardItemPack2.transform.localPosition;
		Vector4 slotClip2 = panelLotteryBoardItemPack2.baseClipRegion;

		UIGrid gridLotteryBoardItems2 = (UIGrid)GetUI("itempack2_grid");
		if (m_fTimerLotteryBoardItem2 > 0)
		{
			slotPos2.y -= SLOT_SPEED * fDelta;
			slotClip2.y += SLOT_SPEED * fDelta;
			if (slotPos2.y < PANEL_DEFAULT_Y)
			{
				slotPos2.y = (m_dicLotteryBoardItems2.Count - 1) * gridLotteryBoardItems2.cellHeight + PANEL_DEFAULT_Y;
				slotClip2.y = -(m_dicLotteryBoardItems2.Count - 1) * gridLotteryBoardItems2.cellHeight;
			}

			panelLotteryBoardItemPack2.transform.localPosition = slotPos2;
			panelLotteryBoardItemPack2.baseClipRegion = slotClip2;

			m_fTimerLotteryBoardItem2 -= fDelta;
			if (m_fTimerLotteryBoardItem2 <= 0)
			{
				slotPos2 = panelLotteryBoardItemPack2.transform.localPosition;
				slotClip2 = panelLotteryBoardItemPack2.baseClipRegion;

				slotPos2.y = PANEL_DEFAULT_Y;
				slotClip2.y = 0;
				panelLotteryBoardItemPack2.transform.localPosition = slotPos2;
				panelLotteryBoardItemPack2.baseClipRegion = slotClip2;

				SpringPanel.Begin(panelLotteryBoardItemPack2.gameObject, new Vector3(0, PANEL_DEFAULT_Y, 0), 6f);
				StartCoroutine(LotteryBoardSlot2MixFinished(0.5f));
			}
		}
		m_iLotteryPickTop2 = (int)(slotPos2.y / (gridLotteryBoardItems2.cellHeight / 2.0f));

		UIPanel panelLotteryBoardItemPack3 = (UIPanel)GetUI("itempack03");
		Vector3 slotPos3 = panelLotteryBoardItemPack3.transform.localPosition;
		Vector4 slotClip3 = panelLotteryBoardItemPack3.baseClipRegion;

		UIGrid gridLotteryBoardItems3 = (UIGrid)GetUI("itempack3_grid");
		// Read before this frame's move and compared afterwards, so the reel tick plays each time
		// the third reel crosses a half-cell boundary.
		int slotPos3Y = (int)(slotPos3.y / (gridLotteryBoardItems3.cellHeight / 2.0f));
		if (m_fTimerLotteryBoardItem3 > 0)
		{
			slotPos3.y -= SLOT_SPEED * fDelta;
			slotClip3.y += SLOT_SPEED * fDelta;
			if (slotPos3.y < PANEL_DEFAULT_Y)
			{
				slotPos3.y = (m_dicLotteryBoardItems3.Count - 1) * gridLotteryBoardItems3.cellHeight + PANEL_DEFAULT_Y;
				slotClip3.y = -(m_dicLotteryBoardItems3.Count - 1) * gridLotteryBoardItems3.cellHeight;
			}

			panelLotteryBoardItemPack3.transform.localPosition = slotPos3;
			panelLotteryBoardItemPack3.baseClipRegion = slotClip3;

			m_fTimerLotteryBoardItem3 -= fDelta;
			if (m_fTimerLotteryBoardItem3 <= 0)
			{
				slotPos3 = panelLotteryBoardItemPack3.transform.localPosition;
				slotClip3 = panelLotteryBoardItemPack3.baseClipRegion;

				slotPos3.y = PANEL_DEFAULT_Y;
				slotClip3.y = 0;
				panelLotteryBoardItemPack3.transform.localPosition = slotPos3;
				panelLotteryBoardItemPack3.baseClipRegion = slotClip3;

				SpringPanel.Begin(panelLotteryBoardItemPack3.gameObject, new Vector3(200, PANEL_DEFAULT_Y, 0), 6f);
				StartCoroutine(LotteryBoardSlot3MixFinished(0.5f));
			}
		}
		m_iLotteryPickTop3 = (int)(slotPos3.y / (gridLotteryBoardItems3.cellHeight / 2.0f));

		if (slotPos3Y != m_iLotteryPickTop3)
		{
			PlaySound("fx_reel");
		}
	}

	IEnumerator LotteryBoardSlot1MixFinished(float fSet)
	{
		yield return new WaitForSeconds(fSet);
	}

	IEnumerator LotteryBoardSlot2MixFinished(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// Skipped when SkipShuffle already scheduled the panel setup. Otherwise the message
		// changes and the mode's panel setup runs a second later.
		if (m_bNextStep == false)
		{
			EditUILabelText("txt_popup_set_empty_contentsReward", "Setting is over.\nLet's start!!!");
			m_bLockShuffleCard = false;

			CGlobalUI.E_REWARD_TYPE rewardType = CGlobalUI.Instance.m_RewardType;
			if (rewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
			{
				StartCoroutine(SetRewardBoardPanel(1.0f));
			}
			else if (rewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
			{
				StartCoroutine(SetLotteryBoardPanel(1.0f));
			}
		}
	}

	IEnumerator LotteryBoardSlot3MixFinished(float fSet)
	{
		yield return new WaitForSeconds(fSet);
	}

	IEnumerator SetLotteryBoardPanel(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// Ends the shuffle: the invisible waiting popup goes, both locks clear, and the board
		// buttons return.
		RemovePopupUI();

		m_bLockShuffleCard = false;
		m_bLockBoardSetting = false;
		m_bNextStep = false;


		ActiveUI("Btt_pick", false, false);
		ActiveUI("Btt_GoBack", true, true);
		ActiveUI("Btt_reset_now_00", true, true);

		Component componentBttResetNow_00 = GetUI("Btt_reset_now_00");
		BoxCollider colBttResetNow_00 = (BoxCollider)componentBttResetNow_00.gameObject.GetComponent<Collider>();
		colBttResetNow_00.enabled = true;
		ActiveUI("Pick_stage", true, true);
		ActiveUI("itempack_back00", false, true);
		ActiveUI("pick_slot_set_00", false, true);

		SetActiveListSelect(false);
		SetActiveListArrow(false);
		SetActiveListBoom(false);
		SetActiveListBoomIcon(false);

		// A pending free start becomes a pick now, and the flag is cleared so the next board reply
		// does not start another.
		if (m_bInitLotterySetting)
		{
			EH_btn_GachaStart();
			m_bInitLotterySetting = false;
		}
	}

	IEnumerator SetRewardBoardPanel(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		m_bLockShuffleCard = false;
		m_bLockBoardSetting = false;

		RemovePopupUI();

		// Mission board: the pick button shows and back and reset hide, then the card buttons are
		// unbound.
		ActiveUI("Btt_pick", true, true);
		ActiveUI("Btt_GoBack", false, true);
		ActiveUI("Btt_reset_now_00", false, true);
		ActiveUI("Pick_stage", true, true);
		ActiveUI("itempack_back00", false, true);
		ActiveUI("pick_slot_set_00", false, true);

		ActiveUI("price_pick_00", false, true);
		ActiveUI("price_pick_img_00", false, true);

		SetActiveListSelect(false);
		SetActiveListArrow(false);
		SetActiveListBoom(false);
		SetActiveListBoomIcon(false);

		EditButtonLinkScript("Btt_inven" + ARROW_CENTER_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_CENTER_INDEX, string.Empty, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_inven" + ARROW_RIGHT_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_RIGHT_INDEX, string.Empty, UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_inven" + ARROW_BOTTOM_INDEX, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_inven" + ARROW_BOTTOM_INDEX, string.Empty, UIButtonMessage.Trigger.OnClick);

		if (CClient.Instance.userData.userInfo.GetClearMapReward(m_iRewardClearMapId) + 1 > 0)
		{
			EditUILabelText("Label_pick_00", null, "script_pick_it");
			EditButtonLinkFunction("Btt_pick", "EH_btn_RewardStart", UIButtonMessage.Trigger.OnClick);
		}
		else
		{
			EditUILabelText("Label_pick_00", null, "script_return_to_main");
			EditButtonLinkFunction("Btt_pick", "GachaFinish", UIButtonMessage.Trigger.OnClick);
		}

		// The mission pick starts at once after setup, with no tap needed.
		EH_btn_RewardStart();
	}

	IEnumerator StartRoulette(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// Phase one lasts ROTATION_TIME_DEFAULT seconds at one step every 0.08 s, starting from
		// index 0.
		m_bLockRoulette = true;
		m_fTimerRoulette1 = CRewardUI.ROTATION_TIME_DEFAULT;
		m_fTimerRoulette2 = 0.08f;
		m_iRouletteIndex_Outer = 0;

		int iRouletteLength = cfBoardSelectInfos.GetLength(0);
		for (int i = 0; i < iRouletteLength; i++)
		{
			ActiveUI(cfBoardSelectInfos[i], false, true);
		}

		// Each of the six boom cells gets one random icon from arrow, odin or gold. A losing
		// result overrides the goal cell's icon below.
		for (int i = 1; i < 7; i++)
		{
			int iIcon = s_random.Next(3);
			if (iIcon == 0)
			{
				ActiveUI("arrow_img_" + i, true, true);
			}
			else if (iIcon == 1)
			{
				ActiveUI("odin_img_" + i, true, true);
			}
			else if (iIcon == 2)
			{
				ActiveUI("gold_img_" + i, true, true);
			}
		}

		if (m_iPickup >= 0)
		{
			// A won slot stops on one of its two arrow indices, chosen at random: slot 0 on 8 or
			// 10, slot 1 on 0 or 6, slot 2 or higher on 2 or 4.
			int iRandom = s_random.Next(2);
			if (m_iPickup == 0)
			{
				m_iRouletteGoalIndex = (iRandom == 0) ? 8 : 10;
			}
			if (m_iPickup == 1)
			{
				m_iRouletteGoalIndex = (iRandom == 0) ? 0 : 6;
			}
			if (m_iPickup >= 2)
			{
				m_iRouletteGoalIndex = (iRandom == 0) ? 2 : 4;
			}
		}
		else
		{
			// With no card won, the goal is an odd (boom) entry, each of the six as likely.
			System.Random randomNum = new System.Random();
			int iRandom = randomNum.Next(0, 6);
			if (iRandom == 0)
			{
				m_iRouletteGoalIndex = 1;
			}
			if (iRandom == 1)
			{
				m_iRouletteGoalIndex = 3;
			}
			if (iRandom == 2)
			{
				m_iRouletteGoalIndex = 7;
			}
			if (iRandom == 3)
			{
				m_iRouletteGoalIndex = 5;
			}
			if (iRandom == 4)
			{
				m_iRouletteGoalIndex = 9;
			}
			if (iRandom >= 5)
			{
				m_iRouletteGoalIndex = 11;
			}

			// Converts an odd board entry to its boom cell number 1..6. For example 1→2, 3→3, 5→4, 7→5,
			// 9→6, and 11 gives 7, which wraps to 1. This matches the "Boom_select_N" names at
			// those positions in cfBoardSelectInfos.
			int indexValue = m_iRouletteGoalIndex / 2 + 2;
			if (indexValue > 6)
				indexValue = 1;

			// The goal cell shows the icon of the actual bonus type, so the roulette lands on
			// gold, odin or arrow to match the reward.
			if (m_RewardContentType == eContentType.gold)
			{
				ActiveUI("gold_img_" + indexValue, true, true);
				ActiveUI("odin_img_" + indexValue, false, true);
				ActiveUI("arrow_img_" + indexValue, false, true);
			}

			if (m_RewardContentType == eContentType.cash)
			{
				ActiveUI("gold_img_" + indexValue, false, true);
				ActiveUI("odin_img_" + indexValue, true, true);
				ActiveUI("arrow_img_" + indexValue, false, true);
			}

			if (m_RewardContentType == eContentType.life)
			{
				ActiveUI("gold_img_" + indexValue, false, true);
				ActiveUI("odin_img_" + indexValue, false, true);
				ActiveUI("arrow_img_" + indexValue, true, true);
			}
		}
	}

	void UpdateRoulette(float fDelta)
	{
		if (m_fTimerRoulette1 > 0)
		{
			// The timer starts at exactly 1.0, so this one-time tween stop fires on the second
			// frame of phase one.
			if (m_fTimerRoulette1 < 1.0f && m_bTimerRouletteFinish == false)
			{
				m_bTimerRouletteFinish = true;
				SetTweenerEnableListArrowScaleColor(false);
				SetTweenerEnableListBoomScaleColor(false);
			}

			int iRouleteLength = cfBoardSelectInfos.GetLength(0);
			m_fTimerRoulette2 -= fDelta;
			// Each step turns off the current highlight, moves one index around the ring of
			// twelve, turns the next one on, lights the column tied to that index, and ticks the
			// roulette sound.
			if (m_fTimerRoulette2 <= 0)
			{
				ActiveUI(cfBoardSelectInfos[m_iRouletteIndex_Outer], false, true);
				m_fTimerRoulette2 = 0.08f;
				m_iRouletteIndex_Outer++;
				if (m_iRouletteIndex_Outer >= iRouleteLength)
				{
					m_iRouletteIndex_Outer = 0;
				}
				ActiveUI(cfBoardSelectInfos[m_iRouletteIndex_Outer], true, true);

				if (m_iRouletteIndex_Outer == 8 ||
					m_iRouletteIndex_Outer == 10)
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, true, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
				}
				else if (m_iRouletteIndex_Outer == 0 ||
						m_iRouletteIndex_Outer == 6)
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, true, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
				}
				else if (m_iRouletteIndex_Outer == 2 ||
						m_iRouletteIndex_Outer == 4)
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, true, true);
				}
				else
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
				}

				PlaySound("fx_roulette");
			}

			m_fTimerRoulette1 -= fDelta;
			if (m_fTimerRoulette1 <= 0)
			{
				// Phase one ends only on a frame where the highlight sits on the goal. Otherwise
				// the timer is held just above zero and stepping continues at full speed until it
				// does.
				if (m_iRouletteIndex_Outer == m_iRouletteGoalIndex)
				{
					// Phase two starts at the goal, so the highlight must make a full lap of
					// twelve slowing steps to return to it. Intervals 0.08, 0.08, 0.1024 and so on
					// add up to roughly four seconds.
					m_fTimerRoulette3 = 1.0f;
					m_fTimerRoulette2 = 0.08f;
					m_fTimerRouletteDeltaUp = 0.08f;
					m_bTimerRouletteFinish = false;
				}
				else
				{
					m_fTimerRoulette1 = 0.0001f;
				}
			}


		}

		if (m_fTimerRoulette3 > 0)
		{
			int iRouleteLength = cfBoardSelectInfos.GetLength(0);
			m_fTimerRoulette2 -= fDelta;
			if (m_fTimerRoulette2 < 0)
			{
				ActiveUI(cfBoardSelectInfos[m_iRouletteIndex_Outer], false, true);

				// The interval grows after every step, which turns into the visible slowdown
				// toward the goal.
				m_fTimerRoulette2 += m_fTimerRouletteDeltaUp;
				m_fTimerRouletteDeltaUp *= CRewardUI.ROTATION_ACCELERATION_RATIO;

				m_iRouletteIndex_Outer++;
				if (m_iRouletteIndex_Outer >= iRouleteLength)
				{
					m_iRouletteIndex_Outer = 0;
				}
				ActiveUI(cfBoardSelectInfos[m_iRouletteIndex_Outer], true, true);

				if (m_iRouletteIndex_Outer == 8 ||
					m_iRouletteIndex_Outer == 10)
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, true, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
				}
				else if (m_iRouletteIndex_Outer == 0 ||
					m_iRouletteIndex_Outer == 6)
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, true, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
				}
				else if (m_iRouletteIndex_Outer == 2 ||
					m_iRouletteIndex_Outer == 4)
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, true, true);
				}
				else
				{
					ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
					ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
				}

				// The spin stops on the goal, the result popup follows after one second, and the
				// column of the won slot stays lit.
				if (m_iRouletteGoalIndex == m_iRouletteIndex_Outer)
				{
					m_fTimerRoulette3 = 0;
					// The spin is over, so Escape no longer skips it while the popup waits.
					m_bLockRoulette = false;

					StartCoroutine(RewardResultPopup(1.0f));

					if (m_iPickup < 0)
					{
						ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
						ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
						ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
					}
					if (m_iPickup == 0)
					{
						ActiveUI("Background-sel" + ARROW_CENTER_INDEX, true, true);
						ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
						ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
					}
					if (m_iPickup == 1)
					{
						ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
						ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, true, true);
						ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
					}
					if (m_iPickup == 2)
					{
						ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
						ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
						ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, true, true);
					}
				}

				PlaySound("fx_roulette");
			}
		}
	}


	IEnumerator RewardResultPopup(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		RemovePopupUI();
		// Clears the spin locks so that Escape, the free-card popup and the BuyTween labels work
		// again while the result is shown.
		m_bLockRoulette = false;
		m_bEnableTweenLock = false;
		m_bNextStep = false;

		string strMessage = string.Empty;

		// Uses the snapshot taken before the pick: a won slot that was fresh shows "Win!!" with
		// the celebration tweens, and a slot that was already taken, or no slot, shows "Boom!".
		int iRoleteCount = 0;
		if (m_iPickup == 0)
		{
			iRoleteCount = m_PickLife0;
		}
		if (m_iPickup == 1)
		{
			iRoleteCount = m_PickLife1;
		}
		if (m_iPickup == 2)
		{
			iRoleteCount = m_PickLife2;
		}

		if (m_iPickup >= 0)
		{
			if (iRoleteCount == 0)
			{
				strMessage = "Win!!";
				SetTweenerEnableListArrowScaleColor(true);
				SetTweenerEnableListBoomScaleColor(true);
			}
			else
			{
				strMessage = "Boom!";
			}
		}
		else
		{
			strMessage = "Boom!";
		}

		int iImageUiIndex = 0;

		// The won slot's price panel is hidden, and its column base is kept to find its rare
		// marker later.
		if (m_iPickup == 0)
		{
			ActiveUI("panel_cash" + ARROW_CENTER_INDEX, false, true);
			iImageUiIndex = ARROW_CENTER_INDEX;
		}
		if (m_iPickup == 1)
		{
			ActiveUI("panel_cash" + ARROW_RIGHT_INDEX, false, true);
			iImageUiIndex = ARROW_RIGHT_INDEX;
		}
		if (m_iPickup == 2)
		{
			ActiveUI("panel_cash" + ARROW_BOTTOM_INDEX, false, true);
			iImageUiIndex = ARROW_BOTTOM_INDEX;
		}

		EditUILabelText("Label_Boom_BL", strMessage);
		EditUILabelText("Label_Boom_L", strMessage);
		EditUILabelText("Label_Boom_BR", strMessage);
		EditUILabelText("Label_Boom_TL", strMessage);
		EditUILabelText("Label_Boom_R", strMessage);
		EditUILabelText("Label_Boom_TR", strMessage);

		GameObject gameObjectPopup = GameObject.Instantiate((GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));
		string strPostfix = "Winning";
		AddDynamicUI(gameObjectPopup.transform, "Anchor", strPostfix);
		AddPopupUI(gameObjectPopup.transform.name);

		EditButtonLinkScript("Btt_close" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_close" + strPostfix, "RouletteFinished", UIButtonMessage.Trigger.OnClick);

		SetColor("Background" + strPostfix, new Color(0, 0, 0, 0.0f), false);

		COptionControl optionControl = (COptionControl)(CClient.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL));
		// With effects switched off, every AudioSource inside the popup's effect object is muted
		// before it is shown.
		if (optionControl.m_iFX == COptionControl.E_FX.FX_OFF)
		{
			Component componentFx = GetUI("Fx_card_select" + strPostfix);
			if (componentFx != null)
			{
				Component[] components = componentFx.transform.GetComponentsInChildren(typeof(AudioSource), true);
				if (components.Length > 0)
				{
					for (int i = 0; i < components.Length; i++)
					{
						AudioSource audioSource = (AudioSource)components[i];
						audioSource.mute = true;
					}
				}
			}
		}

		PlaySound("fx_gamble_success");

		ActiveUI("Fx_card_select" + strPostfix, true, true);
		ActiveUI("Fx_success_set" + strPostfix, true, true);
		ActiveUI("success_icon" + strPostfix, true, true);
		ActiveUI("Fx_fail_set" + strPostfix, false, true);

		// On a boom with a positive gold, cash or life reward, the goal's boom cell shows "x" plus
		// the amount and its panel tween runs. Goal 5 maps to cell 4 and panel index 3.
		if (strMessage != "Win!!")
		{
			if (m_RewardContentType == eContentType.gold || m_RewardContentType == eContentType.cash || m_RewardContentType == eContentType.life)
			{ 
				if (m_RewardContentValue > 0)
				{
					int indexValue = m_iRouletteGoalIndex / 2 + 2;
					if (indexValue > 6)
						indexValue = 1;

					ActiveUI("result_count_" + indexValue, true, true);
					EditUILabelText("result_count_" + indexValue, "x" + m_RewardContentValue);
					SetTweenerEnable(CRewardUI.cfObjBoomInfos[indexValue - 1], true);
				}
			}
		}
		StartCoroutine(RemoveResultEffect(2.8f, strPostfix));

		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			EditButtonLinkScript("Btt_popup_set_ok_no_ok" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + strPostfix, "RouletteFinished", UIButtonMessage.Trigger.OnClick);
			ActiveUI("Btt_popup_set_ok_no_ok" + strPostfix, false, true);
		}
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			ActiveUI("Btt_popup_set_ok_no_ok" + strPostfix, false, true);
		}

		CItemControl itemControl = (CItemControl)(CClient.Instance.Control(CControl.EControlID.CI_START_INIT));
		int iPlayer_chp = CClient.Instance.userData.userInfo.GetPlayerChapter();
		CLotteryPrice clotteryPrice = itemControl.GetLotteryPrice(iPlayer_chp);
		EditUILabelText("price_reset_00" + strPostfix, clotteryPrice.m_iResetPrice.ToString());
		EditButtonLinkScript("Btt_GoBack_result" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_GoBack_result" + strPostfix, "EH_btn_GoBack", UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_popup_set_ok_no_no" + strPostfix, this, UIButtonMessage.Trigger.OnClick);

		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			EditButtonLinkFunction("Btt_popup_set_ok_no_no" + strPostfix, "RouletteFinished", UIButtonMessage.Trigger.OnClick);
			EditUILabelText("txt_Cancel_popup_x" + strPostfix, null, "script_get_reward");
			ActiveUI("popup_txt_cost_num" + strPostfix, false, true);
			ActiveUI("popup_image_gold" + strPostfix, false, true);
		}

		// With mission rewards left, close and cancel lead to another round. With none, they lead
		// to the inventory and show the caution line.
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			int iRewardCount = CClient.Instance.userData.userInfo.GetClearMapReward(m_iRewardClearMapId);
			if (iRewardCount > 0)
			{
				EditButtonLinkScript("Btt_close" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_close" + strPostfix, "EH_btn_OnceMore", UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_popup_set_ok_no_no" + strPostfix, "EH_btn_OnceMore", UIButtonMessage.Trigger.OnClick);
				EditUILabelText("txt_Cancel_popup_x" + strPostfix, null, "script_oncemore");
				EditUILabelText("pick_count_num_00" + strPostfix, iRewardCount.ToString());
				ActiveUI("popup_txt_cost_num" + strPostfix, false, true);
				ActiveUI("popup_image_gold" + strPostfix, false, true);
				ActiveUI("txt_popup_set_ok_no_caution" + strPostfix, false, true);
			}
			else
			{
				EditButtonLinkScript("Btt_close" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_close" + strPostfix, "RewardFinish", UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_popup_set_ok_no_no" + strPostfix, "RewardFinish", UIButtonMessage.Trigger.OnClick);
				EditUILabelText("txt_Cancel_popup_x" + strPostfix, "Return to the inven");
				ActiveUI("popup_txt_cost_num" + strPostfix, false, true);
				ActiveUI("popup_image_gold" + strPostfix, false, true);
				ActiveUI("txt_popup_set_ok_no_caution" + strPostfix, true, true);
			}

			ActiveUI("Btt_popup_set_ok_no_no" + strPostfix, false, true);
			ActiveUI("Btt_GoBack_result" + strPostfix, false, true);
			// Waits one frame before finishing the popup in mission mode.
			yield return null;
		}

		// Only a won, fresh slot shows its item name. A card whose rare marker is lit also gets
		// its close button unbound and a screenshot taken 2.4 s later for sharing.
		if ((m_iPickup >= 0) && (m_iPickup < m_dicLotteryBoardItems.Count) && (iRoleteCount == 0))
		{
			CLotteryItem item = m_dicLotteryBoardItems[m_iPickup];

			if (item.m_Item != null)
			{
				EditUILabelText("txt_popup_set_ok_no_name" + strPostfix, item.m_Item.m_itemShopInfo.m_strItemEnumType);
			}

			if (GetActiveUI("item_rare" + iImageUiIndex))
			{
				EditButtonLinkScript("Btt_close" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
				EditButtonLinkFunction("Btt_close" + strPostfix, string.Empty, UIButtonMessage.Trigger.OnClick);

				string shareMsg = CLocalization.Get("script_facebookshare_msg_type3", false);

				CSoomlaManager.Instance.m_strMessage = shareMsg;

				StartCoroutine(CSoomlaManager.Instance.SoomlaTakeScreenshotDelay(2.4f));
			}

			ActiveUI("txt_popup_set_ok_no_name" + strPostfix, false, true);
			ActiveUI("popup_item_rune" + strPostfix, false, true);
			ActiveUI("popup_rune_circle" + strPostfix, false, true);
		}
		else
		{
			EditUILabelText("txt_popup_set_ok_no_name" + strPostfix, "FAILED");
			ActiveUI("txt_popup_set_ok_no_name" + strPostfix, false, true);
			EditUISprite("popup_item", "failed");
			ActiveUI("popup_item" + strPostfix, false, true);
			ActiveUI("popup_item_rune" + strPostfix, false, true);
			ActiveUI("popup_rune_circle" + strPostfix, false, true);
		}

		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			ActiveUI("Btt_popup_set_ok_no_ok" + strPostfix, false, true);
			ActiveUI("Btt_popup_set_ok_no_no" + strPostfix, false, true);
			ActiveUI("Btt_GoBack_result" + strPostfix, false, true);
			ActiveUI("popup_image_gold" + strPostfix, false, true);
		}
	}

	IEnumerator RemoveResultEffect(float fSecond, string strPostfix)
	{
		// Runs 2.8 s after the popup opens, after the effects have played, and ends the tap
		// handling.
		yield return new WaitForSeconds(fSecond);

		ActiveUI("Btt_touch" + strPostfix, false, true);
		ActiveUI("Btt_touch0" + strPostfix, false, true);
		int iRoleteCount = 0;
		if (m_iPickup == 0)
		{
			iRoleteCount = m_PickLife0;
		}
		if (m_iPickup == 1)
		{
			iRoleteCount = m_PickLife1;
		}
		if (m_iPickup == 2)
		{
			iRoleteCount = m_PickLife2;
		}
		// Mission mode lights the counters here, because it never reaches RewardStart_Finished
		// through the lottery close button.
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			if (m_RewardContentValue > 0)
			{
				if (m_RewardContentType == eContentType.gold) SetTweenerEnable("Btt_gold_set", true);
				if (m_RewardContentType == eContentType.cash) SetTweenerEnable("Btt_cash_set", true);
				if (m_RewardContentType == eContentType.life) SetTweenerEnable("Btt_life_set", true);
			}

			if ((m_iPickup >= 0) && (m_iPickup < m_dicLotteryBoardItems.Count) && (iRoleteCount == 0))
			{
				CLotteryItem item = m_dicLotteryBoardItems[m_iPickup];
				if (item.m_ContentsCategory == eContentType.gold) SetTweenerEnable("Btt_gold_set", true);
				if (item.m_ContentsCategory == eContentType.cash) SetTweenerEnable("Btt_cash_set", true);
				if (item.m_ContentsCategory == eContentType.life) SetTweenerEnable("Btt_life_set", true);
			}

			CGlobalUI.Instance.SetMainUI(this);
		}

		int iImageUiIndex = 0;

		if (m_iPickup == 0)
		{
			iImageUiIndex = ARROW_CENTER_INDEX;
		}
		if (m_iPickup == 1)
		{
			iImageUiIndex = ARROW_RIGHT_INDEX;
		}
		if (m_iPickup == 2)
		{
			iImageUiIndex = ARROW_BOTTOM_INDEX;
		}

		// Share and continue buttons appear only for a fresh won card item, not a currency, whose
		// rare marker is lit. Every other result goes straight to the normal result buttons.
		if ((m_iPickup >= 0) && (iRoleteCount == 0) &&
			(m_dicLotteryBoardItems[m_iPickup] != null) &&
			m_dicLotteryBoardItems[m_iPickup].m_ContentsCategory != eContentType.life &&
			m_dicLotteryBoardItems[m_iPickup].m_ContentsCategory != eContentType.gold &&
			m_dicLotteryBoardItems[m_iPickup].m_ContentsCategory != eContentType.cash &&
			 GetActiveUI("item_rare" + iImageUiIndex))
		{
			ActiveUI("Btt_popup_share_reward" + strPostfix, true, true);
			EditButtonLinkFunction("Btt_popup_share_reward" + strPostfix, "EH_btn_ShareImage_Facebook", UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_popup_share_reward" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
			SetUIData("Btt_popup_share_reward" + strPostfix, 3, UIButtonMessage.Trigger.OnClick);

			ActiveUI("Btt_popup_share_continue" + strPostfix, true, true);
			EditButtonLinkFunction("Btt_popup_share_continue" + strPostfix, "HideShareUI", UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_popup_share_continue" + strPostfix, this, UIButtonMessage.Trigger.OnClick);
		}
		else
		{
			RemoveResultPopup();
		}
	}

	// 효과 사라지게
	void RemoveResultPopup()
	{
		string strPostfix = "Winning";
		// Both modes show the same controls: cancel and back visible, cost and gold icon hidden.
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			ActiveUI("Btt_popup_set_ok_no_no" + strPostfix, true, true);
			ActiveUI("Btt_GoBack_result" + strPostfix, true, true);
			ActiveUI("popup_txt_cost_num" + strPostfix, false, true);
			ActiveUI("popup_image_gold" + strPostfix, false, true);
		}

		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			ActiveUI("Btt_popup_set_ok_no_no" + strPostfix, true, true);
			ActiveUI("Btt_GoBack_result" + strPostfix, true, true);
			ActiveUI("popup_txt_cost_num" + strPostfix, false, true);
			ActiveUI("popup_image_gold" + strPostfix, false, true);
		}
	}

	void EH_btn_RemoveResultEffect()
	{
		RemoveResultPopup();
	}

	void RouletteFinished()
	{
		RemovePopupUI();
		RewardStart_Finished();
	}

	void EH_btn_OnceMore()
	{
		// Lottery: the board is restored and another free pick is requested straight away.
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA)
		{
			RewardStart_Finished();
			EH_btn_GachaStart();
		}

		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_MISSION)
		{
			SetUIButtonEnabled("Btt_pick", true, true);
			ActiveUI("Btt_pick", true, true);
			ActiveUI("Btt_GoBack", true, true);
			ActiveUI("Btt_reset_now_00", false, true);
			ActiveUI("Pick_stage", true, true);
			ActiveUI("itempack_back00", false, true);
			ActiveUI("pick_slot_set_00", false, true);
			SetActiveListSelect(false);
			SetTweenerEnableListArrow(false);
			SetTweenerEnableListBoom(false);
			SetActiveListBoom(false);
			SetActiveListBoomIcon(false);

			ActiveUI("Background-sel" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("Background-sel" + ARROW_BOTTOM_INDEX, false, true);
			// Mission: the board and the pick button are reset, then a new reward is requested and
			// the button hides again until the reply arrives.
			RewardOnemore();

			CGameClient _gameClient = (CGameClient)CNetClient.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
			_gameClient.SendC_GS_SELECT_REWARD(CClient.Instance.gameInfo.m_gameStage, 0, 0);

			ActiveUI("Btt_pick", false, true);
			RemovePopupUI();
			CGlobalUI.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
			StartCoroutine("WaitForCloseEmpty", 10);
		}
	}

	// 재도전 버튼 눌렀을 때 슬롯머신 재배치 시키기 위해
	void ResultPopupResetBoard()
	{
		// OK on the free-shuffle popup: the finished result is closed and the board reset runs,
		// which in lottery mode requests a new board with a free start.
		RouletteFinished();
		EH_btn_Reset_RewardCard();
	}

	void EffectRewardPoint(int iRank, int iRemainPoint)
	{
		// Rank indices below 4 draw nothing. From 4 up, the point count is rank minus 3.
		if (iRank < 4)
			return;

		iRank -= 3;

		if (iRank > 0)
		{
			// Points 1 to count are shown, and the first count minus remaining of them are drawn
			// as consumed. For a count of 3 with 1 remaining, points 1 and 2 are consumed and
			// point 3 stays lit.
			for (int i = 1; i <= iRank; i++)
			{
				ActiveUI("lottery_point_0" + i, true, true);
				// Consumption으로 연출
				if (i <= iRank - iRemainPoint)
				{
					ActiveUI("lottery_point_consume_0" + i, true, true);
				}
				else ActiveUI("lottery_point_consume_0" + i, false, true);

				Component[] components = GetUI("lottery_point_0" + i).GetComponentsInChildren<Component>(true);
				for (int j = 0; j < components.Length; j++)
				{
					Type compType = components[j].GetType();
					// Only exact TweenColor and TweenScale components get the 0.1 s delay.
					// Subclasses are skipped, because the comparison is on the exact type.
					if (compType == typeof(TweenColor) || compType == typeof(TweenScale))
					{
						UITweener tweenData = (UITweener)components[j];
						tweenData.delay = 0.1f;
					}
				}
			}

			if (iRank < 5)
			{
				// Point slots above the count, up to 5, are hidden along with their consumed
				// marks.
				for (int k = iRank + 1; k <= 5; k++)
				{
					ActiveUI("lottery_point_0" + k, false, true);
					ActiveUI("lottery_point_consume_0" + k, false, true);
				}
			}
		}
	}

	void EH_btn_GoShopLife()
	{
		// Shop popups are refused while a pick or a shuffle is running.
		if (m_bEnableTweenLock || m_bLockBoardSetting)
			return;

		CShopPopupManager.Instance.BuildLifeShopPopup(this);
	}

	void EH_btn_GoShopGold()
	{
		if (m_bEnableTweenLock || m_bLockBoardSetting)
			return;

		CShopPopupManager.Instance.BuildGoldShopPopup(this);
	}

	void EH_btn_GoShopCash()
	{
		if (m_bEnableTweenLock || m_bLockBoardSetting)
			return;

		CShopPopupManager.Instance.BuildCashShopPopup(this);
	}

	void SetActiveListSelect(bool isActive)
	{
		int iLength = cfBoardSelectInfos.GetLength(0);

		for (int i = 0; i < iLength; i++)
		{
			ActiveUI(cfBoardSelectInfos[i], isActive, true);
		}
	}

	void SetActiveListArrow(bool isActive)
	{
		int iLength = CRewardUI.cfObjBoardInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			ActiveUI(CRewardUI.cfObjBoardInfos[i], isActive, true);
		}
	}

	void SetTweenerEnableListArrow(bool isEnable)
	{
		int iLength = CRewardUI.cfObjBoardInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			SetTweenerEnable(CRewardUI.cfObjBoardInfos[i], isEnable);
		}
	}

	void SetTweenerEnableListArrowScaleColor(bool isEnable)
	{
		int iLength = CRewardUI.cfObjBoardInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			Component componentArrow = GetUI(CRewardUI.cfObjBoardInfos[i]);
			Component[] components = componentArrow.GetComponentsInChildren<Component>(true);
			for (int j = 0; j < components.Length; j++)
			{
				Type compType = components[j].GetType();
				// Only exact TweenColor and TweenScale components are touched. Each is reset, then
				// played forward when enabling and in reverse when disabling.
				if (compType == typeof(TweenColor) || compType == typeof(TweenScale))
				{
					UITweener tweenData = (UITweener)components[j];
					tweenData.enabled = isEnable;
					tweenData.Reset(false);
					tweenData.Play(isEnable);
				}
			}
		}
	}

	void SetActiveListBoom(bool isActive)
	{
		int iLength = CRewardUI.cfObjBoomInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			ActiveUI(CRewardUI.cfObjBoomInfos[i], isActive, true);
		}
	}

	void SetActiveListBoomIcon(bool isActive)
	{
		int iLength = CRewardUI.cfObjBoomIconInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			ActiveUI(CRewardUI.cfObjBoomIconInfos[i], isActive, true);
		}
	}

	void SetTweenerEnableListBoom(bool isEnable)
	{
		int iLength = CRewardUI.cfObjBoomInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			SetTweenerEnable(CRewardUI.cfObjBoomInfos[i], isEnable);
		}
	}

	void SetTweenerEnableListBoomScaleColor(bool isEnable)
	{
		int iLength = CRewardUI.cfObjBoomInfos.GetLength(0);
		for (int i = 0; i < iLength; i++)
		{
			Component componentBoom = GetUI(CRewardUI.cfObjBoomInfos[i]);
			Component[] components = componentBoom.GetComponentsInChildren<Component>(true);
			for (int j = 0; j < components.Length; j++)
			{
				Type compType = components[j].GetType();
				if (compType == typeof(TweenColor) || compType == typeof(TweenScale))
				{
					UITweener tweenData = (UITweener)components[j];
					tweenData.enabled = isEnable;
					tweenData.Reset(false);
					tweenData.Play(isEnable);
				}
			}
		}
	}

	private AudioSource InitSound(string strSoundName)
	{
		// Instantiates the sound prefab by name and returns its AudioSource, or null when the
		// prefab has none.
		UnityEngine.Object UnitySoundOb = ResourceSwitcher.Load("Prefabs/zSound/" + strSoundName);
		GameObject gameObjectSound = (GameObject)GameObject.Instantiate(UnitySoundOb);
		AudioSource audioSource = (AudioSource)gameObjectSound.GetComponent(typeof(AudioSource));
		if (audioSource == null) return null;
		return audioSource;
	}

	void PlaySound(string sSoundName)
	{
		COptionControl optionCtrl = (COptionControl)(CClient.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL));
		// Sounds play only with effects on. Each of the two names keeps its own pool, and other
		// names are ignored.
		if (optionCtrl.m_iFX == COptionControl.E_FX.FX_ON)
		{
			if (sSoundName == "fx_reel")
			{
				// Up to ten instances are created. After that the first idle one is reused, and
				// when all ten are busy the sentinel key is absent from the pool and nothing
				// plays.
				if (m_dicReelSound.Count < 10)
				{
					AudioSource audioSource = InitSound(sSoundName);
					m_dicReelSound.Add(m_dicReelSound.Count, audioSource);
					audioSource.gameObject.SetActive(true);
					audioSource.Play();
				}
				else
				{
					int index = 20;
					foreach (int key in m_dicReelSound.Keys)
					{
						if (m_dicReelSound[key].isPlaying == false)
						{
							index = key;
							break;
						}
					}
					if (m_dicReelSound.ContainsKey(index))
					{
						m_dicReelSound[index].gameObject.SetActive(true);
						m_dicReelSound[index].Play();
					}
				}
			}
			if (sSoundName == "fx_roulette")
			{
				if (m_dicRouletteSound.Count < 10)
				{
					AudioSource audioSource = InitSound(sSoundName);
					m_dicRouletteSound.Add(m_dicRouletteSound.Count, audioSource);
					audioSource.gameObject.SetActive(true);
					audioSource.Play();
				}
				else
				{
					int index = 10;
					foreach (int key in m_dicRouletteSound.Keys)
					{
						if (m_dicRouletteSound[key].isPlaying == false)
						{
							index = key;
							break;
						}
					}
					if (m_dicRouletteSound.ContainsKey(index))
					{
						m_dicRouletteSound[index].gameObject.SetActive(true);
						m_dicRouletteSound[index].Play();
					}
				}
			}
		}
	}

	//------------ 연출

	private IEnumerator OptionTweenFinished(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// Second half of a loop with OptionTween: each flagged card switches back from option text
		// to grade, growth number and stat, then OptionTween runs again a second later.
		if (m_bShowItemOption0)
		{
			ActiveUI("txt_item_option" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("txt_item_g_num" + ARROW_CENTER_INDEX, true, true);
			ActiveUI("img_chapter_bg" + ARROW_CENTER_INDEX, true, true);
			ActiveUI("txt_item_g" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("txt_item_Rarity" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("image_grade" + ARROW_CENTER_INDEX, true, true);
			ActiveUI("txt_item_stat" + ARROW_CENTER_INDEX, true, true);
		}

		if (m_bShowItemOption1)
		{
			ActiveUI("txt_item_option" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("txt_item_g_num" + ARROW_RIGHT_INDEX, true, true);
			ActiveUI("img_chapter_bg" + ARROW_RIGHT_INDEX, true, true);
			ActiveUI("txt_item_g" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("txt_item_Rarity" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("image_grade" + ARROW_RIGHT_INDEX, true, true);
			ActiveUI("txt_item_stat" + ARROW_RIGHT_INDEX, true, true);
		}

		if (m_bShowItemOption2)
		{
			ActiveUI("txt_item_option" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("txt_item_g_num" + ARROW_BOTTOM_INDEX, true, true);
			ActiveUI("img_chapter_bg" + ARROW_BOTTOM_INDEX, true, true);
			ActiveUI("txt_item_g" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("txt_item_Rarity" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("image_grade" + ARROW_BOTTOM_INDEX, true, true);
			ActiveUI("txt_item_stat" + ARROW_BOTTOM_INDEX, true, true);
		}

		StartCoroutine(OptionTween(1.0f));
	}

	private IEnumerator OptionTween(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// First half of the loop: flagged cards show option text in place of grade and stat for
		// one second.
		if (m_bShowItemOption0)
		{
			ActiveUI("txt_item_option" + ARROW_CENTER_INDEX, true, true);
			ActiveUI("txt_item_g_num" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("img_chapter_bg" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("txt_item_g" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("txt_item_Rarity" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("image_grade" + ARROW_CENTER_INDEX, false, true);
			ActiveUI("txt_item_stat" + ARROW_CENTER_INDEX, false, true);
		}

		if (m_bShowItemOption1)
		{
			ActiveUI("txt_item_option" + ARROW_RIGHT_INDEX, true, true);
			ActiveUI("txt_item_g_num" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("img_chapter_bg" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("txt_item_g" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("txt_item_Rarity" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("image_grade" + ARROW_RIGHT_INDEX, false, true);
			ActiveUI("txt_item_stat" + ARROW_RIGHT_INDEX, false, true);
		}

		if (m_bShowItemOption2)
		{
			ActiveUI("txt_item_option" + ARROW_BOTTOM_INDEX, true, true);
			ActiveUI("txt_item_g_num" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("img_chapter_bg" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("txt_item_g" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("txt_item_Rarity" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("image_grade" + ARROW_BOTTOM_INDEX, false, true);
			ActiveUI("txt_item_stat" + ARROW_BOTTOM_INDEX, false, true);
		}

		StartCoroutine(OptionTweenFinished(1.0f));
	}

	IEnumerator BuyTweenFinished(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// Lottery mode only, when no pick is running and the board has at least three slots. Each
		// slot not yet picked shows its cost, then BuyTween switches it to the buy label a second
		// later.
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA && m_bEnableTweenLock == false && m_dicLotteryBoardItems.Count > 2)
		{
			if (m_dicLotteryBoardItems[0].m_I_Picked == 0)
			{
				ActiveUI("cost_image" + ARROW_CENTER_INDEX, true, true);
				ActiveUI("txt_cost" + ARROW_CENTER_INDEX, true, true);
				ActiveUI("txt_buy" + ARROW_CENTER_INDEX, false, true);
			}
			if (m_dicLotteryBoardItems[1].m_I_Picked == 0)
			{
				ActiveUI("cost_image" + ARROW_RIGHT_INDEX, true, true);
				ActiveUI("txt_cost" + ARROW_RIGHT_INDEX, true, true);
				ActiveUI("txt_buy" + ARROW_RIGHT_INDEX, false, true);
			}
			if (m_dicLotteryBoardItems[2].m_I_Picked == 0)
			{
				ActiveUI("cost_image" + ARROW_BOTTOM_INDEX, true, true);
				ActiveUI("txt_cost" + ARROW_BOTTOM_INDEX, true, true);
				ActiveUI("txt_buy" + ARROW_BOTTOM_INDEX, false, true);
			}
		}

		StartCoroutine(BuyTween(1.0f));

		yield break;
	}

	IEnumerator BuyTween(float fSet)
	{
		yield return new WaitForSeconds(fSet);

		// Counterpart of BuyTweenFinished: unpicked slots show the buy label in place of the cost.
		// The two coroutines restart each other for as long as the scene exists.
		if (CGlobalUI.Instance.m_RewardType == CGlobalUI.E_REWARD_TYPE.REWARD_GACHA && m_bEnableTweenLock == false && m_dicLotteryBoardItems.Count > 2)
		{
			if (m_dicLotteryBoardItems[0].m_I_Picked == 0)
			{
				ActiveUI("cost_image" + ARROW_CENTER_INDEX, false, true);
				ActiveUI("txt_cost" + ARROW_CENTER_INDEX, false, true);
				ActiveUI("txt_buy" + ARROW_CENTER_INDEX, true, true);
			}
			if (m_dicLotteryBoardItems[1].m_I_Picked == 0)
			{
				ActiveUI("cost_image" + ARROW_RIGHT_INDEX, false, true);
				ActiveUI("txt_cost" + ARROW_RIGHT_INDEX, false, true);
				ActiveUI("txt_buy" + ARROW_RIGHT_INDEX, true, true);
			}
			if (m_dicLotteryBoardItems[2].m_I_Picked == 0)
			{
				ActiveUI("cost_image" + ARROW_BOTTOM_INDEX, false, true);
				ActiveUI("txt_cost" + ARROW_BOTTOM_INDEX, false, true);
				ActiveUI("txt_buy" + ARROW_BOTTOM_INDEX, true, true);
			}
		}

		StartCoroutine(BuyTweenFinished(1.0f));

		yield break;
	}

}
