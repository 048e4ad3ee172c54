using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The result and reward screens. The game scene and the lobby are not in this part: a test sets what they leave
/// (the match's outcome on CClient, the player's figures, the map the server knows is played) as they would.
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

    static T Widget<T>(GameObject parent, string name) where T : Component
    {
        T widget = TestHost.Child(parent, name).AddComponent<T>();
        if (widget is UILabel label) label.font = TestHost.Font;
        return widget;
    }

    static void Tween(GameObject parent, string name, string callWhenFinished, bool active)
    {
        Widget<TweenScale>(parent, name).callWhenFinished = callWhenFinished;
        TestHost.Child(parent, name).SetActive(active);
    }

    /// <summary>The session the lobby entered, and the player's experience as the lobby left it.</summary>
    void EnterLobby(int exp)
    {
        host.client.Connect();
        host.client.SendC_GS_MAIN_ENTER(false);
        NetworkLibrary.Packet.PKS_PACKET entered = null;
        TestHost.RunUntil(() => (entered = entered ?? host.client.GetPostProcessPacket()) != null);
        host.server.m_State.exp = exp;
        CClient.Instance.userData.userInfo.nExp = exp;
        CClient.Instance.userData.userInfo.ResetClearMapInfo();
    }

    /// <summary>The game scene's end: the map the server knows is played, the outcome and the kills.</summary>
    static void EndMatch(GameServer.CGameServer server, stMapInfo.e_Type type, int map, CUnitControl.e_Rank rank, int kills)
    {
        server.m_State.maxStage = map;
        CClient.Instance.mCurrentZone.SetMapType(type, 0, false);
        CClient.Instance.mCurrentZone.mWin = true;
        CClient.Instance.mCurrentZone.mRating = (int)rank;
        CClient.Instance.userData.userInfo.GetMainPlayer().nKill = kills;
    }

    /// <summary>The screen on a scene with what its jobs look up; the tweens of what a reply shows end in the
    /// screen's callbacks, as the prefab links them.</summary>
    T Scene<T>(Action<GameObject> fill) where T : CUI
    {
        root = new GameObject("scene");
        root.SetActive(false);
        TestHost.Child(root, "Anchor");
        fill(root);
        T ui = root.AddComponent<T>();
        ui.m_goUIRoot = root;
        root.SetActive(true);
        return ui;
    }

    CResultUI Result()
    {
        return Scene<CResultUI>(scene =>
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
        });
    }

    [Fact]
    public void PvEResultShowsTheRewardsRunsTheExpBarAndEscapeGoesToTheLobby()
    {
        EnterLobby(1200);   // level 4, 500 of 800
        EndMatch(host.server, stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.B, 4);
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
        EndMatch(host.server, stMapInfo.e_Type.pvp, 901, CUnitControl.e_Rank.C, 0);
        CResultUI ui = Result();

        TestHost.RunUntil(() => ui.GetUILabelText("number_pvp_win") != "");
        // 20 + 70 for the win, a tenth as honour and one for the chapter past the first
        Assert.Equal(("20", "70", "10", "4"), (ui.GetUILabelText("number_pvp_base"), ui.GetUILabelText("number_pvp_victory"),
            ui.GetUILabelText("number_honor_point"), ui.GetUILabelText("number_pvp_win")));
        TestHost.RunUntil(() => me.nClass == 2);
        Assert.Equal("III", ui.GetUILabelText("txt_Lv_count"));
    }

    [Fact]
    public void PvEClearSendsTheQuestProgress()
    {
        EnterLobby(250);   // level 2
        EndMatch(host.server, stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.C, 4);   // to 320: level 3
        CSingleton<CGlobalUI>.Instance.mQuestMonsterProgress[7] = 4;   // the game scene's hunt count
        CResultUI ui = Result();

        TestHost.RunUntil(() => host.server.m_State.quests.Count == 3);
        // the level 3 quest, the hunt (4 more) and the clear of map 101
        Assert.Equal(new[] { (1, 2), (3, 8), (2, 1) }, host.server.m_State.quests.ConvertAll(q => (q.index, q.value)));
        Assert.Empty(CSingleton<CGlobalUI>.Instance.mQuestMonsterProgress);
    }

    [Fact]
    public void ChapterClearOpensTheSharePopupWhoseContinueGoesToTheLobby()
    {
        TestHost.Prefab("popup_share_result", "txt_facebook_request", "Btt_touch", "Btt_facebook_connect", "popup_Btt_continue");
        EnterLobby(1200);
        EndMatch(host.server, stMapInfo.e_Type.normal, 103, CUnitControl.e_Rank.B, 4);   // the chapter's last stage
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
        EndMatch(host.server, stMapInfo.e_Type.normal, 101, CUnitControl.e_Rank.C, 50);   // +300: level 3
        CResultUI ui = Result();

        var shown = new List<string>();
        TestHost.RunUntil(() =>
        {
            if (!shown.Contains(ui.GetUILabelText("txt_Lv"))) shown.Add(ui.GetUILabelText("txt_Lv"));
            return ui.GetActiveUI("txt_help");
        });
        Assert.Equal(new[] { "", "Lv. 1", "Lv. 2", "Lv. 3" }, shown);
    }
}
