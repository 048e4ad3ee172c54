/*
 * Shows the result screen at the end of a stage or PVP match. Start sends the matching result
 * request to the game server, hides the groups that don't apply and puts up a wait popup. The
 * server reply arrives through NetworkMessageParser, which copies the new totals into the main
 * player's data, fills the labels and rank sprites, runs the quest checks and arms the experience
 * or honor bar animation. FinishGoldAni starts those animations, and Update advances them each
 * frame from Time.time until they set mView. After that Update may open one share-reward popup,
 * and the back key or that popup's continue button or share reward reply loads the main menu
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using CommonNet;
using GameServer;
using NetworkLibrary.Packet;
using UnityEngine;

/// <summary>
/// Child UI screen built on CUI. Its state is a set of flags and counters that the result handlers
/// write and that the per-frame bar animations and Update read.
/// </summary>
public class CResultUI : CUI
{
	/// <summary>
	/// Clone of the "txt_Lv_up" label made on each level or rank crossing. Each clone gets its own
	/// DestroyCopytxtLvUp, so every one is destroyed when its delay runs out.
	/// </summary>
	private GameObject mGOLvUpEventCopy;

	/// <summary>
	/// Set when the experience or honor animation finishes. Together with mAllowExit it gates the
	/// back key and the share popups in Update.
	/// </summary>
	private bool mView;

	/// <summary>
	/// True while the experience bar animates. FinishGoldAni sets it and UpdateExpBar clears it
	/// once the fill reaches its target; the back key is ignored while it is set.
	/// </summary>
	private bool mExpShift;

	/// <summary>
	/// Reward flag from the stage result reply; both the chapter clear and the level-up share
	/// popups require it.
	/// </summary>
	private bool mApplyReward;

	/// <summary>
	/// Time.time at which the experience animation starts. Elapsed time is measured from here, so
	/// the bar stays still for the first half second after FinishGoldAni.
	/// </summary>
	private float mExpShiftTime;

	/// <summary>
	/// Number of whole steps counted on the previous frame. UpdateExpBar and UpdateHonorBar both
	/// compare against it and overwrite it, and a change in the count spawns one level-up or
	/// rank-up popup for that crossing.
	/// </summary>
	private int mExpShiftLevel;

	/// <summary>
	/// Levels gained by this result, new level minus old level; zero selects the single-segment
	/// animation.
	/// </summary>
	private int mExpShiftValue;

	/// <summary>
	/// Map of the result just received. It is set before QuestCheck runs, so the quest lookups use
	/// this map.
	/// </summary>
	private int mCurrentMapIndex;

	/// <summary>
	/// Total experience before the result, read before the packet total overwrote it; the starting
	/// point of the experience animation.
	/// </summary>
	private int mExpShiftLv;

	/// <summary>
	/// Total experience after the result; the end point of the experience animation.
	/// </summary>
	private int mExpShiftUILevel;

	/// <summary>
	/// Reward flag from the PVP result reply. It opens the PVP share popup, which clears it again.
	/// </summary>
	private bool mApplyPVPReward;

	/// <summary>
	/// Set when the zone's last stage is cleared at rank C or better and its earlier record was
	/// below C. The popup it opens clears it.
	/// </summary>
	private bool mChapterClear;

	/// <summary>
	/// Chapter the player was in before the clear was stored; used in the chapter popup text and in
	/// the boss image name.
	/// </summary>
	private int mChapter;

	/// <summary>
	/// Share reward tier that GetShareRewardLevelup returned for the level reached, set only when
	/// the result crossed a level. NONE means no level-up popup.
	/// </summary>
	private CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL mShareLevelup;

	/// <summary>
	/// True while the honor bar animates. It is set only when a PVP result has armed
	/// mHonorShiftEndWait before FinishGoldAni runs.
	/// </summary>
	private bool mHonorShift;

	/// <summary>
	/// Armed by a successful PVP result so that FinishGoldAni also starts the honor animation.
	/// </summary>
	private bool mHonorShiftEndWait;

	/// <summary>
	/// Start time of the honor animation, half a second after FinishGoldAni.
	/// </summary>
	private float mHonorShiftTime;

	private int mHonorShiftUIValue;

	/// <summary>
	/// Stars gained: the next class's stars minus the current class's stars. Zero keeps the
	/// animation inside one bar.
	/// </summary>
	private int mHonorShiftNextValue;

	private int mHonorShiftCurrentValue;

	/// <summary>
	/// Honor rating after the result: class times ten plus the honor earned. At the end the class
	/// becomes this value divided by ten, so 150 plus 23 gives 173 and class 17.
	/// </summary>
	private int mHonorShiftNeedRate;

	/// <summary>
	/// Match score. It is first the input to RewardHonor, then replaced by that score plus the
	/// class bonus for display.
	/// </summary>
	private int mTotalPoint;

	/// <summary>
	/// Honor earned by this PVP match; added to class times ten to find the class that is reached.
	/// </summary>
	private int mHonorPoint;

	/// <summary>
	/// The back key and the share popups both need this. Each share popup clears it and nothing in
	/// this class sets it back, so at most one popup opens, and from then on the screen is left
	/// through that popup.
	/// </summary>
	private bool mAllowExit = true;

	/// <summary>
	/// Initialises the client and this screen's UI before Start, which shows and hides elements by
	/// name.
	/// </summary>
	private void Awake()
	{
		mType = CDefine.UITypeChild;
		CSingleton<CClient>.instance.Init();
		InitUI();
		Init3DUI();
	}

	/// <summary>
	/// Sends the stage result and sets up the waiting state. No numbers appear on screen until a
	/// reply reaches NetworkMessageParser.
	/// </summary>
	private void Start()
	{
		CSystemMessageControl cSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
		cSystemMessageControl.Clear(E_SYS_MESSAGE.dropitem);
		CGameClient cGameClient = (CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
		CPlayerInfo mainPlayer = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info.GetMainPlayer();
		// PVP results use their own request and reply. This branch also swaps the visible groups
		// from the stage set to the PVP set.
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
			// The stage result carries the kill, death, revive kit and continue counts the zone
			// collected.
			cGameClient.SendC_GS_GAME_RESULT(CSingleton<CClient>.instance.mCurrentZone.mWin, CSingleton<CClient>.instance.mCurrentZone.mRating, mainPlayer.nKill, (int)mainPlayer.btModeType, (int)mainPlayer.btUseRevKit, mainPlayer.dwUsingRevID, mainPlayer.dwDScore, mainPlayer.nDeath, CSingleton<CClient>.instance.mCurrentZone.mContinueCount);
		}
		// The wait popup stays up until a reply handler calls EH_btn_popup_empty; the coroutine is
		// given 10 as its limit.
		CSingleton<CGlobalUI>.instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
		StartCoroutine("WaitForCloseEmpty", 10);
		// Rank and help text stay hidden until the reward effect and the bar animation reveal
		// them.
		ActiveUI("result_rank", false);
		ActiveUI("txt_help", false);
	}

	/// <summary>
	/// Each frame this drives the client, the UI and both bar animations before it runs the popup
	/// and exit checks. The checks therefore see the flags the bars changed on the same frame.
	/// </summary>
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
		// Goes to the main menu only after a bar animation has finished and while no share popup
		// has taken over.
		if ((Input.GetKeyDown(KeyCode.Escape) || CSingleton<CInput>.instance.isAndroidBackButton) && !mExpShift && mView && mAllowExit)
		{
			StartCoroutine(LoadScene(CDefine.sceneMainMenu));
		}
	}

	/// <summary>
	/// Follows the rank display. It plays the cue when the sound option holds 0, then shows
	/// reward_gold.
	/// </summary>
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
	/// Starts the bar animations half a second from now. The experience bar always starts. The
	/// honor bar starts only if a PVP result already armed mHonorShiftEndWait, so a call made
	/// before the PVP reply arrives leaves the honor bar still.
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
		// Only the two result replies are handled here; any other sub command is ignored.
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
	/// Applies a PVP result. It stores the totals, scores the match, fills the labels, sets up the
	/// honor animation and saves. It then reports the quest event and, on a class win, raises the
	/// leaderboard score.
	/// </summary>
	private void ProcessGS_C_PVP_GAME_RESULT(CGamePacket.GS_C_PVP_GAME_RESULT packet)
	{
		// The wait popup is closed before the error check, so a failed reply also clears it.
		EH_btn_popup_empty();
		CDefine.DebugLog("GS_C_PVP_GAME_RESULT error:----------------------------------------" + (ErrorNum)packet.sError);
		// On a nonzero error nothing is stored and the honor animation is never armed.
		if (packet.sError != 0)
		{
			return;
		}
		COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		CUserInfo mClient_Data_User = CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info;
		// Old experience is read before the packet total replaces it, so the level label shows the
		// level before this match.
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
		// The match score is a base of 20, plus 70 for a class win, 30 for a draw or 0 for a loss,
		// plus 10 for each draw count in the packet.
		int nBasePoint = 20;
		int nVictoryPoint = 0;
		if (packet.bPVPClassWin.b)
		{
			nVictoryPoint = 70;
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
			nVictoryPoint = 30;
			ActiveUI("result_pvp_lose", false, false);
			ActiveUI("result_pvp_win", false, false);
			ActiveUI("result_pvp_draw", true, false);
		}
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("txt_Lv", "Lv. " + cUnitControl.ExpToLevel(totalExp));
		CPVPClass cPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
		int n32AddPVPClassPoint = cPVPClass.n32AddPVPClassPoint;
		int honorValue = mClient_Data_User.nClass * 10;
		// Example: a win with 2 draw counts gives 20 + 70 + 20 = 110.
		int nMatchPoint = nBasePoint + nVictoryPoint + 10 * packet.n32PVPClassDrawCount.n * 1;
		mTotalPoint = nMatchPoint;
		// Honor is computed from the match score alone, before the class bonus is added to the
		// displayed total.
		int nRewardHonor = cPVPClass.RewardHonor(mClient_Data_User.nClass * 10, mTotalPoint, mClient_Data_User.GetPlayerChapter());
		mHonorPoint = nRewardHonor;
		mTotalPoint = nMatchPoint + n32AddPVPClassPoint;
		EditUILabelText("number_class_point", InsertComma(n32AddPVPClassPoint.ToString()));
		EditUILabelText("number_honor_point", InsertComma(mHonorPoint.ToString()));
		EditUILabelText("number_total_point", InsertComma(mTotalPoint.ToString()));
		EditUILabelText("number_pvp_victory", InsertComma(nVictoryPoint.ToString()));
		EditUILabelText("number_pvp_avoid", packet.n32PVPClassDrawCount.n + " X " + InsertComma(10.ToString()));
		EditUILabelText("number_pvp_base", InsertComma(nBasePoint.ToString()));
		EditUILabelText("number_reward_gold", InsertComma(packet.n32RewardGold.n.ToString()));
		EditUILabelText("number_reward_exp", InsertComma(packet.n32RewardExp.n.ToString()));
		EditUILabelText("reward_gold_num", InsertComma(packet.n32RewardGold.n.ToString()));
		// The win rate counts only wins and losses and is an integer percent, so 7 wins and 3
		// losses show 70 %. With no wins or losses the localized none text is shown instead of a
		// division by zero.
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
		// PVP shows the honor bar in place of the experience bar.
		ActiveUI("reward_exp_set", false, false);
		ActiveUI("reward_honor_set", true, true);
		ActiveUI("class_point_set");
		ActiveUI("honor_bar");
		ActiveUI("exp_bar", false);
		int numberOfStars = cPVPClass.m_numberOfStars;
		int classHonor = cPVPClass.GetHonor(mClient_Data_User.nClass * 10);
		int needHonor = cPVPClass.m_nNeedHonor;
		// The starting honor fill comes from the current class. The label rounds it down to one
		// decimal place of a percent, so 0.4567 shows 45.6%.
		float fHonorFill = CDefine.CalPercent(needHonor, classHonor);
		EditUILabelText("txt_honor_num", (Mathf.Floor(fHonorFill * 1000f) / 10f).ToString() + "%");
		EditUISpriteFillAmount("uisprite_honor_bar", fHonorFill);
		// Class reached after the reward, looked up at class times ten plus the honor earned.
		CPVPClass cNextPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10 + mHonorPoint, mClient_Data_User.GetPlayerChapter());
		int nextNumberOfStars = cNextPVPClass.m_numberOfStars;
		int nextClassHonor = cNextPVPClass.GetHonor(mClient_Data_User.nClass * 10 + mHonorPoint);
		int nextNeedHonor = cNextPVPClass.m_nNeedHonor;
		float fNextHonorFill = CDefine.CalPercent(nextNeedHonor, nextClassHonor);
		// When the star count rises, the preview bar is shown full, because the current bar fills
		// to the top before the animation moves on.
		if (numberOfStars < nextNumberOfStars)
		{
			EditUISpriteFillAmount("uisprite_next_honor_bar", 1f);
		}
		else
		{
			EditUISpriteFillAmount("uisprite_next_honor_bar", fNextHonorFill);
		}
		// These three values drive UpdateHonorBar, and mHonorShiftEndWait lets FinishGoldAni start
		// it.
		mHonorShiftNextValue = nextNumberOfStars - numberOfStars;
		mHonorShiftCurrentValue = honorValue;
		mHonorShiftNeedRate = mClient_Data_User.nClass * 10 + mHonorPoint;
		mHonorShiftEndWait = true;
		CQuestControl cQuestControl = (CQuestControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
		CFileControl cFileControl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		CSingleton<CGlobalUI>.instance.mPVPCheck = true;
		cFileControl.SaveFile();
		E_QUEST_TYPE nEvent = E_QUEST_TYPE.pvp_result;
		int nValue;
		// Quest value for pvp_result is 1 for a win, 2 for a loss and 0 for a draw, matching the
		// branches above.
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
		cQuestControl.CheckQuestMessage(nEvent, nValue);
		if (packet.bPVPClassWin.b)
		{
			// The leaderboard gain grows with the chapter: 5 + chapter × 5, so chapter 3 adds 20.
			int delta = 5 + mClient_Data_User.GetPlayerChapter() * 5;
			AccountManager.SharedManager.UpdateLeaderboardScore(delta);
		}
	}

	/// <summary>
	/// Applies a stage result. It stores the totals and the clear record, detects a first chapter
	/// clear and fills the labels and rank sprites. It then runs the quest checks and sets up the
	/// experience bar animation.
	/// </summary>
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
		// Read before UpdateClearMapInfo, so this is the rank previously recorded for the map. It
		// tells a first clear at C or better apart from a repeat.
		CUnitControl.e_Rank clearMapRank = mClient_Data_User.GetClearMapRank(packet.stPlayResult.n32MapIndex.n);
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
		// Only ranks C and above mark the record as shareable. The chapter clear, new record and
		// leaderboard checks below use the same C threshold.
		if (stClearMapInfo.eClearRank >= CUnitControl.e_Rank.C)
		{
			stClearMapInfo.bShareReward = true;
		}
		mClient_Data_User.UpdateClearMapInfo(stClearMapInfo);
		// A chapter clear needs the zone's last stage, an earlier record below C and a new rank of
		// C or better.
		if (cMapControl.IsZoneLastStage(packet.stPlayResult.n32MapIndex.n) && clearMapRank < CUnitControl.e_Rank.C && stClearMapInfo.bShareReward)
		{
			CSingleton<CGlobalUI>.instance.mReferenceResultChapterClear = true;
			mChapterClear = true;
			// playerChapter was read before the clear was stored, so it is the chapter being
			// finished.
			mChapter = playerChapter;
		}
		mCurrentMapIndex = stClearMapInfo.n32MapIndex;
		mApplyReward = packet.bApplyReward.b;
		// For normal maps the next map is the following index only when the player already has a
		// clear record for it; otherwise it is 0.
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
		CPVPClass cPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
		int n32AddPVPClassPoint = cPVPClass.n32AddPVPClassPoint;
		// Total points are rank points plus rank bonus plus mission bonus plus the class bonus.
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
			// Survival maps show the step reached over the map's step count, for example 7 / 10.
			EditUILabelText("number_step_clear", InsertComma(packet.n32CurStep.n.ToString()) + " / " + InsertComma(mapInfo.nStepCount.ToString()));
			ActiveUI("step_clear_set", true, false);
		}
		else
		{
			ActiveUI("step_clear_set", false, false);
		}
		// HP is shown as an integer percent of the starting HP, so 45 of 60 gives 75 %. A zero
		// starting HP hides the group, which avoids a division by zero.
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
		// The previous rank is shown only when the map already had a record. Sprite names are
		// offset at the top: S uses the A+ sprite and SS uses the S sprite, and the result sprite
		// below uses the same mapping.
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
			case CUnitControl.e_Rank.S:
				EditUISprite("prev_rank", "result_rank_A+");
				break;
			case CUnitControl.e_Rank.SS:
				EditUISprite("prev_rank", "result_rank_S");
				break;
			}
		}
		// A rank outside the listed cases leaves the sprite unchanged.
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
		// QuestCheck relies on mCurrentMapIndex and on the clear records updated above.
		QuestCheck((CUnitControl.e_Rank)packet.n32TotalRank.n);
		EditUILabelText("txt_Lv", "Lv. " + cUnitControl.ExpToLevel(totalExp));
		// The previous fill is computed from the old total and the new fill from the new total.
		// When a level is gained, the preview bar is shown full and the share tier for the level
		// reached is recorded.
		int nPrevLevel = cUnitControl.ExpToLevel(totalExp);
		int nPrevGainExp = cUnitControl.LevelToGainExp(totalExp);
		int nPrevNeedExp = cUnitControl.LevelNeedExp(nPrevLevel);
		float fPrevExpFill = CDefine.CalPercent(nPrevNeedExp, nPrevGainExp);
		EditUILabelText("txt_exp_num", (Mathf.Floor(fPrevExpFill * 1000f) / 10f).ToString() + "%");
		EditUISpriteFillAmount("uisprite_exp_bar", fPrevExpFill);
		int nNewLevel = cUnitControl.ExpToLevel(mClient_Data_User.nExp);
		int nNewGainExp = cUnitControl.LevelToGainExp(mClient_Data_User.nExp);
		int nNewNeedExp = cUnitControl.LevelNeedExp(nNewLevel);
		float fNewExpFill = CDefine.CalPercent(nNewNeedExp, nNewGainExp);
		if (nPrevLevel < nNewLevel)
		{
			EditUISpriteFillAmount("uisprite_next_exp_bar", 1f);
			mShareLevelup = cUnitControl.GetShareRewardLevelup(nNewLevel);
		}
		else
		{
			EditUISpriteFillAmount("uisprite_next_exp_bar", fNewExpFill);
		}
		// Example: old level 4 and new level 6 give two crossings, and UpdateExpBar animates three
		// segments.
		mExpShiftValue = nNewLevel - nPrevLevel;
		mExpShiftUILevel = mClient_Data_User.nExp;
		mExpShiftLv = totalExp;
		ActiveUI("reward_lottery_set", false);
		// The parameterless overload plays the cue and shows the rank straight away.
		FinishedRewardPointEffect();
		// The new record flag needs this map to equal CSelectMissionUI.ControlPoint and a first
		// clear at C or better.
		if (CSelectMissionUI.ControlPoint == stClearMapInfo.n32MapIndex && clearMapRank < CUnitControl.e_Rank.C && stClearMapInfo.eClearRank >= CUnitControl.e_Rank.C)
		{
			CSingleton<CGlobalUI>.instance.mReferenceResultNewRecord = true;
			CFileControl cFileControl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
			cFileControl.SaveFile();
		}
		if (stClearMapInfo.eClearRank >= CUnitControl.e_Rank.C)
		{
			// Same 5 + chapter × 5 gain as in PVP, but using the map's chapter.
			int delta = 5 + mapInfo.nChapter * 5;
			AccountManager.SharedManager.UpdateLeaderboardScore(delta);
		}
	}

	/// <summary>
	/// Reveals up to five reward points. Points already held appear at once, and newly gained ones
	/// appear one by one, each raising the prev_rank sprite. Example: total 4 and consume 2 show
	/// points 1 and 2 at once, point 3 after 0.9 s with the A sprite and point 4 after 1.2 s with
	/// A+.
	/// </summary>
	private void EffectRewardPoint(int total, int step, int consume)
	{
		// With nothing to show, it plays the cue and reveals the rank directly.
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
		// The rank display starts at C, and each delayed point raises it.
		EditUISprite("prev_rank", "result_rank_C");
		for (int i = 1; i <= total - consume; i++)
		{
			ActiveUI("lottery_point_0" + i);
			// Points up to step also show their consumed marker.
			if (i <= step)
			{
				ActiveUI("lottery_point_consume_0" + i);
			}
			Component[] componentsInChildren = GetUI("lottery_point_0" + i).GetComponentsInChildren<Component>(true);
			for (int j = 0; j < componentsInChildren.Length; j++)
			{
				Type type = componentsInChildren[j].GetType();
				// The comparison checks the exact type, so only TweenColor and TweenScale
				// themselves get the short delay, not subclasses.
				if (type == typeof(TweenColor) || type == typeof(TweenScale))
				{
					UITweener tweener = (UITweener)componentsInChildren[j];
					tweener.delay = 0.1f;
				}
			}
		}
		float fDelayStep = 0.3f;
		for (int k = total - consume + 1; k <= total; k++)
		{
			// Point 1 has no delay. Points above 5 have no case and are not revealed in this loop.
			switch (k)
			{
			case 1:
				ActiveUI("lottery_point_01");
				PlayRewardPointSound();
				break;
			case 2:
				StartCoroutine(FinishedRewardPointEffect(fDelayStep * k, "lottery_point_02", "result_rank_B"));
				break;
			case 3:
				StartCoroutine(FinishedRewardPointEffect(fDelayStep * k, "lottery_point_03", "result_rank_A"));
				break;
			case 4:
				StartCoroutine(FinishedRewardPointEffect(fDelayStep * k, "lottery_point_04", "result_rank_A+"));
				break;
			case 5:
				StartCoroutine(FinishedRewardPointEffect(fDelayStep * k, "lottery_point_05", "result_rank_S"));
				break;
			}
		}
		// The last point's scale tween names FinishedRewardPointEffect as its finish callback, and
		// that method shows the rank.
		TweenScale tweenScale = GetUI("lottery_point_0" + total).GetComponent<TweenScale>();
		tweenScale.callWhenFinished = "FinishedRewardPointEffect";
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

	/// <summary>
	/// Shows the rank with its sound. The stage result calls this directly, and it is also the
	/// callback named at the end of the reward point sequence.
	/// </summary>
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
	/// One delayed step of the sequence: it swaps the rank sprite, shows the point and plays the
	/// cue.
	/// </summary>
	private IEnumerator FinishedRewardPointEffect(float time, string id, string rank)
	{
		yield return new WaitForSeconds(time);
		EditUISprite("prev_rank", rank);
		ActiveUI(id);
		PlayRewardPointSound();
	}

	/// <summary>
	/// Animates the honor bar from the old class to the class reached. The elapsed time since
	/// mHonorShiftTime, plus the starting fill, acts as a step counter in which each whole unit is
	/// one full bar. When the target is reached, the new class is stored.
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
		// These values are recomputed every frame from nClass, which changes only at the end, so
		// the start and the target stay fixed while the bar animates.
		CPVPClass cPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
		int honor = cPVPClass.GetHonor(mClient_Data_User.nClass * 10);
		int needHonor = cPVPClass.m_nNeedHonor;
		float fHonorFill = CDefine.CalPercent(needHonor, honor);
		CPVPClass cNextPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10 + mHonorPoint, mClient_Data_User.GetPlayerChapter());
		int nextHonor = cNextPVPClass.GetHonor(mClient_Data_User.nClass * 10 + mHonorPoint);
		int nextNeedHonor = cNextPVPClass.m_nNeedHonor;
		float fNextHonorFill = CDefine.CalPercent(nextNeedHonor, nextHonor);
		// No star change: a single segment runs from the current honor to the new honor.
		if (mHonorShiftNextValue == 0)
		{
			EditUILabelText("txt_honor", nextHonor + " / " + needHonor);
			float fProgress = CDefine.CalPercent(fNextHonorFill - fHonorFill, Time.time - mHonorShiftTime);
			int nShownHonor = (int)((nextHonor - honor) * fProgress) + honor;
			float fShownFill = CDefine.CalPercent(needHonor, nShownHonor);
			EditUILabelText("txt_honor_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
			EditUISpriteFillAmount("uisprite_honor_bar", fShownFill);
			// Finishing resets the time scale to 1, shows the help text and sets mView so that
			// Update allows the exit and the popups. It also stores the new class.
			if (1f <= fProgress)
			{
				mHonorShift = false;
				UITweener.virgin = true;
				Time.timeScale = 1f;
				ActiveUI("txt_help");
				mView = true;
				// Integer division drops the part of the rating below ten.
				mClient_Data_User.nClass = mHonorShiftNeedRate / 10;
				CPVPClass cNewPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
				int newNeedHonor = cNewPVPClass.m_nNeedHonor;
				int newHonor = cNewPVPClass.GetHonor(mClient_Data_User.nClass * 10);
				EditUILabelText("playNextHonor", "/ " + InsertComma(newNeedHonor.ToString()));
				EditUILabelText("playNowHonor", InsertComma(newHonor.ToString()));
				int pvp_grade = cNewPVPClass.m_PVPGrade;
				// The grade is split into its hundreds, tens and units digits, so 327 gives 3, 2
				// and 7.
				int pvpPivot = pvp_grade / 100;
				int pvpMedal = (pvp_grade - pvpPivot * 100) / 10;
				int pvp_number = pvp_grade % 10;
				SetPvpGrade(pvpPivot, pvpMedal, pvp_number);
			}
		}
		else
		{
			EditUILabelText("txt_honor", nextHonor + " / " + nextNeedHonor);
			// The sum starts at the current fill, so a fill of 0.6 reaches 1 after 0.4 seconds;
			// its whole part counts the bars filled so far.
			float fStepProgress = CDefine.FloorPoint(Time.time + fHonorFill - mHonorShiftTime, 0f);
			int nCrossedSteps = (int)fStepProgress;
			// Each new whole step spawns the rank-up popup and a copy of txt_Lv_up, and both are
			// destroyed after 2 seconds.
			if (mExpShiftLevel != nCrossedSteps)
			{
				GameObject goRankUp = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_rank_up"));
				goRankUp.transform.parent = GetUI("Anchor").gameObject.transform;
				goRankUp.transform.localPosition = GetUI("Anchor").gameObject.transform.localPosition;
				goRankUp.transform.localRotation = GetUI("Anchor").gameObject.transform.localRotation;
				goRankUp.transform.localScale = GetUI("Anchor").gameObject.transform.localScale;
				goRankUp.SetActive(true);
				StartCoroutine(DestroyCopytxtLvUp(2f, goRankUp));
				Component lvUpLabel = GetUI("txt_Lv_up");
				if (lvUpLabel != null)
				{
					mGOLvUpEventCopy = UnityEngine.Object.Instantiate(lvUpLabel.gameObject);
					mGOLvUpEventCopy.transform.parent = lvUpLabel.gameObject.transform.parent;
					mGOLvUpEventCopy.transform.localPosition = lvUpLabel.gameObject.transform.localPosition;
					mGOLvUpEventCopy.transform.localRotation = lvUpLabel.gameObject.transform.localRotation;
					mGOLvUpEventCopy.transform.localScale = lvUpLabel.gameObject.transform.localScale;
					mGOLvUpEventCopy.SetActive(true);
					StartCoroutine(DestroyCopytxtLvUp(2f, mGOLvUpEventCopy));
				}
			}
			// Once all star changes have passed, the final bar grows from empty toward the next
			// class's fill.
			if (mHonorShiftNextValue <= (int)fStepProgress)
			{
				float fProgress = CDefine.CalPercent(fNextHonorFill, Time.time + fHonorFill - mHonorShiftTime - fStepProgress);
				int nShownHonor = (int)(nextHonor * fProgress);
				float fShownFill = CDefine.CalPercent(nextNeedHonor, nShownHonor);
				EditUILabelText("txt_honor_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_honor_bar", fShownFill);
				EditUISpriteFillAmount("uisprite_next_honor_bar", fNextHonorFill);
				if (1f <= fProgress)
				{
					mHonorShift = false;
					UITweener.virgin = true;
					Time.timeScale = 1f;
					ActiveUI("txt_help");
					mView = true;
					mClient_Data_User.nClass = mHonorShiftNeedRate / 10;
					CPVPClass cNewPVPClass = cUnitControl.GetPVPClass(mClient_Data_User.nClass * 10, mClient_Data_User.GetPlayerChapter());
					int pvp_grade = cNewPVPClass.m_PVPGrade;
					int pvpPivot = pvp_grade / 100;
					int pvpMedal = (pvp_grade - pvpPivot * 100) / 10;
					int pvp_number = pvp_grade % 10;
					SetPvpGrade(pvpPivot, pvpMedal, pvp_number);
				}
			}
			else if ((int)fStepProgress == 0)
			{
				float fProgress = CDefine.CalPercent(1f, Time.time + fHonorFill - mHonorShiftTime);
				int nShownHonor = (int)((needHonor - honor) * fProgress) + honor;
				float fShownFill = CDefine.CalPercent(needHonor, nShownHonor);
				EditUILabelText("txt_honor_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_honor_bar", fShownFill);
			}
			else
			{
				float fProgress = CDefine.CalPercent(1f, Time.time + fHonorFill - mHonorShiftTime - fStepProgress);
				int nShownHonor = (int)(needHonor * fProgress);
				float fShownFill = CDefine.CalPercent(needHonor, nShownHonor);
				EditUILabelText("txt_honor_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_honor_bar", fShownFill);
			}
			// Remembered so that the popup appears only on the frame a step is crossed.
			mExpShiftLevel = nCrossedSteps;
		}
	}

	/// <summary>
	/// Uses the same scheme for experience. mExpShiftLv is the starting total and mExpShiftUILevel
	/// the ending total, each level gained is one full bar, and the level label rises at each
	/// crossing. Finishing sets mView but, unlike the honor bar, changes no player data.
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
		// Recomputed each frame from the stored totals, which don't change while the bar animates.
		int nPrevLevel = cUnitControl.ExpToLevel(mExpShiftLv);
		int nPrevGainExp = cUnitControl.LevelToGainExp(mExpShiftLv);
		int nPrevNeedExp = cUnitControl.LevelNeedExp(nPrevLevel);
		float fPrevExpFill = CDefine.CalPercent(nPrevNeedExp, nPrevGainExp);
		int nNewLevel = cUnitControl.ExpToLevel(mExpShiftUILevel);
		int nNewGainExp = cUnitControl.LevelToGainExp(mExpShiftUILevel);
		int nNewNeedExp = cUnitControl.LevelNeedExp(nNewLevel);
		float fNewExpFill = CDefine.CalPercent(nNewNeedExp, nNewGainExp);
		// No level gained: a single segment runs from the old experience to the new within the
		// same level.
		if (mExpShiftValue == 0)
		{
			float fProgress = CDefine.CalPercent(fNewExpFill - fPrevExpFill, Time.time - mExpShiftTime);
			int nShownExp = (int)((nNewGainExp - nPrevGainExp) * fProgress) + nPrevGainExp;
			float fShownFill = CDefine.CalPercent(nPrevNeedExp, nShownExp);
			EditUILabelText("txt_exp_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
			EditUISpriteFillAmount("uisprite_exp_bar", fShownFill);
			if (1f <= fProgress)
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
			// The sum starts at the old fill, so a fill of 0.25 crosses into the next level after
			// 0.75 seconds; its whole part counts the levels crossed.
			float fLevelProgress = CDefine.FloorPoint(Time.time + fPrevExpFill - mExpShiftTime, 0f);
			int nCrossedLevels = (int)fLevelProgress;
			if (mExpShiftLevel != nCrossedLevels)
			{
				// The label adds the crossed count to the old level and casts the result to byte
				// before display.
				EditUILabelText("txt_Lv", "Lv. " + (byte)(nPrevLevel + fLevelProgress));
				AddImpactUI("txt_Lv", 0f, 0.8f, true, true);
				GameObject goLevelUp = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
				goLevelUp.transform.parent = GetUI("Anchor").gameObject.transform;
				goLevelUp.transform.localPosition = GetUI("Anchor").gameObject.transform.localPosition;
				goLevelUp.transform.localRotation = GetUI("Anchor").gameObject.transform.localRotation;
				goLevelUp.transform.localScale = GetUI("Anchor").gameObject.transform.localScale;
				goLevelUp.SetActive(true);
				StartCoroutine(DestroyCopytxtLvUp(2f, goLevelUp));
				Component lvUpLabel = GetUI("txt_Lv_up");
				if (lvUpLabel != null)
				{
					mGOLvUpEventCopy = UnityEngine.Object.Instantiate(lvUpLabel.gameObject);
					mGOLvUpEventCopy.transform.parent = lvUpLabel.gameObject.transform.parent;
					mGOLvUpEventCopy.transform.localPosition = lvUpLabel.gameObject.transform.localPosition;
					mGOLvUpEventCopy.transform.localRotation = lvUpLabel.gameObject.transform.localRotation;
					mGOLvUpEventCopy.transform.localScale = lvUpLabel.gameObject.transform.localScale;
					mGOLvUpEventCopy.SetActive(true);
					StartCoroutine(DestroyCopytxtLvUp(2f, mGOLvUpEventCopy));
				}
			}
			// After the last crossing, the new level's bar fills from empty to its final fill.
			if (mExpShiftValue <= (int)fLevelProgress)
			{
				float fProgress = CDefine.CalPercent(fNewExpFill, Time.time + fPrevExpFill - mExpShiftTime - fLevelProgress);
				int nShownExp = (int)(nNewGainExp * fProgress);
				float fShownFill = CDefine.CalPercent(nNewNeedExp, nShownExp);
				EditUILabelText("txt_exp_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_exp_bar", fShownFill);
				EditUISpriteFillAmount("uisprite_next_exp_bar", fNewExpFill);
				if (1f <= fProgress)
				{
					mExpShift = false;
					UITweener.virgin = true;
					Time.timeScale = 1f;
					ActiveUI("txt_help");
					mView = true;
				}
			}
			else if ((int)fLevelProgress == 0)
			{
				float fProgress = CDefine.CalPercent(1f, Time.time + fPrevExpFill - mExpShiftTime);
				int nShownExp = (int)((nPrevNeedExp - nPrevGainExp) * fProgress) + nPrevGainExp;
				float fShownFill = CDefine.CalPercent(nPrevNeedExp, nShownExp);
				EditUILabelText("txt_exp_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_exp_bar", fShownFill);
			}
			else
			{
				float fProgress = CDefine.CalPercent(1f, Time.time + fPrevExpFill - mExpShiftTime - fLevelProgress);
				int nLevelNeedExp = cUnitControl.LevelNeedExp((int)(nPrevLevel + fLevelProgress));
				int nShownExp = (int)(nLevelNeedExp * fProgress);
				float fShownFill = CDefine.CalPercent(nLevelNeedExp, nShownExp);
				EditUILabelText("txt_exp_num", (Mathf.Floor(fShownFill * 1000f) / 10f).ToString() + "%");
				EditUISpriteFillAmount("uisprite_exp_bar", fShownFill);
			}
			mExpShiftLevel = nCrossedLevels;
		}
	}

	/// <summary>
	/// Waits the given number of seconds, then destroys the object. Every spawned popup and label
	/// copy is removed this way.
	/// </summary>
	private IEnumerator DestroyCopytxtLvUp(float time, GameObject go)
	{
		yield return new WaitForSeconds(time);
		UnityEngine.Object.Destroy(go);
	}

	/// <summary>
	/// Reports a stage result's quest progress to the server and to the local quest objects. Levels
	/// are checked first, then monster hunts, and only for rank C or better the mission score,
	/// clear, item use and chapter clear quests. The rank gates only the later checks, and the hunt
	/// progress is cleared in every case.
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
		// The level comes from the already updated total, so a level gained in this stage counts.
		int nLevel = cUnitControl.ExpToLevel(mClient_Data_User.nExp);
		if (list.Count > 0)
		{
			foreach (CQuestProcess item in list)
			{
				// Level quests complete once their target level is reached, but only for quests
				// with nQuestNpc 0.
				if (item.nValue1 <= nLevel && item.nQuestNpc == 0)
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
			foreach (CQuestProcess item in list)
			{
				// Each monster key with progress is matched. A quest with nValue3 0 accepts every
				// key and is therefore sent once per key.
				foreach (int key in CSingleton<CGlobalUI>.instance.mQuestMonsterProgress.Keys)
				{
					if (item.nValue3 == key || item.nValue3 == 0)
					{
						cGameClient.SendC_GS_QUEST_PROCESS(item.nStepIndex, CSingleton<CGlobalUI>.instance.mQuestMonsterProgress[key]);
						item.QuestProcess(CSingleton<CGlobalUI>.instance.mQuestMonsterProgress[key]);
						if (item.nValue2_Now == item.nValue2_Max)
						{
							cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item.stepName);
						}
					}
				}
			}
		}
		// Cleared every time, so the next stage starts counting from empty.
		CSingleton<CGlobalUI>.instance.mQuestMonsterProgress.Clear();
		if (rank < CUnitControl.e_Rank.C)
		{
			return;
		}
		if (cMapControl.mMapInfo.ContainsKey(mCurrentMapIndex))
		{
			list = cQuestControl.CheckQuestList(E_QUEST_TYPE.mission_score, mCurrentMapIndex);
			if (list.Count > 0)
			{
				foreach (CQuestProcess item in list)
				{
					// The rank is compared by its enum value, and a quest passes when the rank is
					// at least nValue3.
					if (item.nValue3 <= (int)rank)
					{
						cGameClient.SendC_GS_QUEST_PROCESS(item.nStepIndex, 1);
						item.QuestProcess();
						if (item.nValue2_Now == item.nValue2_Max)
						{
							cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item.stepName);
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
					foreach (CQuestProcess item in list)
					{
						// nValue3 0 means any item. Otherwise each matching entry in mStageUseItem
						// counts, so an item listed twice sends two updates.
						if (item.nValue3 == 0)
						{
							cGameClient.SendC_GS_QUEST_PROCESS(item.nStepIndex, 1);
							item.QuestProcess();
							if (item.nValue2_Now == item.nValue2_Max)
							{
								cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item.stepName);
							}
						}
						else
						{
							for (int i = 0; i < mClient_Data_User.mStageUseItem.Count; i++)
							{
								if (mClient_Data_User.mStageUseItem[i] == item.nValue3)
								{
									cGameClient.SendC_GS_QUEST_PROCESS(item.nStepIndex, 1);
									item.QuestProcess();
									if (item.nValue2_Now == item.nValue2_Max)
									{
										cSystemMessageControl.Add(E_SYS_MESSAGE.questitem, 5f, item.stepName);
									}
								}
							}
						}
					}
				}
				// Emptied after the check, and only when it had entries.
				mClient_Data_User.mStageUseItem.Clear();
			}
		}
		// The chapter clear checks below apply to normal maps only.
		stMapInfo stMapInfo = cMapControl.GetMapInfo(mCurrentMapIndex);
		if (stMapInfo.nPlayType != stMapInfo.e_Type.normal)
		{
			return;
		}
		Dictionary<ushort, int> dicMapCount = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dicClearC = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dicClearB = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dicClearA = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dicClearS = new Dictionary<ushort, int>();
		Dictionary<ushort, int> dicClearSS = new Dictionary<ushort, int>();
		// Counts, per chapter, the normal maps and how many of them have a record at each
		// threshold. A higher rank counts toward every lower threshold, so an SS clear adds one to
		// all five.
		foreach (int nMapIndex in cMapControl.mMapInfo.Keys)
		{
			stMapInfo mapInfo = cMapControl.mMapInfo[nMapIndex];
			if (mapInfo.nPlayType != stMapInfo.e_Type.normal)
			{
				continue;
			}
			ushort chapter = mapInfo.nChapter;
			if (!dicMapCount.ContainsKey(chapter))
			{
				dicMapCount.Add(chapter, 0);
				dicClearC.Add(chapter, 0);
				dicClearB.Add(chapter, 0);
				dicClearA.Add(chapter, 0);
				dicClearS.Add(chapter, 0);
				dicClearSS.Add(chapter, 0);
			}
			dicMapCount[chapter]++;
			if (!mClient_Data_User.mClearMapInfo.ContainsKey(nMapIndex))
			{
				continue;
			}
			stClearMapInfo stClearMapInfo = mClient_Data_User.mClearMapInfo[nMapIndex];
			switch (stClearMapInfo.eClearRank)
			{
			case CUnitControl.e_Rank.C:
				dicClearC[chapter]++;
				break;
			case CUnitControl.e_Rank.B:
				dicClearC[chapter]++;
				dicClearB[chapter]++;
				break;
			case CUnitControl.e_Rank.A:
				dicClearC[chapter]++;
				dicClearB[chapter]++;
				dicClearA[chapter]++;
				break;
			case CUnitControl.e_Rank.S:
				dicClearC[chapter]++;
				dicClearB[chapter]++;
				dicClearA[chapter]++;
				dicClearS[chapter]++;
				break;
			case CUnitControl.e_Rank.SS:
				dicClearC[chapter]++;
				dicClearB[chapter]++;
				dicClearA[chapter]++;
				dicClearS[chapter]++;
				dicClearSS[chapter]++;
				break;
			}
		}
		ushort nChapter = stMapInfo.nChapter;
		// Only the current map's chapter is checked, and the thresholds nest. All maps at C or
		// better send the plain message, then B adds 5, A adds 6, S adds 7 and SS adds 8. Example:
		// 10 maps, all at B or better and 9 at A or better, send only the plain message and 5.
		foreach (ushort chapter in dicMapCount.Keys)
		{
			if (nChapter == chapter && dicMapCount[chapter] <= dicClearC[chapter])
			{
				cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, chapter);
				if (dicMapCount[chapter] <= dicClearB[chapter])
				{
					cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, chapter, 5);
					if (dicMapCount[chapter] <= dicClearA[chapter])
					{
						cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, chapter, 6);
						if (dicMapCount[chapter] <= dicClearS[chapter])
						{
							cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, chapter, 7);
							if (dicMapCount[chapter] <= dicClearSS[chapter])
							{
								cQuestControl.CheckQuestMessage(E_QUEST_TYPE.chapter_clear, chapter, 8);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the chapter clear share popup from a prefab. The _chapter suffix keeps its element
	/// names apart from the level-up popup built from the same prefab. The flag and mAllowExit are
	/// cleared first, so Update neither opens the popup again nor lets the back key leave.
	/// </summary>
	private void ShowShareRewardChapterClearPopup()
	{
		string strSuffix = "_chapter";
		mChapterClear = false;
		mAllowExit = false;
		GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(goPopup.transform, "Anchor", strSuffix);
		AddPopupUI("popup_share_result(Clone)" + strSuffix);
		EditButtonLinkScript("Btt_touch" + strSuffix, this);
		EditButtonLinkFunction("Btt_touch" + strSuffix, string.Empty);
		// The buttons stay hidden until EnableShareChapterClearPopup runs a second later.
		ActiveUI("Btt_facebook_connect" + strSuffix, false);
		ActiveUI("popup_Btt_continue" + strSuffix, false);
		ActiveUI("popup_bg_b" + strSuffix, false);
		ActiveUI("Facebook_event_chapter" + strSuffix, false);
		// The boss image name is built from the chapter number, so chapter 3 shows
		// chapter_boss_03_chapter.
		ActiveUI("chapter_boss_0" + mChapter + strSuffix);
		string strText = CLocalization.Get("script_facebookshare_msg_type2");
		// %1 in the localized text is replaced with the chapter number.
		strText = strText.Replace("%1", mChapter.ToString());
		CSoomlaManager.sInstance.m_strMessage = strText;
		strText = CLocalization.Get("script_chapter_event_img_text");
		strText = strText.Replace("%1", mChapter.ToString());
		EditUILabelText("ItemUILabel_txt" + strSuffix, null, "script_event_img_title_kakao");
		EditUILabelText("ItemUILabel" + strSuffix, strText);
		// Screenshot capture starts before the buttons appear.
		StartCoroutine(CSoomlaManager.sInstance.SoomlaTakeScreenshot());
		StartCoroutine(EnableShareChapterClearPopup(1f));
	}

	/// <summary>
	/// After the delay it shows the share and continue buttons and the reward count. Share is
	/// linked to EH_btn_ShareImage_Facebook and continue to EH_btn_Continue_Result.
	/// </summary>
	private IEnumerator EnableShareChapterClearPopup(float time)
	{
		yield return new WaitForSeconds(time);
		string strSuffix = "_chapter";
		ActiveUI("Btt_facebook_connect" + strSuffix);
		EditButtonLinkFunction("Btt_facebook_connect" + strSuffix, "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript("Btt_facebook_connect" + strSuffix, this);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("txt_facebook_request" + strSuffix, "x" + cUnitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_CHAPTERCLEAR).ToString());
		// This popup passes 2 here; the level-up popup passes 6 and the PVP popup passes 1.
		SetUIData("Btt_facebook_connect" + strSuffix, 2);
		ActiveUI("popup_Btt_continue" + strSuffix);
		EditButtonLinkFunction("popup_Btt_continue" + strSuffix, "EH_btn_Continue_Result");
		EditButtonLinkScript("popup_Btt_continue" + strSuffix, this);
	}

	/// <summary>
	/// Level-up version of the share popup with the _levelup suffix. The level is read from the
	/// already updated experience.
	/// </summary>
	private void ShowShareRewardLevelupPopup()
	{
		mShareLevelup = CUnitControl.E_SHARE_REWARD_LEVELUP_LEVEL.NONE;
		mAllowExit = false;
		string strSuffix = "_levelup";
		GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_share_result"));
		AddDynamicUI(goPopup.transform, "Anchor", strSuffix);
		AddPopupUI("popup_share_result(Clone)" + strSuffix);
		EditButtonLinkScript("Btt_touch" + strSuffix, this);
		EditButtonLinkFunction("Btt_touch" + strSuffix, string.Empty);
		ActiveUI("Facebook_event" + strSuffix);
		// Next(1, 7) excludes 7, so the background is one of sns_01 to sns_06.
		int nBgIndex = new System.Random().Next(1, 7);
		string strBgSprite = "sns_0" + nBgIndex;
		EditUISprite("Share_image_bg" + strSuffix, strBgSprite);
		ActiveUI("Btt_facebook_connect" + strSuffix, false);
		ActiveUI("popup_Btt_continue" + strSuffix, false);
		ActiveUI("popup_bg_b" + strSuffix, false);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		int nLevel = cUnitControl.ExpToLevel(CSingleton<CClient>.instance.mClient_Data.m_MainPlayer_Info.nExp);
		string strText = CLocalization.Get("script_facebookshare_title_type6");
		strText = strText.Replace("%1", nLevel.ToString());
		CSoomlaManager.sInstance.m_strTitle = strText;
		// The title gets the level, and the message is set to empty.
		CSoomlaManager.sInstance.m_strMessage = string.Empty;
		strText = CLocalization.Get("script_levelup_event_img_text");
		strText = strText.Replace("%1", nLevel.ToString());
		EditUILabelText("ItemUILabel_txt" + strSuffix, null, "script_event_img_title_kakao");
		EditUILabelText("ItemUILabel" + strSuffix, strText);
		StartCoroutine(CSoomlaManager.sInstance.SoomlaTakeScreenshot());
		StartCoroutine(EnableShareLevelupPopup(1f));
	}

	private IEnumerator EnableShareLevelupPopup(float time)
	{
		yield return new WaitForSeconds(time);
		string strSuffix = "_levelup";
		ActiveUI("Btt_facebook_connect" + strSuffix);
		EditButtonLinkFunction("Btt_facebook_connect" + strSuffix, "EH_btn_ShareImage_Facebook");
		EditButtonLinkScript("Btt_facebook_connect" + strSuffix, this);
		// popup_bg_b is hidden again when the buttons appear.
		ActiveUI("popup_bg_b" + strSuffix, false);
		CUnitControl cUnitControl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		EditUILabelText("txt_facebook_request" + strSuffix, "x" + cUnitControl.GetShareRewardValue(CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LEVELUP));
		SetUIData("Btt_facebook_connect" + strSuffix, 6);
		ActiveUI("popup_Btt_continue" + strSuffix);
		EditButtonLinkFunction("popup_Btt_continue" + strSuffix, "EH_btn_Continue_Result");
		EditButtonLinkScript("popup_Btt_continue" + strSuffix, this);
	}

	/// <summary>
	/// PVP share popup built from the lotto result prefab. It shows the win text and hides the
	/// card, result and navigation parts.
	/// </summary>
	private void ShowShareRewardPopup()
	{
		mApplyPVPReward = false;
		mAllowExit = false;
		GameObject goPopup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_lotto_result"));
		AddDynamicUI(goPopup.transform, "Anchor");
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
		// If a screenshot file exists at the share path, it becomes the background. The old
		// texture is destroyed and a new one is loaded from the file bytes, and loading replaces
		// the 2 by 2 placeholder size with the image size.
		if (File.Exists(CSoomlaManager.mPathScreenShot))
		{
			Component bgComponent = GetUI("bg_texture");
			if (bgComponent != null)
			{
				UITexture bgTexture = bgComponent.GetComponent<UITexture>();
				if (bgTexture != null)
				{
					byte[] data = File.ReadAllBytes(CSoomlaManager.mPathScreenShot);
					Texture2D texture2D = new Texture2D(2, 2);
					texture2D.LoadImage(data);
					UnityEngine.Object.DestroyImmediate(bgTexture.mainTexture);
					bgTexture.mainTexture = texture2D;
					GC.Collect();
				}
			}
		}
		// A new screenshot is started after the file has been read.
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
	/// Continue removes the popup, loads the main menu and then drops the screenshot.
	/// </summary>
	private void EH_btn_Continue_Result()
	{
		RemovePopupUI();
		StartCoroutine(LoadScene(CDefine.sceneMainMenu));
		CSoomlaManager.sInstance.ScreenshotDestroy();
	}

	/// <summary>
	/// A share reward reply ends the screen the same way as continue.
	/// </summary>
	public override void onProcessGS_C_SHARE_REWARD()
	{
		RemovePopupUI();
		StartCoroutine(LoadScene(CDefine.sceneMainMenu));
		CSoomlaManager.sInstance.ScreenshotDestroy();
	}
}
