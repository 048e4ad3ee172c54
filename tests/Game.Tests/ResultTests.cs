using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestHost;

/// <summary>
/// The result and reward screens. The game scene and the lobby are not in this part: a test sets what they leave
/// (the match's outcome and the map played on CClient, the player's figures) as they would.
/// </summary>
public class ResultTests : IDisposable
{
    readonly TestHost host = new TestHost();
    GameObject root;

    public ResultTests()
    {
        Screen.SetResolution(64, 36, false);   // a small device: the share popups take screenshots
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(root);
        Screen.SetResolution(1280, 720, false);
        host.Dispose();
    }

    static void Tween(GameObject parent, string name, string callWhenFinished, bool active)
    {
        Widget<TweenScale>(parent, name).callWhenFinished = callWhenFinished;
        TestHost.Child(parent, name).SetActive(active);
    }

    /// <summary>The session the lobby entered, and the player's experience as the lobby left it.</summary>
    void EnterLobby(int exp)
    {
        CClient.Instance.Init();   // the lobby's Awake loads the tables
        host.client.Connect();
        host.client.SendC_GS_MAIN_ENTER(false);
        NetworkLibrary.Packet.PKS_PACKET entered = null;
        TestHost.RunUntil(() => (entered = entered ?? host.client.GetPostProcessPacket()) != null);
        host.server.m_State.exp = exp;
        CClient.Instance.userData.userInfo.nExp = exp;
        CClient.Instance.userData.userInfo.ResetClearMapInfo();
    }

    /// <summary>The game scene's end: the map played, the outcome and the kills.</summary>
    static void EndMatch(stMapInfo.e_Type type, int map, CUnitControl.e_Rank rank, int kills)
    {
        CClient.Instance.gameInfo.m_gameStage = map;
        CClient.Instance.mCurrentZone.SetMapType(type, 0, false);
        CClient.Instance.mCurrentZone.mWin = true;
        CClient.Instance.mCurrentZone.mRating = (int)rank;
        CClient.Instance.userData.userInfo.GetMainPlayer().nKill = kills;
    }

    /// <summary>The screen on its scene with what its jobs look up; the tweens of what a reply shows end in the
    /// screen's callbacks, as the prefab links them.</summary>
    T Scene<T>(string scene, Action<GameObject> fill) where T : CUI
    {
        T ui = (T)TestHost.Scene(typeof(T), scene, fill);
        root = ui.gameObject;
        return ui;
    }

    CResultUI Result()
    {
        return Scene<CResultUI>(CDefine.sceneResult, scene =>
        {
            foreach (string name in new[] { "txt_Lv", "txt_exp_num", "txt_Lv_count", "number_kill", "number_reward_exp", "number_reward_gold",
                "number_pvp_victory", "number_pvp_base", "number_honor_point", "number_pvp_win" })
                Widget<UILabel>(scene, name);
            Widget<UISprite>(scene, "uisprite_exp_bar");
            Widget<UISprite>(scene, "result_rank");
            Tween(scene, "result_rank", "FinishRankAni", true);   // shown by a PvE reply
            Tween(scene, "reward_honor_set", "FinishRankAni", false);   // by a PvP one
            Tween(scene, "reward_gold", "FinishGoldAni", false);
            TestHost.Child(scene, "txt_help").SetActive(false);
            TestHost.Child(scene, "new_quest").SetActive(false);
        });
    }

