/*
 * Wraps each game-server request as one call that passes its sub-code and arguments to
 * CNetSocket.Send. Arguments go to Send in the order the method lists them, and every method
 * returns without waiting for a reply. Replies arrive as the GS_C_* classes of CGamePacket, which
 * the base constructor is given. SendC_GS_ErrorPacket is the one call that returns a result:
 * whether a request was there to resend.
 */
using System.Collections.Generic;
using NetworkLibrary;
using SUB = GameServer.CGamePacket.SUB;

namespace GameServer
{
	/// <summary>The game server's client: each SendC_GS_* sends one request with its arguments.</summary>
	public class CGameClient : CNetSocket
	{
		/// <summary>
		/// The base socket is given CGamePacket's type, which holds the SUB codes and the reply
		/// classes named after them.
		/// </summary>
		public CGameClient() : base(typeof(CGamePacket))
		{
		}

		// Sends again the request the server refused or the connection lost; false when there is none.
		public bool SendC_GS_ErrorPacket() { return SendErrorPacket(); }

		/// <summary>
		/// Every wrapper hands Send the SUB code followed by its arguments in declared order, so
		/// reordering parameters changes what is sent.
		/// </summary>
		public void SendC_GS_MAIN_ENTER(bool bSkeepTutorial) { Send(SUB.C_GS_MAIN_ENTER, bSkeepTutorial); }
		public void SendC_GS_DAILY_CHECK() { Send(SUB.C_GS_DAILY_CHECK); }
		public void SendC_GS_EVENT_SHOP() { Send(SUB.C_GS_EVENT_SHOP); }
		public void SendC_GS_EVENT_LIST() { Send(SUB.C_GS_EVENT_LIST); }
		public void SendC_GS_MAIL_LIST() { Send(SUB.C_GS_MAIL_LIST); }
		// Takes the mail of that serial, or every mail of the tab for 0.
		public void SendC_GS_MAIL_ITEM(long lMailSerial, int nTab) { Send(SUB.C_GS_MAIL_ITEM, lMailSerial, nTab); }
		public void SendC_GS_QUEST_LIST() { Send(SUB.C_GS_QUEST_LIST); }
		public void SendC_GS_QUEST_PROCESS(int nStepIndex, int nCount) { Send(SUB.C_GS_QUEST_PROCESS, nStepIndex, nCount); }
		// Takes the reward of a clear quest.
		public void SendC_GS_QUEST_REWARD(int nQuestIndex) { Send(SUB.C_GS_QUEST_REWARD, nQuestIndex); }
		public void SendC_GS_CLEAR_MAP_LIST() { Send(SUB.C_GS_CLEAR_MAP_LIST); }
		public void SendC_GS_GET_PAID_PACKAGE_INFO() { Send(SUB.C_GS_GET_PAID_PACKAGE_INFO); }
		/// <summary>
		/// The whole list goes to Send as one argument, not as separate values.
		/// </summary>
		public void SendC_GS_KAKAO_FRIEND_LIST(List<string> lstKakaoFriend) { Send(SUB.C_GS_KAKAO_FRIEND_LIST, lstKakaoFriend); }
		public void SendC_GS_KAKAO_INVITE_LIST() { Send(SUB.C_GS_KAKAO_INVITE_LIST); }
		public void SendC_GS_KAKAO_INVITE(string strKakaoID) { Send(SUB.C_GS_KAKAO_INVITE, strKakaoID); }
		public void SendC_GS_KAKAO_FRIEND_GIFT(string strOtherplayID) { Send(SUB.C_GS_KAKAO_FRIEND_GIFT, strOtherplayID); }
		public void SendC_GS_KAKAO_GIFT_COUPON(string strCoupon) { Send(SUB.C_GS_KAKAO_GIFT_COUPON, strCoupon); }
		public void SendC_GS_DIS_ACCOUNT_REGIST() { Send(SUB.C_GS_DIS_ACCOUNT_REGIST); }
		public void SendC_GS_UPDATE_ID(long userIndex, string googleID, string googleName) { Send(SUB.C_GS_UPDATE_ID, userIndex, googleID, googleName); }
		public void SendC_GS_FLAG_EGG() { Send(SUB.C_GS_FLAG_EGG); }
		public void SendC_GS_EQUIP_ITEM(long lItemID, int nSlot) { Send(SUB.C_GS_EQUIP_ITEM, lItemID, nSlot); }
		public void SendC_GS_SHOP_PURCHASE(int shopCashIndex) { Send(SUB.C_GS_SHOP_PURCHASE, shopCashIndex); }
		/// <summary>
		/// Eleven values go out in this order: the shop index, then ten purchase fields, of which
		/// only nonce is an int.
		/// </summary>
		public void SendC_GS_SHOP_CASH(int shopCashIndex, string guid, int nonce, string receipt, string orderId, string productId,
			string purchaseTime, string developerPayload, string purchaseToken, string currencycode, string price)
		{
			Send(SUB.C_GS_SHOP_CASH, shopCashIndex, guid, nonce, receipt, orderId, productId, purchaseTime, developerPayload, purchaseToken, currencycode, price);
		}
		public void SendC_GS_SHOP_GOLD(int shopGoldIndex) { Send(SUB.C_GS_SHOP_GOLD, shopGoldIndex); }
		public void SendC_GS_SHOP_LIFE(int shopLifeIndex) { Send(SUB.C_GS_SHOP_LIFE, shopLifeIndex); }
		public void SendC_GS_SHOP_ITEM(int iItemNo, int nCount) { Send(SUB.C_GS_SHOP_ITEM, iItemNo, nCount); }
		/// <summary>
		/// The event item is handed to Send as it is, typed only as object.
		/// </summary>
		public void SendC_GS_EVENT_CONTINUE(object eventItem) { Send(SUB.C_GS_EVENT_CONTINUE, eventItem); }
		public void SendC_GS_MONTHLY_PACKAGE_LIST(int nDay) { Send(SUB.C_GS_MONTHLY_PACKAGE_LIST, nDay); }
		public void SendC_GS_OPTION_REVIEW(bool bReview) { Send(SUB.C_GS_OPTION_REVIEW, bReview); }
		public void SendC_GS_SHARE_REWARD(int shareType) { Send(SUB.C_GS_SHARE_REWARD, shareType); }
		/// <summary>
		/// The long serial and short kind have the same types as SerialNo and sKind in
		/// GS_C_PVP_REQ_INVITE_FRIEND.
		/// </summary>
		public void SendC_GS_PVP_RES_INVITE_FRIEND(List<int> itemIndexes, long SerialNo, short sKind) { Send(SUB.C_GS_PVP_RES_INVITE_FRIEND, itemIndexes, SerialNo, sKind); }
		/// <summary>
		/// Ten values go out: the nine arguments in order, then the current zone's nStageIndex.
		/// </summary>
		public void SendC_GS_GAME_RESULT(bool mWin, int mRating, int nKill, int btModeType, int btUseRevKit, long dwUsingRevID, long dwDScore, int nDeath, int mContinueCount)
		{
			// The map played goes with it, as the game scene's start would have told the server.
			Send(SUB.C_GS_GAME_RESULT, mWin, mRating, nKill, btModeType, btUseRevKit, dwUsingRevID, dwDScore, nDeath, mContinueCount, CSingleton<CClient>.Instance.mCurrentZone.nStageIndex);
		}
		public void SendC_GS_PVP_GAME_RESULT(bool mWin, int mRating, int mReviveCount, int nHandDeviceType) { Send(SUB.C_GS_PVP_GAME_RESULT, mWin, mRating, mReviveCount, nHandDeviceType); }
		public void SendC_GS_SELECT_REWARD(int gameStage, int nPick, int nBuy) { Send(SUB.C_GS_SELECT_REWARD, gameStage, nPick, nBuy); }
		public void SendC_GS_GET_LOTTERYBOARD(bool bReset) { Send(SUB.C_GS_GET_LOTTERYBOARD, bReset); }
		public void SendC_GS_PICK_LOTTERY(int nPick) { Send(SUB.C_GS_PICK_LOTTERY, nPick); }
		/// <summary>
		/// The level is sent as a short, while the GS_C_ADMIN_LEVEL reply carries m_nExp as an int.
		/// </summary>
		public void SendC_GS_ADMIN_LEVEL(short clevel) { Send(SUB.C_GS_ADMIN_LEVEL, clevel); }
		public void SendC_GS_ADMIN_ITEM(int itemcode) { Send(SUB.C_GS_ADMIN_ITEM, itemcode); }
		public void SendC_GS_ADMIN_LIFE(int life) { Send(SUB.C_GS_ADMIN_LIFE, life); }
		public void SendC_GS_ADMIN_GOLD(int cgold) { Send(SUB.C_GS_ADMIN_GOLD, cgold); }
		public void SendC_GS_ADMIN_CASH(int ccash) { Send(SUB.C_GS_ADMIN_CASH, ccash); }
		public void SendC_GS_ADMIN_RESET() { Send(SUB.C_GS_ADMIN_RESET); }
		public void SendC_GS_ADMIN_RESETALL() { Send(SUB.C_GS_ADMIN_RESETALL); }
	}
}
