/*
 * Describes every message exchanged with the game server. The using aliases give each field
 * wrapper a short name whose type fixes its width: N8 a byte, N16 a short, N32 an int, N64 a long,
 * F64 a double, B a bool, S a string, T a time. SUB numbers the requests from 1 and the replies
 * from 1001. Each reply is a PKS_PACKET class named like its sub-code and built from these
 * wrappers, PKS_ARRAY lists and the nested Pack* records. CGameClient sends the requests; the
 * reply classes hold the fields the handlers read.
 */
using NetworkLibrary.Packet;
using B = NetworkLibrary.Packet.PKS_BOOL;
using N8 = NetworkLibrary.Packet.PKS_VALUE<byte>;
using N16 = NetworkLibrary.Packet.PKS_VALUE<short>;
using N32 = NetworkLibrary.Packet.PKS_VALUE<int>;
using N64 = NetworkLibrary.Packet.PKS_VALUE<long>;
using F64 = NetworkLibrary.Packet.PKS_VALUE<double>;
using S = NetworkLibrary.Packet.PKS_STRING;
using T = NetworkLibrary.Packet.PKS_TIME;

namespace GameServer
{
	/// <summary>
	/// The game server's packets: C_GS_* are requests (CGameClient.SendC_GS_*), GS_C_* the replies and
	/// pushes, each a class named like its sub-code holding the fields the handlers read.
	/// </summary>
	public class CGamePacket
	{
		/// <summary>
		/// Requests count up from 1 in declared order, from C_GS_MAIN_ENTER = 1 and C_GS_MAIL_ITEM
		/// = 6 to C_GS_ADMIN_RESETALL = 41 and C_GS_QUEST_REWARD = 42. A name inserted in the
		/// middle would shift every later value, so a new request goes at the end, as
		/// C_GS_QUEST_REWARD does.
		/// </summary>
		public enum SUB
		{
			C_GS_MAIN_ENTER = 1, C_GS_DAILY_CHECK, C_GS_EVENT_SHOP, C_GS_EVENT_LIST, C_GS_MAIL_LIST, C_GS_MAIL_ITEM,
			C_GS_QUEST_LIST, C_GS_QUEST_PROCESS, C_GS_CLEAR_MAP_LIST, C_GS_GET_PAID_PACKAGE_INFO, C_GS_KAKAO_FRIEND_LIST,
			C_GS_KAKAO_INVITE_LIST, C_GS_KAKAO_INVITE, C_GS_KAKAO_FRIEND_GIFT, C_GS_KAKAO_GIFT_COUPON, C_GS_DIS_ACCOUNT_REGIST,
			C_GS_UPDATE_ID, C_GS_FLAG_EGG, C_GS_EQUIP_ITEM, C_GS_SHOP_PURCHASE, C_GS_SHOP_CASH, C_GS_SHOP_GOLD, C_GS_SHOP_LIFE,
			C_GS_SHOP_ITEM, C_GS_EVENT_CONTINUE, C_GS_MONTHLY_PACKAGE_LIST, C_GS_OPTION_REVIEW, C_GS_SHARE_REWARD,
			C_GS_PVP_RES_INVITE_FRIEND, C_GS_GAME_RESULT, C_GS_PVP_GAME_RESULT, C_GS_SELECT_REWARD, C_GS_GET_LOTTERYBOARD,
			C_GS_PICK_LOTTERY, C_GS_ADMIN_LEVEL, C_GS_ADMIN_ITEM, C_GS_ADMIN_LIFE, C_GS_ADMIN_GOLD, C_GS_ADMIN_CASH,
			C_GS_ADMIN_RESET, C_GS_ADMIN_RESETALL,
			C_GS_QUEST_REWARD,