    [Fact]
    public void PvEResultShowsTheRewardsRunsTheExpBarAndEscapeGoesToTheLobby()
    {
        EnterLobby(1200);   // level 4, 500 of 800
        EndMatch(stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.B, 4);
        CResultUI ui = Result();

        TestHost.RunUntil(() => ui.GetUILabelText("number_kill") != "");
        Assert.Equal(("4", "70", "140", "Lv. 4", "62.5%"), (ui.GetUILabelText("number_kill"), ui.GetUILabelText("number_reward_exp"),
            ui.GetUILabelText("number_reward_gold"), ui.GetUILabelText("txt_Lv"), ui.GetUILabelText("txt_exp_num")));
        Assert.Equal("result_rank_B", ui.GetUISpriteName("result_rank"));
        Input.PressKey(KeyCode.Escape);   // not before the bars end
        TestHost.RunUntil(() => ui.GetActiveUI("txt_help"));
        Assert.DoesNotContain(CDefine.sceneMainMenu, host.loaded);
        CUserInfo me = CClient.Instance.userData.userInfo;
        Assert.Equal((1270, 3140), (me.nExp, me.gold));
        Assert.Equal(CUnitControl.e_Rank.B, me.GetClearMapRank(101));
        Assert.Equal("71.2%", ui.GetUILabelText("txt_exp_num"));   // the bar ends at the player's 570 of 800

        Input.PressKey(KeyCode.Escape);
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.sceneMainMenu));
    }

    [Fact]
    public void PvPWinShowsThePointsRunsTheHonourBarAndStepsTheClass()
    {
        EnterLobby(1200);
        CUserInfo me = CClient.Instance.userData.userInfo;
        me.nClass = 1;
        me.AddClearMapInfo(new stClearMapInfo { n32MapIndex = 201, eClearRank = CUnitControl.e_Rank.C });   // chapter 2
        AccountManager.Instance.AuthAccount(account => { });   // signed in to the platform
        Social.reported.Clear();
        EndMatch(stMapInfo.e_Type.pvp, 901, CUnitControl.e_Rank.C, 0);
        CResultUI ui = Result();

        TestHost.RunUntil(() => ui.GetUILabelText("number_pvp_win") != "");
        // 20 + 70 for the win, a tenth as honour and one for the chapter past the first
        Assert.Equal(("20", "70", "10", "4"), (ui.GetUILabelText("number_pvp_base"), ui.GetUILabelText("number_pvp_victory"),
            ui.GetUILabelText("number_honor_point"), ui.GetUILabelText("number_pvp_win")));
        TestHost.RunUntil(() => me.nClass == 2);
        Assert.Equal("III", ui.GetUILabelText("txt_Lv_count"));
        Assert.True(Social.reported.ContainsKey("G:1300000001/leaderboard_score"));   // the win's score, kept for the user
    }

    [Fact]
    public void PvEClearMovesTheQuestsOnFromTheServersValuesClearsThemAndNoWaitingPopupComesBack()
    {
        EnterLobby(250);   // level 2
        host.server.m_State.quests[0].state = (int)CQuestControl.e_State.reward;   // the level 3 quest's reward taken
        host.server.m_State.quests[1].value = 6;   // the hunt: 6 of 10
        host.client.SendC_GS_QUEST_LIST();   // the lobby's list
        NetworkLibrary.Packet.PKS_PACKET list = null;
        TestHost.RunUntil(() => (list = list ?? host.client.GetPostProcessPacket()) != null);
        ((CQuestControl)CClient.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL)).SetQuestProcess((GameServer.CGamePacket.GS_C_QUEST_LIST)list);
        EndMatch(stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.C, 4);   // to 320: level 3
        CSingleton<CGlobalUI>.Instance.mQuestMonsterProgress[7] = 4;   // the game scene's hunt count
        CResultUI ui = Result();

        TestHost.RunUntil(() => host.server.m_State.quests.Count == 3 && ui.GetActiveUI("new_quest"));
        // the hunt 4 more to its goal and the clear of map 101, both clear on the server
        Assert.Equal(new[] { (1, 1, 2), (3, 10, 1), (2, 1, 1) }, host.server.m_State.quests.ConvertAll(q => (q.index, q.value, q.state)));
        Assert.Empty(CSingleton<CGlobalUI>.Instance.mQuestMonsterProgress);
        Assert.Contains(((CSystemMessageControl)CClient.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL)).m_lstMessage,
            message => message.m_strMessage == "Hunt 10 monsters on stage 1-1");   // the quest's name, not its key
        TestHost.RunUntil(() => host.client.ExistLastPacket());   // every reply in, their acknowledgements too
        for (int i = 0; i < 5; i++)
            FrameDriver.Step(0.05f);
        FrameDriver.Step(10.5f);   // the replies' wait is over
        FrameDriver.Step(0.05f);
        Assert.False(ui.IsExistPopUIName("popup_set_empty(Clone)"));
    }

    [Fact]
    public void PassingTheLastLevelEndsTheBarThereAndEscapeLeaves()
    {
        EnterLobby(23000);   // level 11, 100 short of the last
        EndMatch(stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.C, 50);   // +300: the experience stops at the last level
        CResultUI ui = Result();

        TestHost.RunUntil(() => ui.GetActiveUI("txt_help"));
        Assert.Equal(("Lv. 12", 23100), (ui.GetUILabelText("txt_Lv"), CClient.Instance.userData.userInfo.nExp));
        Input.PressKey(KeyCode.Escape);
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.sceneMainMenu));
    }

    [Fact]
    public void ReachingLevelFiveEndsTheBarAndOpensTheLevelUpSharePopup()
    {
        EnterLobby(1400);   // level 4
        EndMatch(stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.C, 50);   // +300: level 5, a share level
        CResultUI ui = Result();

        TestHost.RunUntil(() => ui.GetActiveUI("popup_Btt_continue_levelup"));
        Assert.Equal((6, "x5"), (ui.GetUIData("Btt_facebook_connect_levelup"), ui.GetUILabelText("txt_facebook_request_levelup")));
    }

    [Fact]
    public void ClearAtBLeavesTheMapTwoDrawsAndTheRewardButtonOpensTheMissionBoard()
    {
        EnterLobby(1200);
        EndMatch(stMapInfo.e_Type.normal, 102, CUnitControl.e_Rank.B, 4);
        CResultUI ui = Result();

        TestHost.RunUntil(() => CClient.Instance.userData.userInfo.GetClearMapReward(102) == 2);
        Assert.Equal((2, (int)CUnitControl.e_Rank.B), (host.server.m_State.clearMaps.Find(c => c.map == 102).reward, host.server.m_State.clearMaps.Find(c => c.map == 102).rank));
        ui.gameObject.SendMessage("EH_btn_GoReward");   // the lobby's reward button, for the map played
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.ksRewardFileName));
        Assert.Equal(CGlobalUI.E_REWARD_TYPE.REWARD_MISSION, CSingleton<CGlobalUI>.Instance.m_RewardType);
    }

    [Fact]
    public void ChapterClearOpensTheSharePopupWhoseContinueGoesToTheLobby()
    {
        EnterLobby(1200);
        EndMatch(stMapInfo.e_Type.normal, 103, CUnitControl.e_Rank.B, 4);   // the chapter's last stage
        CResultUI ui = Result();

        TestHost.RunUntil(() => ui.GetActiveUI("popup_Btt_continue_chapter"));
        Assert.Equal(2, ui.GetUIData("Btt_facebook_connect_chapter"));   // the chapter clear's share reward
        Assert.Equal("x5", ui.GetUILabelText("txt_facebook_request_chapter"));
        Input.PressKey(KeyCode.Escape);   // the popup holds the screen
        FrameDriver.Step(0.05f);
        Assert.DoesNotContain(CDefine.sceneMainMenu, host.loaded);

        TestHost.Click(ui, "popup_Btt_continue_chapter");
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.sceneMainMenu));
    }

    [Fact]
    public void ExpBarCrossesTwoLevelsRaisingTheLevelLabelAtEach()
    {
        EnterLobby(50);   // level 1
        EndMatch(stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.C, 50);   // +300: level 3
        CResultUI ui = Result();

        var shown = new List<string>();
        TestHost.RunUntil(() =>
        {
            if (!shown.Contains(ui.GetUILabelText("txt_Lv"))) shown.Add(ui.GetUILabelText("txt_Lv"));
            return ui.GetActiveUI("txt_help");
        });
        Assert.Equal(new[] { "", "Lv. 1", "Lv. 2", "Lv. 3" }, shown);
    }

    /// <summary>The reward scene: the reels' panels and grids, the board's arrows and booms, the pick and reset
    /// buttons.</summary>
    CRewardUI Reward(CGlobalUI.E_REWARD_TYPE type)
    {
        CSingleton<CGlobalUI>.Instance.m_RewardType = type;
        return Scene<CRewardUI>(CDefine.ksRewardFileName, scene =>
        {
            for (int i = 1; i <= 3; i++)
                Widget<UIGrid>(Widget<UIPanel>(scene, "itempack0" + i).gameObject, "itempack" + i + "_grid").cellHeight = 235;
            foreach (string name in CRewardUI.cfObjBoardInfos)
                TestHost.Child(scene, name);
            foreach (string name in CRewardUI.cfObjBoomInfos)
                TestHost.Child(scene, name);
            Widget<BoxCollider>(scene, "Btt_reset_now_00");
            Widget<UIButtonMessage>(scene, "Btt_reset_now_00").functionName = "EH_btn_Reset_RewardCard";
            Widget<UIButtonMessage>(scene, "Btt_pick");
            foreach (string name in new[] { "Label_pick_00", "pick_count_num_00", "price_pick_00", "price_reset_00", "Label_Boom_TL" })
                Widget<UILabel>(scene, name);
        });
    }

    /// <summary>The lobby's part for the gacha: the player's cash and when the next free shuffle is due.</summary>
    CRewardUI Gacha(int cash, DateTime freeShuffle)
    {
        EnterLobby(1200);
        host.server.m_State.cash = cash;
        CClient.Instance.userData.userInfo.cash = cash;
        host.server.m_State.lotteryFree = CClient.Instance.userData.userInfo.m_LotteryDate = freeShuffle;
        CRewardUI ui = Reward(CGlobalUI.E_REWARD_TYPE.REWARD_GACHA);
        TestHost.RunUntil(() => ui.GetUILabelText("price_reset_00") != "");
        FrameDriver.Step(0.05f);   // the board comes up a frame after it arrives
        return ui;
    }

    [Fact]
    public void GachaBoardShowsItsPricesAndADrawRunsTheRouletteToTheWonCard()
    {
        CRewardUI ui = Gacha(50, DateTime.Now.AddHours(1));
        Assert.Equal(("1", "5"), (ui.GetUILabelText("price_pick_00"), ui.GetUILabelText("price_reset_00")));
        Assert.Equal("icon_bow_02", ui.GetUISpriteName("image_item401"));   // the third reel's card

        TestHost.Click(ui, "Btt_pick");
        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_lotto_result(Clone)Winning"));
        Assert.Equal("Win!!", ui.GetUILabelText("Label_Boom_TL"));
        int won = Array.IndexOf(host.server.m_State.picked, true);
        Assert.Equal(49 + host.server.m_State.lottery[won].cash, CClient.Instance.userData.userInfo.cash);   // the draw cost 1
    }

    [Fact]
    public void MissionBoardDrawsOnceMoreThenReturnsToTheInventory()
    {
        EnterLobby(1200);
        host.server.m_State.clearMaps.Add(new GameServer.CPlayerState.ClearMap { map = 101, reward = 2 });   // two draws left
        CClient.Instance.userData.userInfo.AddClearMapInfo(new stClearMapInfo { n32MapIndex = 101, eClearRank = CUnitControl.e_Rank.B, m_iRewardCount = 2 });
        CClient.Instance.gameInfo.m_gameStage = 101;
        CRewardUI ui = Reward(CGlobalUI.E_REWARD_TYPE.REWARD_MISSION);

        TestHost.RunUntil(() => ui.GetUILabelText("pick_count_num_00") == "1" && !ui.IsExistPopUIName("popup_set_empty(Clone)Reward"));   // the reels
        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_lotto_result(Clone)Winning"));   // the roulette
        CUserInfo me = CClient.Instance.userData.userInfo;
        Assert.Equal((host.server.m_State.cash, host.server.m_State.gold), (me.cash, me.gold));   // the won slot granted

        TestHost.Click(ui, "Btt_closeWinning");   // once more
        TestHost.RunUntil(() =>
        {
            bool shown = ui.IsExistPopUIName("popup_lotto_result(Clone)Winning");
            if (!shown) Input.PressKey(KeyCode.Escape);   // skips the shuffle, then the roulette
            return shown;
        });
        Assert.Equal((0, "Return to the inven"), (me.GetClearMapReward(101), ui.GetUILabelText("txt_Cancel_popup_xWinning")));
        TestHost.Click(ui, "Btt_closeWinning");
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.ksInvenFileName));
    }

    [Fact]
    public void GachaResetWithoutTheResetPriceAsksForCashAndWithItStartsTheBoardOver()
    {
        host.server.m_State.picked[1] = true;   // an earlier draw
        CRewardUI ui = Gacha(3, DateTime.Now.AddHours(1));   // the reset costs 5
        Assert.True(ui.GetActiveUI("Panel_disable301"));

        TestHost.Click(ui, "Btt_reset_now_00");
        Assert.True(ui.IsExistPopUIName("popup_set_ok_no(Clone)"));   // the need-cash popup, nothing sent
        TestHost.Click(ui, "Btt_popup_set_ok_no_no9999");
        host.server.m_State.cash = CClient.Instance.userData.userInfo.cash = 5;
        TestHost.Click(ui, "Btt_reset_now_00");
        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_empty(Clone)Reward"));   // the new board shuffles
        Assert.False(ui.GetActiveUI("Panel_disable301"));
        Assert.DoesNotContain(true, host.server.m_State.picked);
        Assert.Equal(0, CClient.Instance.userData.userInfo.cash);
    }

    [Fact]
    public void FreeShuffleComingDueOffersAResetThatNeedsNoCash()
    {
        host.server.m_State.picked[1] = true;
        CRewardUI ui = Gacha(0, DateTime.Now.AddHours(1));
        host.server.m_State.lotteryFree = CClient.Instance.userData.userInfo.m_LotteryDate = DateTime.Now.AddSeconds(-1);   // the hour has passed

        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok(Clone)"));
        TestHost.Click(ui, "Btt_popup_set_ok9999");
        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_empty(Clone)Reward"));
        Assert.DoesNotContain(true, host.server.m_State.picked);
    }

    [Fact]
    public void BuyingACardOutrightChargesItsPriceAndRefreshesTheBoard()
    {
        CRewardUI ui = Gacha(50, DateTime.Now.AddHours(1));
        TestHost.Click(ui, "Btt_inven201");   // the gold card: its type's rate, 10
        Assert.Equal("10", ui.GetUILabelText("popup_txt_cost_num_buypopup"));

        TestHost.Click(ui, "Btt_shop_buy_item_buypopup");
        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok(Clone)"));
        Assert.Equal("You bought Gold.", ui.GetUILabelText("txt_popup_set_ok_contents9999"));
        Assert.Equal((40, 3500), (CClient.Instance.userData.userInfo.cash, host.server.m_State.gold));
        TestHost.Click(ui, "Btt_popup_set_ok9999");
        TestHost.RunUntil(() => ui.GetActiveUI("Panel_disable201"));   // the refreshed board has it bought
    }

    [Fact]
    public void AGradeThreeCardHasItsPrice()
    {
        host.server.m_State.lottery[2].item = host.server.m_State.lottery[2].value = 1003;
        CRewardUI ui = Gacha(50, DateTime.Now.AddHours(1));
        TestHost.Click(ui, "Btt_inven401");
        Assert.Equal("30", ui.GetUILabelText("popup_txt_cost_num_buypopup"));
    }

    [Fact]
    public void DrawWithoutEnoughCashIsRefusedAndLeavesTheBoard()
    {
        CRewardUI ui = Gacha(0, DateTime.Now.AddHours(1));   // a draw costs 1
        TestHost.Click(ui, "Btt_pick");
        TestHost.RunUntil(() => !ui.IsExistPopUIName("popup_set_empty(Clone)"));   // answered
        Assert.Equal(0, CClient.Instance.userData.userInfo.cash);
        Assert.DoesNotContain(true, host.server.m_State.picked);
        Assert.False(ui.IsExistPopUIName("popup_lotto_result(Clone)"));
    }

    [Fact]
    public void MissionBoardWithNoDrawsLeftGetsAnErrorAndBuildsNoBoard()
    {
        EnterLobby(1200);
        CClient.Instance.gameInfo.m_gameStage = 102;   // no clear left draws there
        CRewardUI ui = Reward(CGlobalUI.E_REWARD_TYPE.REWARD_MISSION);

        lock (host.server)   // the reply held back, so it cannot close the popup within the frame that opens it
            TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_empty(Clone)"));
        TestHost.RunUntil(() => !ui.IsExistPopUIName("popup_set_empty(Clone)"));
        Assert.Null(ui.GetUI("inven_armor(Clone)201"));
        Assert.Equal(0, ui.PopupUICount());
    }

    [Fact]
    public void RareCardWinOffersItsShareRewardAndContinueShowsTheResult()
    {
        host.server.m_State.lottery[2].item = host.server.m_State.lottery[2].value = 1003;   // a bow whose option tops its range
        host.server.m_State.picked[0] = host.server.m_State.picked[1] = true;   // the draw can only take it
        CRewardUI ui = Gacha(50, DateTime.Now.AddHours(1));
        Assert.True(ui.GetActiveUI("item_rare401"));

        TestHost.Click(ui, "Btt_pick");
        TestHost.RunUntil(() => Equals(3, ui.GetUIData("Btt_popup_share_rewardWinning")));   // the lottery's share reward
        Assert.Equal("I got a special item!", CSoomlaManager.Instance.m_strMessage);
        TestHost.Click(ui, "Btt_popup_share_continueWinning");
        Assert.False(ui.GetActiveUI("Btt_popup_share_rewardWinning"));
    }
}
