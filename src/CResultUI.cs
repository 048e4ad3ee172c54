using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CommonNet;
using GameServer;
using NetworkLibrary.Packet;
using UnityEngine;

/// <summary>
/// Results screen shown after a match. It sends the match outcome to the game server, fills in the
/// reply, animates the experience and honour bars, and updates quests, the save file and the
/// leaderboard score.
/// </summary>
public class CResultUI : CUI
{
	/// <summary>
	/// Clone of the "txt_Lv_up" label made on each level or rank crossing. Each clone gets its own
	/// DestroyCopytxtLvUp, so every one is destroyed when its delay runs out.
	/// </summary>
	private GameObject mGOLvUpEventCopy;

	private bool mView;

	/// <summary>
	/// True while the experience bar animates. Update blocks the back key during this time.
	/// </summary>
	private bool mExpShift;

	private bool mApplyReward;

	private float mExpShiftTime;

	/// <summary>
	/// Count of whole levels already crossed in the current bar animation. UpdateExpBar and
	/// UpdateHonorBar both read and write this field.
	/// </summary>
	private int mExpShiftLevel;

	private int mExpShiftValue;

	private int mCurrentMapIndex;

	/// <summary>
	/// Total experience before this match. Despite its name it holds an experience value, not a
	/// level.
	/// </summary>
	private int mExpShiftLv;

	/// <summary>
	/// Total experience after this match, as sent by the server.
	/// </summary>
	private int mExpShiftUILevel;

	private bool mApplyPVPReward;

	private bool mChapterClear;

	private int mChapter;

	private CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL mShareLevelup;

	/// <summary>
	/// True while the honour bar animates. FinishGoldAni sets it only after a PvP reply has set
	/// mHonorShiftEndWait.
	/// </summary>
	private bool mHonorShift;

	private bool mHonorShiftEndWait;

	private float mHonorShiftTime;

	private int mHonorShiftUIValue;

	private int mHonorShiftNextValue;

	private int mHonorShiftCurrentValue;

	/// <summary>
	/// Honour value the player reaches after this match (nClass * 10 + earned honour). It is
	/// divided by 10 to give the new nClass when the animation ends.
	/// </summary>
	private int mHonorShiftNeedRate;

	private int mTotalPoint;

	private int mHonorPoint;

	/// <summary>
	/// Set to false while a share popup is open, so the back key cannot leave the scene past the
	/// popup.
	/// </summary>
	private bool mAllowExit = true;

	private void Awake()
	{
		mType = CDefine.UITypeChild;
		// The client is initialised before the UI is built, because InitUI and Update go through
		// CClient.
		CSingleton<CClient>.instance.Init();
		InitUI();
		Init3DUI();
	}