			/// <summary>
			/// Replies count up from 1001 in alphabetical order, so GS_C_ADMIN_CASH is 1001,
			/// GS_C_MAIN_ENTER 1025 and GS_C_TUTORIAL_REWARD 1047. Inserting a name shifts every
			/// value after it. Several replies have no request of the same name, such as
			/// GS_C_OVERLAP_USER, GS_C_SERVER_CHECK_INFO and GS_C_PVP_CREATE_ROOM. Several requests
			/// have no reply class of their own, such as C_GS_QUEST_PROCESS and C_GS_EQUIP_ITEM.
			/// </summary>
			GS_C_ADMIN_CASH = 1001, GS_C_ADMIN_GOLD, GS_C_ADMIN_LEVEL, GS_C_ADMIN_LIFE, GS_C_ADMIN_RESET, GS_C_ADMIN_RESETALL,
			GS_C_CLEAR_MAP_LIST, GS_C_DAILY_CHECK, GS_C_EVENT_ADC_REWARD, GS_C_EVENT_CONTINUE, GS_C_EVENT_LIST, GS_C_EVENT_REWARD,
			GS_C_EVENT_SHOP, GS_C_GAME_RESULT, GS_C_GET_ITEM_MESSAGE, GS_C_GET_LOTTERYBOARD, GS_C_GET_PAID_PACKAGE_INFO,
			GS_C_KAKAO_FRIEND_GIFT, GS_C_KAKAO_FRIEND_LIST, GS_C_KAKAO_GIFT_COUPON, GS_C_KAKAO_INVITE, GS_C_KAKAO_INVITE_LIST,
			GS_C_MAIL_ITEM, GS_C_MAIL_LIST, GS_C_MAIN_ENTER, GS_C_MONTHLY_PACKAGE_LIST, GS_C_OPTION_REVIEW,
			GS_C_OPTION_REVIEW_CONFORM, GS_C_OVERLAP_USER, GS_C_PICK_LOTTERY, GS_C_PURCHASE_PACKAGE, GS_C_PVP_CREATE_ROOM,
			GS_C_PVP_GAME_RESULT, GS_C_PVP_REQ_INVITE_FRIEND, GS_C_PVP_RES_INVITE_FRIEND, GS_C_PVP_USER_LIST, GS_C_QUEST_LIST,
			GS_C_QUEST_REWARD, GS_C_SELECT_REWARD, GS_C_SERVER_CHECK_INFO, GS_C_SHARE_REWARD, GS_C_SHOP_CASH, GS_C_SHOP_GOLD,
			GS_C_SHOP_ITEM, GS_C_SHOP_LIFE, GS_C_SHOP_PURCHASE, GS_C_TUTORIAL_REWARD,
		}

		/// <summary>
		/// MONTHLY is 0 and ROOKIE is 1.
		/// </summary>
		public enum E_PAID_PACKAGE_TYPE { MONTHLY, ROOKIE }

		/// <summary>
		/// One item: a 64-bit unique id and a 32-bit index.
		/// </summary>
		public class PackItem { public N64 m_nUniqueID; public N32 m_nIndex; }
		/// <summary>
		/// A mail nests a whole PackItem next to its own 64-bit serial, the value that
		/// SendC_GS_MAIL_ITEM sends back.
		/// </summary>
		public class PackMailInfo { public N64 m_nSerial; public PackItem m_PackItem; public N32 eContentType, eContentValue; }
		public class PackQuest { public N32 questIndex, state, value; }
		public class PackEvent { public N32 eventIndex, eventType, value; public S name; }
		/// <summary>
		/// Rank, kill and star scores, max score, reward count and date have same-named
		/// counterparts in stClearMapInfo, where the date is m_dtClearDate and the count
		/// m_iRewardCount.
		/// </summary>
		public class PackClearMap { public N32 m_nUnitIndex, m_nClearRank, m_nClearScore_Kill, m_nClearScore_Star, m_nMaxScore, m_nRewardCount; public T m_ClearDate; }
		/// <summary>
		/// Its rank, drop cash, drop exp, limit time, map index and clear time line up with
		/// stClearMapInfo's eClearRank, nDropCapCash, nDropExp, n32LimitTime, n32MapIndex and
		/// tClearTime.
		/// </summary>
		public class PackPlayResult { public N32 eRank, n32DropCapCash, n32DropExp, n32LimitTime, n32MapIndex, n32RewardCount; public T stClearTime; }
		public class PackFriend { public S id; public N32 lv, iOnline; public N64 cash; public T atime; }
		public class PackPVPUser
		{
			public S name, pc_name, compose_code;
			public N32 kind, exp, gender, job, StatsStrength, StatsDex, StatsHp, StatsLuk, pvp_score, player_gold, player_cash, honor_index;
			public PKS_ARRAY<PackItem> item_list;
			public PKS_ARRAY<N32> equip_list;
		}

