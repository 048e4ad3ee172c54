/*
 * Checks the lobby's PvP and raid flows against a test host. The server pushes invite, user list
 * and room packets, the screen reacts, and the tests read the client's room info, user list and
 * player values. The constructor loads the tables, connects to the game server and waits for the
 * MAIN_ENTER reply, so every test starts in an entered lobby with the server's life on the player.
 * CPvpScreen is the core tests' bare screen with the grade call exposed. Dispose destroys the
 * screen, drops the PvP connection and stops the host.
 */
using System;
using System.Linq;
using GameServer;
using NetworkLibrary.Packet;
using UnityEngine;
using Xunit;
using static GameServer.CGamePacket;

public class PvpTests : IDisposable
{
    // The lobby's grade calls, on the bare screen of the core tests.
    class CPvpScreen : CoreTests.CTestScreen
    {
        /// <summary>
        /// Passes the three values straight to SetPvpGrade.
        /// </summary>
        public void Grade(int rankMark, int medal, int level) { SetPvpGrade(rankMark, medal, level); }
    }

    readonly TestHost host = new TestHost();
    readonly CPvpScreen ui;

    static CClient Client { get { return CSingleton<CClient>.Instance; } }

    public PvpTests()
    {
        Client.Init();   // the tables, as the lobby loads them
        ui = new GameObject("screen").AddComponent<CPvpScreen>();
        Assert.True(CSingleton<CNetClient>.Instance.ConnectGameServer());
        host.client.SendC_GS_MAIN_ENTER(false);
        // Waits until the screen has parsed the reply, so the player's data is in place before the
        // life is copied.
        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_MAIN_ENTER));
        Client.user.player.life = host.server.m_State.life;   // as the lobby's entry sets it
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(ui?.gameObject);
        CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP).Disconnect();
        host.Dispose();
    }

    void Invite(int mapIndex, long serial = 77)
    {
        // HonorIndex carries the raid map index, and the sender name is padded with spaces. The
        // popup label starts with the bare name, which shows that the name is trimmed.
        host.server.Push(new GS_C_PVP_REQ_INVITE_FRIEND
        {
            SerialNo = new PKS_VALUE<long>(serial), sKind = new PKS_VALUE<short>(1), RoomName = new PKS_STRING("raid"),
            UserName = new PKS_STRING(" Mira "), HonorIndex = new PKS_VALUE<int>(mapIndex),
        });
        // Returns once the invite popup exists.
        TestHost.RunUntil(() => ui.GetUI("popup_invite_call(Clone)"));
    }

    [Fact]
    public void FriendInviteAcceptedJoinsThePvPRoomTheServerOpens()
    {
        Invite(951);
        // The second invite has its own serial, and the open popup keeps showing the first sender.
        Invite(901, 78);   // a second invite, not shown while the first is open
        Assert.StartsWith("Mira", ui.GetUILabelText("txt_invite_call_name"));

        TestHost.Click(ui, "Btt_invite_call_ok");
        Assert.True(ui.IsExistPopUIName("popup_PvE_join"));
        Assert.StartsWith("Mira", ui.GetUILabelText("txt_PvE_join_name"));
        TestHost.RunUntil(() => ui.GetUILabelText("txt_PvE_join_timer") == "(30)");
        FrameDriver.Step(5.5f);
        Assert.Equal("(22)", ui.GetUILabelText("txt_PvE_join_timer"));   // counts down a step a second
        TestHost.RunUntil(() => ui.GetUI("consume_set_item_Checkbox_pvp6102"));   // a row a consumable
        TestHost.Click(ui, "consume_set_item_Checkbox_pvp6101");
        TestHost.Click(ui, "consume_set_item_Checkbox_pvp6102");

        // Accept opens the waiting popup. It stays until the server's room answer loads the game
        // scene, which closes it.
        TestHost.Click(ui, "Btt_PvE_join_accept");
        Assert.True(ui.IsExistPopUIName("popup_set_empty"));
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.sceneGame));
        Assert.False(ui.IsExistPopUIName("popup_set_empty"));
        Assert.Equal(951, Client.roomInfo.roomIndex);   // the accepted invite's raid map
        Assert.Equal((2700, 2700), (Client.user.player.gold, host.server.m_State.gold));   // the two consumables, 100 + 200 gold
        Assert.Equal((false, true, true, 1), (Client.roomInfo.GetBotGame(), Client.roomInfo.IsMultiRaidGame(), Client.roomInfo.NeedPVPNetWork(), CDefine.moneyKind));
    }

    [Fact]
    public void OpponentListAndBotRoomBuildTheMatchAndLoadTheGameOffline()
    {
        var users = (CUserControl)Client.Control(CControl.EControlID.CI_USER_CONTROL);
        // The list is emptied so that the pushed opponent is its only entry.
        users.m_lstUser.Clear();
        host.server.Push(new GS_C_PVP_USER_LIST
        {
            pvp_score = new PKS_VALUE<int>(30),
            user_list = new PKS_ARRAY<PackPVPUser>(new[] { new PackPVPUser
            {
                name = new PKS_STRING("Rook"), kind = new PKS_VALUE<int>(2), honor_index = new PKS_VALUE<int>(12),
                item_list = new PKS_ARRAY<PackItem>(new[] { new PackItem { m_nUniqueID = new PKS_VALUE<long>(9), m_nIndex = new PKS_VALUE<int>(1001) } }),
                equip_list = new PKS_ARRAY<PKS_VALUE<int>>(new[] { new PKS_VALUE<int>(9) }),
            } }),
        });
        TestHost.RunUntil(() => users.m_lstUser.Count == 1);
        Assert.Equal(30, Client.user.player.pvp_score);
        Assert.Equal(("Rook", 2, 12, 1), (users.m_lstUser[0].name, users.m_lstUser[0].userClass, users.m_lstUser[0].player.honor, users.m_lstUser[0].player.ItemListTemp.Count));
        Assert.Equal(new long[] { 9 }, users.m_lstUser[0].player.equipItemList);

        Client.roomInfo.roomIndex = 901;   // the map the missing matchmaking screen asked for
        Client.roomInfo.forceUserTurn = true;
        // A bot room: its life, gold and equipment go to the player, and the bot joins the user
        // list as the second entry.
        host.server.Push(new GS_C_PVP_CREATE_ROOM
        {
            bot_mode = new PKS_BOOL(true), botPlayerName = new PKS_STRING("Bot"), life = new PKS_VALUE<int>(4), gold = new PKS_VALUE<int>(70),
            equip_list = new PKS_ARRAY<PKS_VALUE<int>>(new[] { new PKS_VALUE<int>(2) }),
        });
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.sceneGame));
        // The room's life and gold replace the player's, and the PvP score of 30 is reset to 0.
        Assert.Equal((4, 70, 0), (Client.user.player.life, Client.user.player.gold, Client.user.player.pvp_score));
        Assert.Equal("Bot", users.m_lstUser[1].name);
        Assert.Equal(new long[] { 2 }, users.m_lstUser[1].player.equipItemList);   // the player's equipment, as the room set it
        Assert.Equal((stMapInfo.e_Type.pvp, true), (Client.roomInfo.GetMapType(), Client.roomInfo.GetBotGame()));
        Assert.Equal((CGameMode.e_TurnType.eUser, 0), (Client.roomInfo.turnType, Client.roomInfo.turnCount));
        // Nothing is left queued for post-processing on the PvP client.
        Assert.Null(CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP).GetPostProcessPacket());
    }

    [Fact]
    public void GradeAndRankPopupShowTheMarkMedalAndLevel()
    {
        // Builds the objects InitUI looks up, so the grade call below has marks and labels to set.
        foreach (string name in new[] { "PVP_RANK", "honnor_mark_1", "honnor_mark_2", "honnor_mark_3", "honnor_mark_BG_1", "honnor_mark_BG_2", "honnor_mark_BG_3" })
            TestHost.Child(ui.gameObject, name);
        TestHost.Widget<UILabel>(ui.gameObject, "txt_pvp_grade");
        TestHost.Widget<UILabel>(ui.gameObject, "txt_Lv_count");
        ui.gameObject.SendMessage("InitUI");
        // The arguments give the grade text and the level as a Roman numeral. Only the second mark
        // and its background are shown.
        ui.Grade(2, 2, 3);
        Assert.Equal(("Silver 3", "III"), (ui.GetUILabelText("txt_pvp_grade"), ui.GetUILabelText("txt_Lv_count")));
        Assert.Equal(new[] { false, true, false, false, true, false }, new[] { "honnor_mark_1", "honnor_mark_2", "honnor_mark_3",
            "honnor_mark_BG_1", "honnor_mark_BG_2", "honnor_mark_BG_3" }.Select(ui.GetActiveUI));

        GameObject popup = TestHost.Prefab("popup_PVP_Rank_Mark_info");
        // The player's marker takes rank 4's x and keeps its own y, so (40, 5) and (0, -20) give
        // (40, -20).
        TestHost.Child(popup, "PVP_RANK_4").transform.localPosition = new Vector3(40, 5, 0);
        TestHost.Child(popup, "PVP_my_position").transform.localPosition = new Vector3(0, -20, 0);
        Client.user.player.nClass = 2;   // honour 20: the third class, grade 211
        ui.gameObject.SendMessage("EH_btn_RankPopup");
        Assert.Equal(new Vector3(40, -20, 0), ui.GetUI("PVP_my_positionPVPInfo").transform.localPosition);
        Assert.Equal(("Current effect: Gold +300%", "I"), (ui.GetUILabelText("txt_helpPVPInfo"), ui.GetUILabelText("txt_Lv_count_currentPVPInfo")));
    }

    [Fact]
    public void ExpiredInviteIsNotShownOnTheNextScreen()
    {
        Invite(951);
        // The invite popup outlives the screen that showed it, and a new screen still finds it.
        UnityEngine.Object.DestroyImmediate(ui.gameObject);
        var next = new GameObject("next").AddComponent<CPvpScreen>();
        Assert.True(next.GetUI("popup_invite_call(Clone)"));   // still within its 13 s

        // After 13 s the invite has expired, and a further screen does not show it.
        FrameDriver.Step(13f);
        var later = new GameObject("later").AddComponent<CPvpScreen>();
        Assert.False(later.GetUI("popup_invite_call(Clone)"));
        UnityEngine.Object.DestroyImmediate(next.gameObject);
        UnityEngine.Object.DestroyImmediate(later.gameObject);
    }

    [Fact]
    public void AcceptWithTooLittleLifeOpensTheNeedLifePopupAndSendsNothing()
    {
        Invite(951);
        Client.user.player.life = 1;   // the raid costs 2
        TestHost.Click(ui, "Btt_invite_call_ok");
        // Accept checks the life first and opens the low-life popup instead of joining.
        TestHost.Click(ui, "Btt_PvE_join_accept");
        Assert.Equal("popup_set_ok_no(Clone)9999", ui.GetLastPopupUIName());
        Assert.Equal(CLocalization.Get("script_low_life"), ui.GetUILabelText("txt_popup_set_ok_no_contents9999"));
        Assert.True(host.client.ExistLastPacket());
    }
}