	private void Start()
	{
		CSystemMessageControl cSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
		cSystemMessageControl.Clear(E_SYS_MESSAGE.dropitem);
		CGameClient cGameClient = (CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		CPlayerInfo mainPlayer = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info.GetMainPlayer();
		// PvP and other modes send different result packets and show different label sets. The
		// reply is handled in NetworkMessageParser.
		if (CSingleton<CClient>.instance.mCurrentZone.GetMapType() == stMapInfo.e_Type.pvp)
		{
			cGameClient.SendC_GS_PVP_GAME_RESULT(CSingleton<CClient>.instance.mCurrentZone.mWin, CSingleton<CClient>.instance.mCurrentZone.mRating, CSingleton<CClient>.instance.mCurrentZone.mReviveCount, mainPlayer.nHandDeviceType);
			ActiveUI("reward_lottery_set", false, false);
			ActiveUI("rank_point_set", false, false);
			ActiveUI("rank_bonus_set", false, false);
			ActiveUI("prev_rank", false, false);
			ActiveUI("lost_set", false, false);
			ActiveUI("kill_set", false, false);
			ActiveUI("hp_set", false, false);
			ActiveUI("pvp_victory_set", true, true);
			ActiveUI("pvp_avoid_set", true, true);
			ActiveUI("pvp_base_set", true, true);
			ActiveUI("pvp_rate_set", true, true);
			ActiveUI("pvp_lose_set", true, true);
			ActiveUI("pvp_win_set", true, true);
		}
		else
		{
			cGameClient.SendC_GS_GAME_RESULT(CSingleton<CClient>.instance.mCurrentZone.mWin, CSingleton<CClient>.instance.mCurrentZone.mRating, mainPlayer.nKill, (int)mainPlayer.btModeType, (int)mainPlayer.btUseRevKit, mainPlayer.dwUsingRevID, mainPlayer.dwDScore, mainPlayer.nDeath, CSingleton<CClient>.instance.mCurrentZone.mContinueCount);
		}
		// A waiting popup stays up until a reply arrives. Each Process method closes it first with
		// EH_btn_popup_empty. WaitForCloseEmpty is started with 10 as its argument.
		CSingleton<CGlobalUI>.instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
		ActiveUI("result_rank", false);
		ActiveUI("txt_help", false);
	}

	private void Update()
	{
		CSingleton<CClient>.instance.Update();
		UpdateUI();
		UpdateExpBar();
		UpdateHonorBar();
		// Once the bars end, a share popup the result earned opens (each clears its own flag and
		// mAllowExit).
		if (mView && !mHonorShift && mAllowExit)
		{
			if (mApplyReward && mChapterClear) ShowShareRewardChapterClearPopup();
			else if (mApplyReward && mShareLevelup != CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL.NONE) ShowShareRewardLevelupPopup();
			else if (mApplyPVPReward) ShowShareRewardPopup();
		}
		// Leaving is allowed only after a bar animation has finished (mView), never during the
		// experience shift, and never while a share popup has cleared mAllowExit.
		if ((Input.GetKeyDown(KeyCode.Escape) || CSingleton<CInput>.instance.isAndroidBackButton) && !mExpShift && mView && mAllowExit)
		{
			StartCoroutine(LoadScene(CDefine.sceneMainMenu));
		}
	}

	public void FinishRankAni()
	{
		COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if ((int)cOptionControl.mOption_Sound == 0)
		{
			CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
			cSoundControl.Play("ui_button4", 1.1f);
		}
		ActiveUI("reward_gold", true, false, 0.8f);
	}

	/// <summary>
	/// Called when the gold animation finishes. Both bars start 0.5 s later. The honour bar runs
	/// only if the PvP reply has already arrived.
	/// </summary>
	public void FinishGoldAni()
	{
		mHonorShiftTime = Time.time + 0.5f;
		mExpShiftTime = Time.time + 0.5f;
		mExpShift = true;
		if (mHonorShiftEndWait)
		{
			mHonorShift = true;
		}
	}

	public override void NetworkMessageParser(CGamePacket.SUB subCMD, PKS_PACKET packet)
	{
		switch (subCMD)
		{
		case CGamePacket.SUB.GS_C_PVP_GAME_RESULT:
			ProcessGS_C_PVP_GAME_RESULT(packet as CGamePacket.GS_C_PVP_GAME_RESULT);
			break;
		case CGamePacket.SUB.GS_C_GAME_RESULT:
			ProcessGS_C_GAME_RESULT(packet as CGamePacket.GS_C_GAME_RESULT);
			break;
		}
	}

	/// <summary>
	/// Applies the server's PvP totals to the local player. The reward labels and the honour
	/// animation are then derived from the old class and the earned honour.
	/// </summary>
	private void ProcessGS_C_PVP_GAME_RESULT(CGamePacket.GS_C_PVP_GAME_RESULT packet)
	{
		EH_btn_popup_empty();
		CDefine.DebugLog("GS_C_PVP_GAME_RESULT error:----------------------------------------" + (ErrorNum)packet.sError);
		// On any error the totals are not applied, so the screen keeps its defaults and the bars
		// never start.
		if (packet.sError != 0)
		{
			return;
		}
		COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		CUserInfo mClient_Data_User = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info;
		// Experience is captured before it is overwritten, so the level label shows the pre-match
		// level.
		int totalExp = mClient_Data_User.nExp;
		if ((int)cOptionControl.mOption_Sound == 0)
		{
			CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
			cSoundControl.Play("ui_button4", 1.3f);
		}
		mClient_Data_User.nExp = packet.n32TotalExp.n;
		mClient_Data_User.nGold = packet.n32TotalGold.n;
		mClient_Data_User.nHonor = packet.n32TotalHonor.n;
		mClient_Data_User.nPVPPoint = packet.n32TotalPVPPoint.n;
		mClient_Data_User.nPVPClassPoint = packet.n32TotalPVPClassPoint.n;
		mClient_Data_User.nPVPDrawCount = packet.n32TotalPVPDrawCount.n;
		mClient_Data_User.nPVPLoseCount = packet.n32TotalPVPLoseCount.n;
		mClient_Data_User.nPVPWinCount = packet.n32TotalPVPWinCount.n;
		mApplyPVPReward = packet.bApplyReward.b;
		// Base 20 points. A win adds 70, a draw adds 30 and a loss adds 0.
		int num = 20;
		int num2 = 0;
		if (packet.bPVPClassWin.b)
		{
			num2 = 70;
			ActiveUI("result_pvp_draw", false, false);
			ActiveUI("result_pvp_lose", false, false);
			ActiveUI("result_pvp_win", true, false);
		}
		else if (packet.bPVPClassLose.b)
		{
			ActiveUI("result_pvp_draw", false, false);
			ActiveUI("result_pvp_win", false, false);
			ActiveUI("result_pvp_lose", true, false);
		}
		else
		{
			num2 = 30;
			ActiveUI("result_pvp_lose", false, false);
			ActiveUI("result_pvp_win", false, false);
			ActiveUI("result_pvp_draw", true, false);
		}
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("txt_Lv", "Lv. " + cUnitControl.ExpToLevel(totalExp));
		CPVPClass pVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
		int n32AddPVPClassPoint = pVPClass.n32AddPVPClassPoint;
		int honor = mClient_Data_User.nClass * 10;
		// Each draw counted in the packet adds 10. Example: a win with 2 draws gives 20 + 70 + 20
		// = 110.
		int num3 = num + num2 + 10 * packet.n32PVPClassDrawCount.n * 1;
		mTotalPoint = num3;
		// Honour is computed from the match points before the class bonus is added. The total
		// shown on screen then includes n32AddPVPClassPoint.
		int num4 = pVPClass.RewardHonor(mClient_Data_User.nClass * 10, mTotalPoint, mClient_Data_User.GetPlayerChapter());
		mHonorPoint = num4;
		mTotalPoint = num3 + n32AddPVPClassPoint;
		EditUILabelText("number_class_point", InsertComma(n32AddPVPClassPoint.ToString()));
		EditUILabelText("number_honor_point", InsertComma(mHonorPoint.ToString()));
		EditUILabelText("number_total_point", InsertComma(mTotalPoint.ToString()));
		EditUILabelText("number_pvp_victory", InsertComma(num2.ToString()));
		EditUILabelText("number_pvp_avoid", packet.n32PVPClassDrawCount.n + " X " + InsertComma(10.ToString()));
		EditUILabelText("number_pvp_base", InsertComma(num.ToString()));
		EditUILabelText("number_reward_gold", InsertComma(packet.n32RewardGold.n.ToString()));
		EditUILabelText("number_reward_exp", InsertComma(packet.n32RewardExp.n.ToString()));
		EditUILabelText("reward_gold_num", InsertComma(packet.n32RewardGold.n.ToString()));
		// Guarded against division by zero when no games are recorded. Integer division truncates,
		// so 7 wins and 2 losses show 77 %.
		EditUILabelText("number_pvp_rate", (mClient_Data_User.nPVPWinCount + mClient_Data_User.nPVPLoseCount <= 0) ? CLocalization.Get("script_const_none") : (InsertComma((100 * mClient_Data_User.nPVPWinCount / (mClient_Data_User.nPVPWinCount + mClient_Data_User.nPVPLoseCount)).ToString()) + " %"));
		EditUILabelText("number_pvp_lose", InsertComma(mClient_Data_User.nPVPLoseCount.ToString()));
		EditUILabelText("number_pvp_win", InsertComma(mClient_Data_User.nPVPWinCount.ToString()));
		if (packet.n32EventRewardGold.n > 0)
		{
			EditUILabelText("number_event_gold", InsertComma(packet.n32EventRewardGold.n.ToString()));
			ActiveUI("event_gold_set", true, false);
		}
		else
		{
			ActiveUI("event_gold_set", false, false);
		}
		ActiveUI("reward_exp_set", false, false);
		ActiveUI("reward_honor_set", true, true);
		ActiveUI("class_point_set");
		ActiveUI("honor_bar");
		ActiveUI("exp_bar", false);
		int numberOfStars = pVPClass.m_numberOfStars;
		int honor2 = pVPClass.GetHonor(mClient_Data_User.nClass * 10);
		int needHonor = pVPClass.m_nNeedHonor;
		float num5 = CDefine.CalPercent(needHonor, honor2);
		// Shows one decimal, truncated rather than rounded. A fill of 0.4567 shows 45.6%.
		EditUILabelText("txt_honor_num", (Mathf.Floor(num5 * 1000f) / 10f).ToString() + "%");
		EditUISpriteFillAmount("uisprite_honor_bar", num5);
		CPVPClass pVPClass2 = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10 + mHonorPoint, mClient_Data_User.GetPlayerChapter());
		int numberOfStars2 = pVPClass2.m_numberOfStars;
		int honor3 = pVPClass2.GetHonor(mClient_Data_User.nClass * 10 + mHonorPoint);
		int needHonor2 = pVPClass2.m_nNeedHonor;
		float num6 = CDefine.CalPercent(needHonor2, honor3);
		// When the star count rises, the preview bar shows full. Otherwise it previews the fill
		// reached within the same class.
		if (numberOfStars < numberOfStars2)
		{
			EditUISpriteFillAmount("uisprite_next_honor_bar", 1f);
		}
		else
		{
			EditUISpriteFillAmount("uisprite_next_honor_bar", num6);
		}
		// Number of star steps to animate. Zero means the bar only slides within the current
		// class.
		mHonorShiftNextValue = numberOfStars2 - numberOfStars;
		mHonorShiftCurrentValue = honor;
		mHonorShiftNeedRate = mClient_Data_User.nClass * 10 + mHonorPoint;
		mHonorShiftEndWait = true;
		CQuestControl cQuestControl = (CQuestControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
		CFileControl cFileControl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		CSingleton<CGlobalUI>.instance.mPVPCheck = true;
		// The save happens right after the PvP totals are applied, before quests are checked.
		cFileControl.SaveFile();
		CQuestControl cQuestControl2 = cQuestControl;
		E_QUEST_TYPE nEvent = E_QUEST_TYPE.pvp_result;
		// Quest value is 1 for a win, 2 for a loss and 0 for a draw.
		int nValue;
		if (packet.bPVPClassWin.b)
		{
			nValue = 1;
		}
		else if (packet.bPVPClassLose.b)
		{
			nValue = 2;
		}
		else
		{
			nValue = 0;
		}
		cQuestControl2.CheckQuestMessage(nEvent, nValue);
		if (packet.bPVPClassWin.b)
		{
			// Leaderboard score is raised only on a win. Example: chapter 3 gives 5 + 15 = 20.
			int delta = 5 + mClient_Data_User.GetPlayerChapter() * 5;
			AccountManager.SharedManager.UpdateLeaderboardScore(delta);
		}
	}

	private void ProcessGS_C_GAME_RESULT(CGamePacket.GS_C_GAME_RESULT packet)
	{
		EH_btn_popup_empty();
		CDefine.DebugLog("GS_C_GAME_RESULT error:----------------------------------------" + (ErrorNum)packet.sError);
		if (packet.sError != 0)
		{
			return;
		}
		CUserInfo mClient_Data_User = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info;
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		int playerChapter = mClient_Data_User.GetPlayerChapter();
		// Previous best rank for this map. It must be read before UpdateClearMapInfo overwrites
		// it, or the new-record and chapter-clear checks would compare the new rank with itself.
		CUnitControl.e_Rank clearMapRank = mClient_Data_User.GetClearMapRank(packet.stPlayResult.n32MapIndex.n);
		// Pre-match experience, kept for the level label and the start of the bar animation.
		int totalExp = mClient_Data_User.nExp;
		mClient_Data_User.nExp = packet.n32TotalExp.n;
		mClient_Data_User.nDCoin = packet.n32TotalDcoin.n;
		mClient_Data_User.nGold = packet.n32TotalGold.n;
		mClient_Data_User.nHonor = packet.n32TotalHonor.n;
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_MAP_CONTROL);
		stMapInfo mapInfo = cMapControl.GetMapInfo(packet.stPlayResult.n32MapIndex.n);
		stClearMapInfo stClearMapInfo = new stClearMapInfo();
		stClearMapInfo.n32LimitTime = packet.stPlayResult.n32LimitTime.n;
		stClearMapInfo.n32MapIndex = packet.stPlayResult.n32MapIndex.n;
		stClearMapInfo.nDropCapCash = packet.stPlayResult.n32DropCapCash.n;
		stClearMapInfo.nDropExp = packet.stPlayResult.n32DropExp.n;
		stClearMapInfo.eClearRank = (CUnitControl.e_Rank)packet.stPlayResult.eRank.n;
		stClearMapInfo.tClearTime = packet.stPlayResult.stClearTime.time;
		stClearMapInfo.m_iRewardCount = packet.stPlayResult.n32RewardCount.n;
		// A clear rank of C or better marks this clear as eligible for the share reward.
		if (stClearMapInfo.eClearRank >= CUnitControl.e_Rank.C)
		{
			stClearMapInfo.bShareReward = true;
		}
		mClient_Data_User.UpdateClearMapInfo(stClearMapInfo);
		// Chapter clear is shown only when the zone's last stage is cleared at C or better for the
		// first time, meaning the earlier best was below C.
		if (cMapControl.IsZoneLastStage(packet.stPlayResult.n32MapIndex.n) && clearMapRank < CUnitControl.e_Rank.C && stClearMapInfo.bShareReward)
		{
			CSingleton<CGlobalUI>.instance.mReferenceResultChapterClear = true;
			mChapterClear = true;
			mChapter = playerChapter;
		}
		mCurrentMapIndex = stClearMapInfo.n32MapIndex;
		mApplyReward = packet.bApplyReward.b;
		// The next map is offered only if the following map ID already has a clear record.
		// Otherwise 0 is stored.
		if (mapInfo.nPlayType == stMapInfo.e_Type.normal)
		{
			if (CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info.mClearMapInfo.ContainsKey(mapInfo.nMapID + 1))
			{
				CSingleton<CClient>.instance.mCurrentZone.mNextMap = mapInfo.nMapID + 1;
			}
			else
			{
				CSingleton<CClient>.instance.mCurrentZone.mNextMap = 0;
			}
		}
		CPVPClass pVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
		int n32AddPVPClassPoint = pVPClass.n32AddPVPClassPoint;
		EditUILabelText("number_total_point", InsertComma((packet.n32AddRankPoint.n + packet.n32AddRankBonus.n + packet.n32MissionBonus.n + n32AddPVPClassPoint).ToString()));
		EditUILabelText("number_rank_point", InsertComma(packet.n32AddRankPoint.n.ToString()));
		EditUILabelText("number_rank_bonus", InsertComma(packet.n32AddRankBonus.n.ToString()));
		EditUILabelText("number_kill", InsertComma(packet.n32KillCount.n.ToString()));
		EditUILabelText("number_lost", InsertComma(packet.n32Revived.n.ToString()));
		EditUILabelText("number_reward_lottery", InsertComma(packet.stPlayResult.n32DropCapCash.n.ToString()));
		EditUILabelText("number_reward_gold", InsertComma(packet.n32AddGold.n.ToString()));
		EditUILabelText("number_reward_exp", InsertComma(packet.n32AddExp.n.ToString()));
		EditUILabelText("reward_gold_num", InsertComma(packet.n32AddGold.n.ToString()));
		EditUILabelText("number_class_point", InsertComma(n32AddPVPClassPoint.ToString()));
		ActiveUI("class_point_set");
		if (mapInfo.nPlayType == stMapInfo.e_Type.survival)
		{
			EditUILabelText("number_step_clear", InsertComma(packet.n32CurStep.n.ToString()) + " / " + InsertComma(mapInfo.nStepCount.ToString()));
			ActiveUI("step_clear_set", true, false);
		}
		else
		{
			ActiveUI("step_clear_set", false, false);
		}
		// Guarded against a zero previous HP. Example: 30 of 120 shows 25 %.
		if (packet.n32PrevHP.n > 0)
		{
			EditUILabelText("number_hp", InsertComma((packet.n32CurHP.n * 100 / packet.n32PrevHP.n).ToString()) + " %");
			ActiveUI("hp_set", true, false);
		}
		else
		{
			ActiveUI("hp_set", false, false);
		}
		if (packet.n32MissionBonus.n > 0)
		{
			EditUILabelText("number_mission_bonus", InsertComma(packet.n32MissionBonus.n.ToString()));
			ActiveUI("mission_bonus_set", true, false);
		}
		else
		{
			ActiveUI("mission_bonus_set", false, false);
		}
		if (packet.n32EventRewardGold.n > 0)
		{
			EditUILabelText("number_event_gold", InsertComma(packet.n32EventRewardGold.n.ToString()));
			ActiveUI("event_gold_set", true, false);
		}
		else
		{
			ActiveUI("event_gold_set", false, false);
		}
		if (packet.n32EventRewardExp.n > 0)
		{
			EditUILabelText("number_event_exp", InsertComma(packet.n32EventRewardExp.n.ToString()));
			ActiveUI("event_exp_set", true, false);
		}
		else
		{
			ActiveUI("event_exp_set", false, false);
		}
		// The previous rank badge is shown only when an earlier clear exists.
		if (clearMapRank > CUnitControl.e_Rank.NONE)
		{
			ActiveUI("prev_rank_set", true, false);
			switch (clearMapRank)
			{
			case CUnitControl.e_Rank.F:
				EditUISprite("prev_rank", "result_rank_F");
				break;
			case CUnitControl.e_Rank.E:
				EditUISprite("prev_rank", "result_rank_E");
				break;
			case CUnitControl.e_Rank.D:
				EditUISprite("prev_rank", "result_rank_D");
				break;
			case CUnitControl.e_Rank.C:
				EditUISprite("prev_rank", "result_rank_C");
				break;
			case CUnitControl.e_Rank.B:
				EditUISprite("prev_rank", "result_rank_B");
				break;
			case CUnitControl.e_Rank.A:
				EditUISprite("prev_rank", "result_rank_A");
				break;
			// Rank S uses the "A+" sprite and SS uses the "S" sprite. The same mapping is used
			// below.
			case CUnitControl.e_Rank.S:
				EditUISprite("prev_rank", "result_rank_A+");
				break;
			case CUnitControl.e_Rank.SS:
				EditUISprite("prev_rank", "result_rank_S");
				break;
			}
		}
		switch ((CUnitControl.e_Rank)packet.n32TotalRank.n)
		{
		case CUnitControl.e_Rank.F:
			EditUISprite("result_rank", "result_rank_F");
			break;
		case CUnitControl.e_Rank.E:
			EditUISprite("result_rank", "result_rank_E");
			break;
		case CUnitControl.e_Rank.D:
			EditUISprite("result_rank", "result_rank_D");
			break;
		case CUnitControl.e_Rank.C:
			EditUISprite("result_rank", "result_rank_C");
			break;
		case CUnitControl.e_Rank.B:
			EditUISprite("result_rank", "result_rank_B");
			break;
		case CUnitControl.e_Rank.A:
			EditUISprite("result_rank", "result_rank_A");
			break;
		case CUnitControl.e_Rank.S:
			EditUISprite("result_rank", "result_rank_A+");
			break;
		case CUnitControl.e_Rank.SS:
			EditUISprite("result_rank", "result_rank_S");
			break;
		}
		QuestCheck((CUnitControl.e_Rank)packet.n32TotalRank.n);
		EditUILabelText("txt_Lv", "Lv. " + cUnitControl.ExpToLevel(totalExp));
		int num = cUnitControl.ExpToLevel(totalExp);
		int num2 = cUnitControl.LevelToGainExp(totalExp);
		int num3 = cUnitControl.LevelNeedExp(num);
		float num4 = CDefine.CalPercent(num3, num2);
		EditUILabelText("txt_exp_num", (Mathf.Floor(num4 * 1000f) / 10f).ToString() + "%");
		EditUISpriteFillAmount("uisprite_exp_bar", num4);
		int num5 = cUnitControl.ExpToLevel(mClient_Data_User.nExp);
		int num6 = cUnitControl.LevelToGainExp(mClient_Data_User.nExp);
		int num7 = cUnitControl.LevelNeedExp(num5);
		float num8 = CDefine.CalPercent(num7, num6);
		// A level-up fills the preview bar and records which level-up share reward applies.
		if (num < num5)
		{
			EditUISpriteFillAmount("uisprite_next_exp_bar", 1f);
			mShareLevelup = cUnitControl.GetShareRewardLevelup(num5);
		}
		else
		{
			EditUISpriteFillAmount("uisprite_next_exp_bar", num8);
		}
		// Levels gained in this match. Zero means the bar only slides within one level.
		mExpShiftValue = num5 - num;
		mExpShiftUILevel = mClient_Data_User.nExp;
		mExpShiftLv = totalExp;
		ActiveUI("reward_lottery_set", false);
		FinishedRewardPointEffect();
		// New-record flag and save apply only when this map equals CSelectMissionUI.ControlPoint
		// and the map moved from below C to C or better.
		if (CSelectMissionUI.ControlPoint == stClearMapInfo.n32MapIndex && clearMapRank < CUnitControl.e_Rank.C && stClearMapInfo.eClearRank >= CUnitControl.e_Rank.C)
		{
			CSingleton<CGlobalUI>.instance.mReferenceResultNewRecord = true;
			CFileControl cFileControl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
			cFileControl.SaveFile();
		}
		// Leaderboard score is raised by 5 + chapter * 5 for any clear at C or better. Example:
		// chapter 2 gives 15.
		if (stClearMapInfo.eClearRank >= CUnitControl.e_Rank.C)
		{
			int delta = 5 + mapInfo.nChapter * 5;
			AccountManager.SharedManager.UpdateLeaderboardScore(delta);
		}
	}