		/// <summary>
		/// Each admin reply carries only the one value it changed; the two reset replies carry
		/// nothing.
		/// </summary>
		public class GS_C_ADMIN_CASH : PKS_PACKET { public N32 cash; }
		public class GS_C_ADMIN_GOLD : PKS_PACKET { public N32 gold; }
		public class GS_C_ADMIN_LEVEL : PKS_PACKET { public N32 m_nExp; }
		public class GS_C_ADMIN_LIFE : PKS_PACKET { public N32 life; }
		public class GS_C_ADMIN_RESET : PKS_PACKET { }
		public class GS_C_ADMIN_RESETALL : PKS_PACKET { }
		public class GS_C_CLEAR_MAP_LIST : PKS_PACKET { public PKS_ARRAY<PackClearMap> m_PackClearMapArray; }
		public class GS_C_DAILY_CHECK : PKS_PACKET
		{
			public N32 m_nTotalRanker;
			public B m_bBlocked, m_bIsWeekendATT;
			/// <summary>
			/// m_bEventID is an N8 byte, not a B bool, despite its prefix.
			/// </summary>
			public N8 m_bEventID, m_nRewardType, m_nEventType;
		}
		public class GS_C_EVENT_ADC_REWARD : PKS_PACKET { public N32 add_seller_cash_reward; }
		public class GS_C_EVENT_CONTINUE : PKS_PACKET { public N32 parentType, shopCashIndex; public B eventFinish; }
		public class GS_C_EVENT_LIST : PKS_PACKET { public PKS_ARRAY<PackEvent> event_list; }
		public class GS_C_EVENT_REWARD : PKS_PACKET
		{
			public N32 m_nEventStartPackCount, m_nEventStartPackItemRewardArrow;
			public N8 m_nEventStartPackItemType;
			public B m_bOptionReview;
		}
		public class GS_C_EVENT_SHOP : PKS_PACKET
		{
			public N32 m_nEventCash;
			public N64 m_nEventCashRemainTime;
			public PKS_ARRAY<PackItem> m_PackItemArray;
			public PKS_ARRAY<N32> m_Price_ItemArray;
		}
		public class GS_C_GAME_RESULT : PKS_PACKET
		{
			public B bApplyReward;
			public N32 n32AddExp, n32AddGold, n32AddRankBonus, n32AddRankPoint, n32CurHP, n32CurStep, n32EventRewardExp,
				n32EventRewardGold, n32KillCount, n32MissionBonus, n32PrevHP, n32Revived, n32TotalDcoin, n32TotalExp,
				n32TotalGold, n32TotalHonor, n32TotalRank;
			public PackPlayResult stPlayResult;
		}
		public class GS_C_GET_ITEM_MESSAGE : PKS_PACKET { public S name; public N32 itemIndex; }
		public class GS_C_GET_LOTTERYBOARD : PKS_PACKET
		{
			public PKS_ARRAY<N32> Lottery_Box, Lottery_Pick, GameConst_BonusCost;
			public PKS_ARRAY<PackItem> lottery_win_item;
			public N32 PickCount, m_I_CASH, m_I_GOLD;
			/// <summary>
			/// Lottery_RefreshTime is a double, the same width as m_nLotteryTimer in
			/// GS_C_MAIN_ENTER.
			/// </summary>
			public F64 Lottery_RefreshTime;
		}
		public class GS_C_GET_PAID_PACKAGE_INFO : PKS_PACKET
		{
			public B m_bRookiePackage, m_bSalesPackage;
			public N32 m_nSalesPackgeDime, m_sSalesPackgePrice;
		}
		public class GS_C_KAKAO_FRIEND_GIFT : PKS_PACKET { public PackFriend pf; }
		public class GS_C_KAKAO_FRIEND_LIST : PKS_PACKET { public PKS_ARRAY<PackFriend> friendlist; }
		public class GS_C_KAKAO_GIFT_COUPON : PKS_PACKET { public N32 ps_result, ps_cash; }
		public class GS_C_KAKAO_INVITE : PKS_PACKET { public N32 ps_cash; }
		/// <summary>
		/// iCount is sent separately from the invitefriendlist array.
		/// </summary>
		public class GS_C_KAKAO_INVITE_LIST : PKS_PACKET { public N32 iCount; public PKS_ARRAY<S> invitefriendlist; }
		public class GS_C_MAIL_ITEM : PKS_PACKET { public PKS_ARRAY<PackItem> m_PackItemArray; }
		public class GS_C_MAIL_LIST : PKS_PACKET { public PKS_ARRAY<PackMailInfo> m_PackMailInfoArray; }
		public class GS_C_MAIN_ENTER : PKS_PACKET
		{
			public S m_SZPersonalNumber, m_sRankName, m_strMapEvent;
			public N32 m_nExp, m_nEquip, m_nCash, m_nGold, m_nLife, m_nArrow, m_nArena, m_nRank, m_nTotalMailCnt, m_nBuyArrowCount,
				m_nEventStartPackItemRewardArrow, m_nChapterCap, m_nLastRankIndex, m_nLottoPoint, m_nPVPWinCount, m_nPVPLoseCount,
				m_nMaxStage, m_nEventCash, m_nHonor;
			/// <summary>
			/// The remaining time is 64-bit here and in GS_C_EVENT_SHOP, while the event cash
			/// itself is 32-bit.
			/// </summary>
			public N64 m_nEventCashRemainTime;
			public F64 m_nLotteryTimer;
			public B m_bIsSoundON, m_bPetDragon, m_bSalesPackge1, m_bSalesPackge2, m_bSalesPackge3, m_bRevengeBattleInvite, m_bNoticeUpdate;
			public T m_EventStartSoundOnDateTime;
			public PKS_ARRAY<PackItem> m_PackItemArray;
			public PKS_ARRAY<N32> equip_list;
		}
		// The current day, the seconds until it can be claimed, the daily gold and cash, and the day shown as today.
		public class GS_C_MONTHLY_PACKAGE_LIST : PKS_PACKET { public N32 m_nCurDay, m_nRemainSec, m_nDailyGold, m_nDailyCash, m_nShownDay; }
		/// <summary>
		/// Packets with empty bodies carry nothing but their sub-code.
		/// </summary>
		public class GS_C_OPTION_REVIEW : PKS_PACKET { }
		public class GS_C_OPTION_REVIEW_CONFORM : PKS_PACKET { public N32 player_cash; }
		public class GS_C_OVERLAP_USER : PKS_PACKET { }
		public class GS_C_PICK_LOTTERY : PKS_PACKET
		{
			/// <summary>
			/// The pick is a 16-bit value here and in GS_C_SELECT_REWARD's Pickup; the item's
			/// unique id is 64-bit, like PackItem's.
			/// </summary>
			public N16 m_iPickup;
			public N32 eContentType, eContentValue, m_I_CASH, m_I_GOLD, m_I_LIFE, m_I_LIFE_TIME;
			public N64 nDBItemUniqueID;
		}
		public class GS_C_PURCHASE_PACKAGE : PKS_PACKET
		{
			public S sRecepit;
			public N32 shopCashIndex, cash, gold;
			public PKS_ARRAY<long> list;
		}
		public class GS_C_PVP_CREATE_ROOM : PKS_PACKET
		{
			public N32 pvp_point, life, cash, gold, pvp_bet, player_life_time, pvp_port;
			public S room_title_name, botPlayerName, pvp_ip_name, pvp_ip_address;
			public B bot_mode;
			public PKS_ARRAY<N32> equip_list;
		}
		public class GS_C_PVP_GAME_RESULT : PKS_PACKET
		{
			public B bApplyReward, bPVPClassWin, bPVPClassLose;
			public N32 n32TotalExp, n32TotalGold, n32TotalHonor, n32TotalPVPPoint, n32TotalPVPClassPoint, n32TotalPVPDrawCount,
				n32TotalPVPLoseCount, n32TotalPVPWinCount, n32PVPClassDrawCount, n32RewardGold, n32RewardExp, n32EventRewardGold;
		}
		public class GS_C_PVP_REQ_INVITE_FRIEND : PKS_PACKET
		{
			public N64 SerialNo;
			/// <summary>
			/// SerialNo and sKind have the same types as the long and short that
			/// SendC_GS_PVP_RES_INVITE_FRIEND sends back.
			/// </summary>
			public N16 sKind;
			public S RoomName, UserName;
			public N32 HonorIndex;
		}
		public class GS_C_PVP_RES_INVITE_FRIEND : PKS_PACKET { public N32 sResult; }
		public class GS_C_PVP_USER_LIST : PKS_PACKET { public N32 pvp_score; public PKS_ARRAY<PackPVPUser> user_list; }
		public class GS_C_QUEST_LIST : PKS_PACKET { public PKS_ARRAY<PackQuest> quest_list; }
		public class GS_C_QUEST_REWARD : PKS_PACKET
		{
			public N32 questIndex, questKind, questValue, select_imgIndex, player_cash, player_gold, player_life;
			public B is_era;
		}
		public class GS_C_SELECT_REWARD : PKS_PACKET
		{
			public PKS_ARRAY<N32> Lottery_Box, GameConst_BonusCost;
			public PKS_ARRAY<PackItem> lottery_win_item;
			public N32 GameConst_ClearStageId, GameConst_PointRemain, m_I_LIFE, m_I_CASH, m_I_GOLD, m_I_LIFE_TIME, m_I_EXP, m_I_LEVEL,
				eContentType, eContentValue;
			public N16 Pickup;
			public N64 nDBItemUniqueID;
		}
		public class GS_C_SERVER_CHECK_INFO : PKS_PACKET { public N32 server_check_stime; public S message; }
		public class GS_C_SHARE_REWARD : PKS_PACKET { public N32 cash; }
		/// <summary>
		/// The reply returns the same shop index and receipt text that SendC_GS_SHOP_CASH sent.
		/// </summary>
		public class GS_C_SHOP_CASH : PKS_PACKET { public S receipt; public N32 shopCashIndex, honor, cash; }
		public class GS_C_SHOP_GOLD : PKS_PACKET { public N32 shopGoldIndex, cash, gold, honor; }
		public class GS_C_SHOP_ITEM : PKS_PACKET
		{
			public PackItem item_list;
			public N32 cash, gold, honor, player_score, player_rank;
			public B player_pm_pri, player_pm_sec;
			public T player_pm_time;
		}
		public class GS_C_SHOP_LIFE : PKS_PACKET { public N32 shopLifeIndex, cash, gold, life, honor; }
		public class GS_C_SHOP_PURCHASE : PKS_PACKET
		{
			public N32 shopCashIndex;
			public PKS_ARRAY<S> payload;
			/// <summary>
			/// The payload is a string array, and uid is a PKS_GUID rather than one of the aliased
			/// wrappers.
			/// </summary>
			public PKS_GUID uid;
		}
		public class GS_C_TUTORIAL_REWARD : PKS_PACKET
		{
			public N32 player_gold, player_cash, player_life, player_honor;
			public PKS_ARRAY<PackItem> item_list;
		}
	}
}