	/// <summary>
	/// Lights lottery point markers. The first total - consume markers appear at once, and markers
	/// up to step also get their consume overlay. The remaining ones appear one by one at 0.3 s *
	/// index. Only indices 1 to 5 have cases.
	/// </summary>
	private void EffectRewardPoint(int total, int step, int consume)
	{
		// With no points, the rank is revealed at once and no markers are shown.
		if (total <= 0)
		{
			COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
			if ((int)cOptionControl.mOption_Sound == 0)
			{
				CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
				cSoundControl.Play("ui_button4", 0.3f);
			}
			ActiveUI("result_rank");
			return;
		}
		EditUISprite("prev_rank", "result_rank_C");
		for (int i = 1; i <= total - consume; i++)
		{
			ActiveUI("lottery_point_0" + i);
			if (i <= step)
			{
				ActiveUI("lottery_point_consume_0" + i);
			}
			Component[] componentsInChildren = GetUI("lottery_point_0" + i).GetComponentsInChildren<Component>(true);
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				Type type = componentsInChildren[j].GetType();
				// Markers shown at once get a short 0.1 s tween delay.
				if (type == typeof(TweenColor) || type == typeof(TweenScale))
				{
					UITweener uITweener = (UITweener)componentsInChildren[j];
					uITweener.delay = 0.1f;
				}
			}
		}
		float num = 0.3f;
		for (int k = total - consume + 1; k <= total; k++)
		{
			switch (k)
			{
			case 1:
				ActiveUI("lottery_point_01");
				PlayRewardPointSound();
				break;
			case 2:
				StartCoroutine(FinishedRewardPointEffect(num * (float)k, "lottery_point_02", "result_rank_B"));
				break;
			case 3:
				StartCoroutine(FinishedRewardPointEffect(num * (float)k, "lottery_point_03", "result_rank_A"));
				break;
			case 4:
				StartCoroutine(FinishedRewardPointEffect(num * (float)k, "lottery_point_04", "result_rank_A+"));
				break;
			case 5:
				StartCoroutine(FinishedRewardPointEffect(num * (float)k, "lottery_point_05", "result_rank_S"));
				break;
			}
		}
		// The last marker's scale tween calls FinishedRewardPointEffect, which reveals the final
		// rank.
		TweenScale component = GetUI("lottery_point_0" + total).GetComponent<TweenScale>();
		component.callWhenFinished = "FinishedRewardPointEffect";
	}

	private void PlayRewardPointSound()
	{
		COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if ((int)cOptionControl.mOption_Sound == 0)
		{
			CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
			cSoundControl.Play("ui_button4", 0f);
		}
	}

	private void FinishedRewardPointEffect()
	{
		COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		if ((int)cOptionControl.mOption_Sound == 0)
		{
			CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
			cSoundControl.Play("ui_button4", 0.3f);
		}
		ActiveUI("result_rank");
	}

	/// <summary>
	/// Delayed step of the marker sequence. It upgrades the previous-rank sprite and lights one
	/// marker.
	/// </summary>
	private IEnumerator FinishedRewardPointEffect(float time, string id, string rank)
	{
		yield return new WaitForSeconds(time);
		EditUISprite("prev_rank", rank);
		ActiveUI(id);
		PlayRewardPointSound();
	}

	/// <summary>
	/// Per-frame honour animation. Its structure matches UpdateExpBar, with star steps in place of
	/// levels.
	/// </summary>
	private void UpdateHonorBar()
	{
		if (!mHonorShift)
		{
			return;
		}
		if (Time.time < mHonorShiftTime)
		{
			return;
		}
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		CUserInfo mClient_Data_User = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info;
		CPVPClass pVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
		int honor = pVPClass.GetHonor(mClient_Data_User.nClass * 10);
		int needHonor = pVPClass.m_nNeedHonor;
		float num = CDefine.CalPercent(needHonor, honor);
		CPVPClass pVPClass2 = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10 + mHonorPoint, mClient_Data_User.GetPlayerChapter());
		int honor2 = pVPClass2.GetHonor(mClient_Data_User.nClass * 10 + mHonorPoint);
		int needHonor2 = pVPClass2.m_nNeedHonor;
		float num2 = CDefine.CalPercent(needHonor2, honor2);
		// Within one class the fill moves from the old value to the new one. The progress fraction
		// reaches 1 after (new fill - old fill) seconds.
		if (mHonorShiftNextValue == 0)
		{
			EditUILabelText("txt_honor", honor2 + " / " + needHonor);
			float num3 = CDefine.CalPercent(num2 - num, Time.time - mHonorShiftTime);
			int num4 = (int)((float)(honor2 - honor) * num3) + honor;
			float num5 = CDefine.CalPercent(needHonor, num4);
			EditUILabelText("txt_honor_num", (Mathf.Floor(num5 * 1000f) / 10f).ToString() + "%");
			EditUISpriteFillAmount("uisprite_honor_bar", num5);
			// On completion the stored class is advanced and the PvP grade is split into digits.
			// Example: grade 314 gives 3, 1 and 4.
			if (1f <= num3)
			{
				mHonorShift = false;
				UITweener.virgin = true;
				Time.timeScale = 1f;
				ActiveUI("txt_help");
				mView = true;
				mClient_Data_User.nClass = mHonorShiftNeedRate / 10;
				CPVPClass pVPClass3 = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
				int needHonor3 = pVPClass3.m_nNeedHonor;
				int honor3 = pVPClass3.GetHonor(mClient_Data_User.nClass * 10);
				EditUILabelText("playNextHonor", "/ " + InsertComma(needHonor3.ToString()));
				EditUILabelText("playNowHonor", InsertComma(honor3.ToString()));
				int pvp_grade = pVPClass3.m_PVPGrade;
				int pvpPivot = pvp_grade / 100;
				int num6 = (pvp_grade - pvpPivot * 100) / 10;
				int pvp_number = pvp_grade % 10;
				SetPvpGrade(pvpPivot, num6, pvp_number);
			}
		}
		else
		{
			EditUILabelText("txt_honor", honor2 + " / " + needHonor2);
			// The elapsed time is offset by the starting fill, so each whole second crosses one
			// step. Example: a start of 0.4 after 1.6 s gives 2.0, meaning two steps crossed.
			float num7 = CDefine.FloorPoint(Time.time + num - mHonorShiftTime, 0f);
			int num8 = (int)num7;
			// Runs once per newly crossed step. It spawns the rank-up popup, which is destroyed
			// after 2 s.
			if (mExpShiftLevel != num8)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_rank_up"));
				gameObject.transform.parent = GetUI("Anchor").gameObject.transform;
				gameObject.transform.localPosition = GetUI("Anchor").gameObject.transform.localPosition;
				gameObject.transform.localRotation = GetUI("Anchor").gameObject.transform.localRotation;
				gameObject.transform.localScale = GetUI("Anchor").gameObject.transform.localScale;
				gameObject.SetActive(true);
				StartCoroutine(DestroyCopytxtLvUp(2f, gameObject));
				Component uI = GetUI("txt_Lv_up");
				if (uI != null)
				{
					mGOLvUpEventCopy = UnityEngine.Object.Instantiate(uI.gameObject);
					mGOLvUpEventCopy.transform.parent = uI.gameObject.transform.parent;
					mGOLvUpEventCopy.transform.localPosition = uI.gameObject.transform.localPosition;
					mGOLvUpEventCopy.transform.localRotation = uI.gameObject.transform.localRotation;
					mGOLvUpEventCopy.transform.localScale = uI.gameObject.transform.localScale;
					mGOLvUpEventCopy.SetActive(true);
					StartCoroutine(DestroyCopytxtLvUp(2f, mGOLvUpEventCopy));
				}
			}
			// After the last crossing, the bar fills from empty to the new fill.
			if (mHonorShiftNextValue <= (int)num7)
			{
				float num9 = CDefine.CalPercent(num2, Time.time + num - mHonorShiftTime - num7);
				int num10 = (int)((float)honor2 * num9);
				float num11 = CDefine.CalPercent(needHonor2, num10);
				EditUILabelText("txt_honor_num", (Mathf.Floor(num11 * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_honor_bar", num11);
				EditUISpriteFillAmount("uisprite_next_honor_bar", num2);
				if (1f <= num9)
				{
					mHonorShift = false;
					UITweener.virgin = true;
					Time.timeScale = 1f;
					ActiveUI("txt_help");
					mView = true;
					mClient_Data_User.nClass = mHonorShiftNeedRate / 10;
					CPVPClass pVPClass4 = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
					int pvp_grade2 = pVPClass4.m_PVPGrade;
					int pvpPivot2 = pvp_grade2 / 100;
					int num12 = (pvp_grade2 - pvpPivot2 * 100) / 10;
					int pvp_number2 = pvp_grade2 % 10;
					SetPvpGrade(pvpPivot2, num12, pvp_number2);
				}
			}
			else if ((int)num7 == 0)
			{
				float num13 = CDefine.CalPercent(1f, Time.time + num - mHonorShiftTime);
				int num14 = (int)((float)(needHonor - honor) * num13) + honor;
				float num15 = CDefine.CalPercent(needHonor, num14);
				EditUILabelText("txt_honor_num", (Mathf.Floor(num15 * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_honor_bar", num15);
			}
			else
			{
				float num16 = CDefine.CalPercent(1f, Time.time + num - mHonorShiftTime - num7);
				int num17 = (int)((float)needHonor * num16);
				float num18 = CDefine.CalPercent(needHonor, num17);
				EditUILabelText("txt_honor_num", (Mathf.Floor(num18 * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_honor_bar", num18);
			}
			mExpShiftLevel = num8;
		}
	}

	/// <summary>
	/// Per-frame experience animation, driven by time after FinishGoldAni.
	/// </summary>
	private void UpdateExpBar()
	{
		if (!mExpShift)
		{
			return;
		}
		if (Time.time < mExpShiftTime)
		{
			return;
		}
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		int num = cUnitControl.ExpToLevel(mExpShiftLv);
		int num2 = cUnitControl.LevelToGainExp(mExpShiftLv);
		int num3 = cUnitControl.LevelNeedExp(num);
		float num4 = CDefine.CalPercent(num3, num2);
		int num5 = cUnitControl.ExpToLevel(mExpShiftUILevel);
		int num6 = cUnitControl.LevelToGainExp(mExpShiftUILevel);
		int num7 = cUnitControl.LevelNeedExp(num5);
		float num8 = CDefine.CalPercent(num7, num6);
		// No level gained, so the bar slides from the old fill to the new one. The fraction
		// reaches 1 after (new - old) seconds.
		if (mExpShiftValue == 0)
		{
			float num9 = CDefine.CalPercent(num8 - num4, Time.time - mExpShiftTime);
			int num10 = (int)((float)(num6 - num2) * num9) + num2;
			float num11 = CDefine.CalPercent(num3, num10);
			EditUILabelText("txt_exp_num", (Mathf.Floor(num11 * 1000f) / 10f).ToString() + "%");
			EditUISpriteFillAmount("uisprite_exp_bar", num11);
			if (1f <= num9)
			{
				mExpShift = false;
				UITweener.virgin = true;
				Time.timeScale = 1f;
				ActiveUI("txt_help");
				mView = true;
			}
		}
		else
		{
			// Starting fill plus elapsed seconds. The whole part is the number of levels crossed
			// so far. Example: a start of 0.7 after 0.5 s gives 1.2, meaning one level crossed.
			float num12 = CDefine.FloorPoint(Time.time + num4 - mExpShiftTime, 0f);
			int num13 = (int)num12;
			if (mExpShiftLevel != num13)
			{
				// The level label advances once for each crossed level.
				EditUILabelText("txt_Lv", "Lv. " + (byte)(num + num12));
				AddImpactUI("txt_Lv", 0f, 0.8f, true, true);
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
				gameObject.transform.parent = GetUI("Anchor").gameObject.transform;
				gameObject.transform.localPosition = GetUI("Anchor").gameObject.transform.localPosition;
				gameObject.transform.localRotation = GetUI("Anchor").gameObject.transform.localRotation;
				gameObject.transform.localScale = GetUI("Anchor").gameObject.transform.localScale;
				gameObject.SetActive(true);
				StartCoroutine(DestroyCopytxtLvUp(2f, gameObject));
				Component uI = GetUI("txt_Lv_up");
				if (uI != null)
				{
					mGOLvUpEventCopy = UnityEngine.Object.Instantiate(uI.gameObject);
					mGOLvUpEventCopy.transform.parent = uI.gameObject.transform.parent;
					mGOLvUpEventCopy.transform.localPosition = uI.gameObject.transform.localPosition;
					mGOLvUpEventCopy.transform.localRotation = uI.gameObject.transform.localRotation;
					mGOLvUpEventCopy.transform.localScale = uI.gameObject.transform.localScale;
					mGOLvUpEventCopy.SetActive(true);
					StartCoroutine(DestroyCopytxtLvUp(2f, mGOLvUpEventCopy));
				}
			}
			// All levels are crossed, so the bar fills up to the final level's fill and the
			// animation ends.
			if (mExpShiftValue <= (int)num12)
			{
				float num14 = CDefine.CalPercent(num8, Time.time + num4 - mExpShiftTime - num12);
				int num15 = (int)((float)num6 * num14);
				float num16 = CDefine.CalPercent(num7, num15);
				EditUILabelText("txt_exp_num", (Mathf.Floor(num16 * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_exp_bar", num16);
				EditUISpriteFillAmount("uisprite_next_exp_bar", num8);
				if (1f <= num14)
				{
					mExpShift = false;
					UITweener.virgin = true;
					Time.timeScale = 1f;
					ActiveUI("txt_help");
					mView = true;
				}
			}
			else if ((int)num12 == 0)
			{
				float num17 = CDefine.CalPercent(1f, Time.time + num4 - mExpShiftTime);
				int num18 = (int)((float)(num3 - num2) * num17) + num2;
				float num19 = CDefine.CalPercent(num3, num18);
				EditUILabelText("txt_exp_num", (Mathf.Floor(num19 * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_exp_bar", num19);
			}
			else
			{
				// Intermediate levels fill from empty to full in one second each, using that
				// level's required experience.
				float num20 = CDefine.CalPercent(1f, Time.time + num4 - mExpShiftTime - num12);
				int num21 = cUnitControl.LevelNeedExp((int)((float)num + num12));
				int num22 = (int)((float)num21 * num20);
				float num23 = CDefine.CalPercent(num21, num22);
				EditUILabelText("txt_exp_num", (Mathf.Floor(num23 * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_exp_bar", num23);
			}
			mExpShiftLevel = num13;
		}
	}

	private IEnumerator DestroyCopytxtLvUp(float time, GameObject go)
	{
		yield return new WaitForSeconds(time);
		UnityEngine.Object.Destroy(go);
	}

	/// <summary>
	/// Advances quest progress for this result. Level, monster-hunt, mission score, item-use and
	/// chapter-clear quests are checked in that order.
	/// </summary>
	private void QuestCheck(CUnitControl.e_Rank rank)
	{
		CQuestControl cQuestControl = (CQuestControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
		CGameClient cGameClient = (CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		CMapControl cMapControl = (CMapControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_MAP_CONTROL);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		CSystemMessageControl cSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
		CUserInfo mClient_Data_User = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info;
		List<CQuestProcess> list = cQuestControl.TypeQuestList(E_QUEST_TYPE.character_levelup);
		int num = cUnitControl.ExpToLevel(mClient_Data_User.nExp);
		if (list.Count > 0)
		{
			foreach (CQuestProcess item in list)
			{
				// Only level-up quests without an NPC are advanced here.
				if (item.nValue1 <= num && item.nQuestNpc == 0)
				{
					cGameClient.SendC_GS_QUEST_PROCESS(item.nStepIndex, 1);
					item.QuestProcess();
					cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item.stepName);
				}
			}
		}
		E_QUEST_TYPE nEvent = E_QUEST_TYPE.hunt_monster;
		list = cQuestControl.CheckQuestList(nEvent, mCurrentMapIndex);
		if (list.Count > 0)
		{
			foreach (CQuestProcess item2 in list)
			{
				foreach (int key in CSingleton<CGlobalUI>.instance.mQuestMonsterProgress.Keys)
				{
					// A target of 0 matches any monster key.
					if (item2.nValue3 == key || item2.nValue3 == 0)
					{
						cGameClient.SendC_GS_QUEST_PROCESS(item2.nStepIndex, CSingleton<CGlobalUI>.instance.mQuestMonsterProgress[key]);
						item2.QuestProcess(CSingleton<CGlobalUI>.instance.mQuestMonsterProgress[key]);
						if (item2.nValue2_Now == item2.nValue2_Max)
						{
							cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item2.stepName);
						}
					}
				}
			}
		}
		// Monster progress is cleared before the rank check, so it is consumed even when the rank
		// is below C.
		CSingleton<CGlobalUI>.instance.mQuestMonsterProgress.Clear();
		// Mission and chapter quests need a clear rank of C or better.
		if (rank < CUnitControl.e_Rank.C)
		{
			return;
		}
		if (cMapControl.mMapInfo.ContainsKey(mCurrentMapIndex))
		{
			list = cQuestControl.CheckQuestList(E_QUEST_TYPE.mission_score, mCurrentMapIndex);
			if (list.Count > 0)
			{
				foreach (CQuestProcess item3 in list)
				{
					if (item3.nValue3 <= (int)rank)
					{
						cGameClient.SendC_GS_QUEST_PROCESS(item3.nStepIndex, 1);
						item3.QuestProcess();
						if (item3.nValue2_Now == item3.nValue2_Max)
						{
							cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item3.stepName);
						}
					}
				}
			}
			cQuestControl.CheckQuestMessage(E_QUEST_TYPE.mission_clear, mCurrentMapIndex);
			if (mClient_Data_User.mStageUseItem.Count > 0)
			{
				nEvent = E_QUEST_TYPE.mission_useitem;
				list = cQuestControl.CheckQuestList(nEvent, mCurrentMapIndex);
				if (list.Count > 0)
				{
					foreach (CQuestProcess item4 in list)
					{
						if (item4.nValue3 == 0)
						{
							cGameClient.SendC_GS_QUEST_PROCESS(item4.nStepIndex, 1);
							item4.QuestProcess();
							if (item4.nValue2_Now == item4.nValue2_Max)
							{
								cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item4.stepName);
							}
						}
						else
						{
							for (int i = 0; i < mClient_Data_User.mStageUseItem.Count; i++)
							{
								if (mClient_Data_User.mStageUseItem[i] == item4.nValue3)
								{
									cGameClient.SendC_GS_QUEST_PROCESS(item4.nStepIndex, 1);
									item4.QuestProcess();
									if (item4.nValue2_Now == item4.nValue2_Max)
									{
										cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item4.stepName);
									}
								}
							}
						}
					}
				}
				// Items used in the stage are consumed here, and only after a C-or-better clear.
				mClient_Data_User.mStageUseItem.Clear();
			}
		}
		stMapInfo stMapInfo = cMapControl.GetMapInfo(mCurrentMapIndex);
		if (stMapInfo.nPlayType != stMapInfo.e_Type.normal)
		{
			return;
		}
		// Per chapter, these count normal maps and then clears at C or better, B or better, A or
		// better, S or better, and SS. A rank counts toward every lower tier.
		Dictionary<ushort, int> dictionary = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dictionary2 = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dictionary3 = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dictionary4 = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dictionary5 = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dictionary6 = new Dictionary<ushort, int>();
		foreach (int key2 in cMapControl.mMapInfo.Keys)
		{
			stMapInfo stMapInfo2 = cMapControl.mMapInfo[key2];
			if (stMapInfo2.nPlayType != stMapInfo.e_Type.normal)
			{
				continue;
			}
			ushort chapter = stMapInfo2.nChapter;
			if (!dictionary.ContainsKey(chapter))
			{
				dictionary.Add(chapter, 0);
				dictionary2.Add(chapter, 0);
				dictionary3.Add(chapter, 0);
				dictionary4.Add(chapter, 0);
				dictionary5.Add(chapter, 0);
				dictionary6.Add(chapter, 0);
			}
			dictionary[chapter]++;
			if (!mClient_Data_User.mClearMapInfo.ContainsKey(key2))
			{
				continue;
			}
			stClearMapInfo stClearMapInfo = mClient_Data_User.mClearMapInfo[key2];
			switch (stClearMapInfo.eClearRank)
			{
			case CUnitControl.e_Rank.C:
				dictionary2[chapter]++;
				break;
			case CUnitControl.e_Rank.B:
				dictionary2[chapter]++;
				dictionary3[chapter]++;
				break;
			case CUnitControl.e_Rank.A:
				dictionary2[chapter]++;
				dictionary3[chapter]++;
				dictionary4[chapter]++;
				break;
			case CUnitControl.e_Rank.S:
				dictionary2[chapter]++;
				dictionary3[chapter]++;
				dictionary4[chapter]++;
				dictionary5[chapter]++;
				break;
			case CUnitControl.e_Rank.SS:
				dictionary2[chapter]++;
				dictionary3[chapter]++;
				dictionary4[chapter]++;
				dictionary5[chapter]++;
				dictionary6[chapter]++;
				break;
			}
		}
		ushort nChapter = stMapInfo.nChapter;
		foreach (ushort key20 in dictionary.Keys)
		{
			// Only the chapter of the map just played is checked. Each tier is reported only when
			// every normal map in the chapter reaches it, and the extra argument selects the tier
			// from 5 to 8.
			if (nChapter == key20 && dictionary[key20] <= dictionary2[key20])
			{
				cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, key20);
				if (dictionary[key20] <= dictionary3[key20])
				{
					cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, key20, 5);
					if (dictionary[key20] <= dictionary4[key20])
					{
						cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, key20, 6);
						if (dictionary[key20] <= dictionary5[key20])
						{
							cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, key20, 7);
							if (dictionary[key20] <= dictionary6[key20])
							{
								cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, key20, 8);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Chapter-clear share popup. It is shown once, because mChapterClear is reset here. It blocks
	/// the back key until the player continues.
	/// </summary>
	private void ShowShareRewardChapterClearPopup()
	{
		string text = "_chapter";
		mChapterClear = false;
		mAllowExit = false;
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(gameObject.transform, "Anchor", text);
		AddPopupUI("popup_share_result(Clone)" + text);
		EditButtonLinkScript("Btt_touch" + text, this);
		EditButtonLinkFunction("Btt_touch" + text, string.Empty);
		ActiveUI("Btt_facebook_connect" + text, false);
		ActiveUI("popup_Btt_continue" + text, false);
		ActiveUI("popup_bg_b" + text, false);
		ActiveUI("Facebook_event_chapter" + text, false);
		int num = mChapter;
		ActiveUI("chapter_boss_0" + num + text);
		string text2 = CLocalization.Get("script_facebookshare_msg_type2");
		text2 = text2.Replace("%1", num.ToString());
		CSoomlaManager.sInstance.m_strMessage = text2;
		text2 = CLocalization.Get("script_chapter_event_img_text");
		text2 = text2.Replace("%1", num.ToString());
		EditUILabelText("ItemUILabel_txt" + text, null, "script_event_img_title_kakao");
		EditUILabelText("ItemUILabel" + text, text2);
		StartCoroutine(CSoomlaManager.sInstance.SoomlaTakeScreenshot());
		// Buttons are enabled after 1 s so the screenshot coroutine has time to run first.
		StartCoroutine(EnableShareChapterClearPopup(1f));
	}

	private IEnumerator EnableShareChapterClearPopup(float time)
	{
		yield return new WaitForSeconds(time);
		string text = "_chapter";
		ActiveUI("Btt_facebook_connect" + text);
		EditButtonLinkFunction("Btt_facebook_connect" + text, "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript("Btt_facebook_connect" + text, this);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		// Share data 2 marks the chapter-clear reward, 6 the level-up reward and 1 the PvP reward.
		EditUILabelText("txt_facebook_request" + text, "x" + cUnitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_CHAPTERCLEAR).ToString());
		SetUIData("Btt_facebook_connect" + text, 2);
		ActiveUI("popup_Btt_continue" + text);
		EditButtonLinkFunction("popup_Btt_continue" + text, "EH_btn_Continue_Result");
		EditButtonLinkScript("popup_Btt_continue" + text, this);
	}

	private void ShowShareRewardLevelupPopup()
	{
		mShareLevelup = CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL.NONE;
		mAllowExit = false;
		string text = "_levelup";
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(gameObject.transform, "Anchor", text);
		AddPopupUI("popup_share_result(Clone)" + text);
		EditButtonLinkScript("Btt_touch" + text, this);
		EditButtonLinkFunction("Btt_touch" + text, string.Empty);
		ActiveUI("Facebook_event" + text);
		// Picks a random background from 1 to 6. The upper bound of Next is exclusive.
		int num = new System.Random().Next(1, 7);
		string name = "sns_0" + num;
		EditUISprite("Share_image_bg" + text, name);
		ActiveUI("Btt_facebook_connect" + text, false);
		ActiveUI("popup_Btt_continue" + text, false);
		ActiveUI("popup_bg_b" + text, false);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		int num2 = cUnitControl.ExpToLevel(CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info.nExp);
		string text2 = CLocalization.Get("script_facebookshare_title_type6");
		text2 = text2.Replace("%1", num2.ToString());
		CSoomlaManager.sInstance.m_strTitle = text2;
		CSoomlaManager.sInstance.m_strMessage = string.Empty;
		text2 = CLocalization.Get("script_levelup_event_img_text");
		text2 = text2.Replace("%1", num2.ToString());
		EditUILabelText("ItemUILabel_txt" + text, null, "script_event_img_title_kakao");
		EditUILabelText("ItemUILabel" + text, text2);
		StartCoroutine(CSoomlaManager.sInstance.SoomlaTakeScreenshot());
		StartCoroutine(EnableShareLevelupPopup(1f));
	}

	private IEnumerator EnableShareLevelupPopup(float time)
	{
		yield return new WaitForSeconds(time);
		string text = "_levelup";
		ActiveUI("Btt_facebook_connect" + text);
		EditButtonLinkFunction("Btt_facebook_connect" + text, "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript("Btt_facebook_connect" + text, this);
		ActiveUI("popup_bg_b" + text, false);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("txt_facebook_request" + text, "x" + cUnitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LEVELUP));
		SetUIData("Btt_facebook_connect" + text, 6);
		ActiveUI("popup_Btt_continue" + text);
		EditButtonLinkFunction("popup_Btt_continue" + text, "EH_btn_Continue_Result");
		EditButtonLinkScript("popup_Btt_continue" + text, this);
	}

	/// <summary>
	/// PvP share popup. It loads the last saved screenshot as the popup background, if one exists.
	/// </summary>
	private void ShowShareRewardPopup()
	{
		mApplyPVPReward = false;
		mAllowExit = false;
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));
		AddDynamicUI(gameObject.transform, "Anchor");
		AddPopupUI("popup_lotto_result(Clone)");
		EditButtonLinkScript("Btt_close", this);
		EditButtonLinkFunction("Btt_close", string.Empty);
		ActiveUI("Fx_card_select", false);
		ActiveUI("Fx_success_set", false);
		ActiveUI("Fx_fail_set", false);
		ActiveUI("Btt_popup_set_ok_no_ok", false);
		ActiveUI("Btt_popup_set_ok_no_no", false);
		ActiveUI("Btt_GoBack_result", false);
		ActiveUI("popup_image_gold", false);
		ActiveUI("txt_popup_contents_win");
		ActiveUI("Background", false);
		if (File.Exists(CSoomlaManager.mPathScreenShot))
		{
			Component uI = GetUI("bg_texture");
			if (uI != null)
			{
				UITexture component = uI.GetComponent<UITexture>();
				if (component != null)
				{
					Texture2D texture2D = null;
					byte[] data = File.ReadAllBytes(CSoomlaManager.mPathScreenShot);
					// The 2x2 size is only a placeholder. LoadImage resizes the texture to the
					// image it loads.
					texture2D = new Texture2D(2, 2);
					texture2D.LoadImage(data);
					// The old texture is destroyed before replacement, so repeated popups do not
					// keep earlier textures alive.
					UnityEngine.Object.DestroyImmediate(component.mainTexture);
					component.mainTexture = texture2D;
					GC.Collect();
				}
			}
		}
		StartCoroutine(CSoomlaManager.sInstance.SoomlaTakeScreenshot());
		StartCoroutine(EnableSharePopup(1f));
	}

	private IEnumerator EnableSharePopup(float time)
	{
		yield return new WaitForSeconds(time);
		ActiveUI("Btt_popup_share_reward");
		EditButtonLinkFunction("Btt_popup_share_reward", "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript("Btt_popup_share_reward", this);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("popup_txt_cost_num_share", "x" + cUnitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_PVP).ToString());
		SetUIData("Btt_popup_share_reward", 1);
		ActiveUI("Btt_popup_share_continue");
		EditButtonLinkFunction("Btt_popup_share_continue", "EH_btn_Continue_Result");
		EditButtonLinkScript("Btt_popup_share_continue", this);
	}

	/// <summary>
	/// Continue and a share reward reply both leave for the main menu and discard the screenshot.
	/// </summary>
	private void EH_btn_Continue_Result()
	{
		RemovePopupUI();
		StartCoroutine(LoadScene(CDefine.sceneMainMenu));
		CSoomlaManager.sInstance.ScreenshotDestroy();
	}

	public override void onProcessGS_C_SHARE_REWARD()
	{
		RemovePopupUI();
		StartCoroutine(LoadScene(CDefine.sceneMainMenu));
		CSoomlaManager.sInstance.ScreenshotDestroy();
	}
}
