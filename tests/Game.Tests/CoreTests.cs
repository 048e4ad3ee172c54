/*
 * End-to-end tests of the client's screens and networking against a TestHost, which supplies a
 * server, a client, and a record of the scenes that were loaded. Each test gets a fresh host and a
 * CTestScreen. The screen records every reply it is handed, so RunUntil can wait until a given
 * packet has reached the screens. Login connects and enters the main lobby, and most network tests
 * start with it. Dispose destroys the screen and then the host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonNet;
using GameServer;
using NetworkLibrary.Packet;
using UnityEngine;
using Xunit;
using SUB = GameServer.CGamePacket.SUB;
using static TestHost;

public class CoreTests : IDisposable
{
    // A bare screen over a layout with the anchor that popups hang on, pumping its frame as the screens
    // do and keeping the replies it is handed.
    public class CTestScreen : CUI
    {
        /// <summary>
        /// Every sub number handed to this screen, in order of arrival. Tests poll it with RunUntil
        /// to learn that a reply has gone through the global parser and reached the screens.
        /// </summary>
        public readonly List<SUB> m_lstParsed = new List<SUB>();

        void Awake()
        {
            // The UI root, the Anchor child that popups hang on, and the restart button with its
            // UIButtonMessage are all in place before InitUI runs.
            m_goUIRoot = gameObject;
            Child(gameObject, "Anchor");
            Child(gameObject, "Btt_restart").AddComponent<UIButtonMessage>();
            InitUI();
        }

        void Update() { UpdateUI(); }

        public override void NetworkMessageParser(SUB subNumber, PKS_PACKET packet) { m_lstParsed.Add(subNumber); }
    }

    readonly TestHost host = new TestHost();
    readonly CTestScreen ui;

    public CoreTests()
    {
        ui = new GameObject("screen").AddComponent<CTestScreen>();
    }

    public void Dispose()
    {
        UnityEngine.Object.DestroyImmediate(ui?.gameObject);
        host.Dispose();
    }

    /// <summary>
    /// Login connects to the game server, sends the main-enter request, and waits until its reply
    /// reaches the screen.
    /// </summary>
    void Login()
    {
        Assert.True(CSingleton<CNetClient>.Instance.ConnectGameServer());
        host.client.SendC_GS_MAIN_ENTER(false);
        RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_MAIN_ENTER));
    }

    [Fact]
    public void OkPopupIsRegisteredAndItsButtonReachesItsHandler()
    {
        string popup = CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("Saved.", 7, "EH_btn_popup_set_ok_OK", ui);

        // The popup and each of its children take the same suffix, which the tests below use to
        // find its label and button.
        Assert.Equal("popup_set_ok(Clone)9999", popup);
        Assert.Equal(popup, ui.GetLastPopupUIName());
        Assert.True(ui.GetActiveUI(popup));
        Assert.Equal("Saved.", ui.GetUILabelText("txt_popup_set_ok_contents9999"));
        Assert.Equal(7, ui.GetUIData("Btt_popup_set_ok9999"));
        // A second OK popup while one is open leaves the count at 1.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("Again.", null, "RemovePopupUI", ui);   // one at a time
        Assert.Equal(1, ui.PopupUICount());

        TestHost.Click(ui, "Btt_popup_set_ok9999");
        Assert.Equal(0, ui.PopupUICount());
        Assert.Null(ui.GetUI(popup));
    }

    [Fact]
    public void GameReplyGoesToTheGlobalParserThenTheScreens()
    {
        Login();
        host.client.SendC_GS_ADMIN_LIFE(7);
        RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_ADMIN_LIFE));
        // The screen sees the reply only after the global parser, so the player's life is already
        // 7 at this point.
        Assert.Equal(7, CSingleton<CClient>.Instance.user.player.life);
    }

    [Fact]
    public void ServerErrorOpensTheErrorPopupWhoseOkRestartsAtTheInitScene()
    {
        host.client.Connect();
        // Mail is requested before main enter, so the server answers with FAIL_NOT_LOGIN, and its
        // message fills the error popup.
        host.client.SendC_GS_MAIL_LIST();   // before entering the lobby
        RunUntil(() => ui.IsExistPopUIName("popup_set_ok(Clone)"));
        Assert.Equal(CNetError.GetErrorMessage(ErrorNum.FAIL_NOT_LOGIN), ui.GetUILabelText("txt_popup_set_ok_contents9999"));

        TestHost.Click(ui, "Btt_popup_set_ok9999");
        RunUntil(() => host.loaded.Contains(CDefine.INIT_SCENE_NAME));
    }

    [Fact]
    public void RestartWaitsInTheInitSceneUntilTheServerAnswersThenGoesOnToThePatchScene()
    {
        // The port is kept so the server can be started again on the same one later in the test.
        int port = host.server.GamePort;
        host.server.Stop();
        ui.ReStartGame(ui.GetUI("Btt_restart").gameObject);   // no data: the init scene
        RunUntil(() => host.loaded.Contains(CDefine.INIT_SCENE_NAME));
        CUI init = ((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL))._ui;
        // The init scene's popup comes from the UI held by the file control, not from the test
        // screen.
        RunUntil(() => init.GetUILabelText("txt_popup_set_ok_contents9999") == "Cannot connect to the server.");

        host.server.Start(port, 0);
        RunUntil(() => host.loaded.Contains(CDefine.PATCH_SCENE_NAME));
    }

    [Fact]
    public void MaintenanceNoticeOpensTheServerDownPopupAtItsTimeUntilItIsLifted()
    {
        Login();
        // The maintenance start is two seconds from now, in Unix seconds.
        int start = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 2;
        host.server.Push(new CGamePacket.GS_C_SERVER_CHECK_INFO { server_check_stime = new PKS_VALUE<int>(start), message = new PKS_STRING("Back at noon.") });
        RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_SERVER_CHECK_INFO));
        Assert.Equal("Back at noon.", CSingleton<CGlobalUI>.Instance.GetServerCheckNotice());
        CSingleton<CClient>.Instance.Update();   // the lobby pumps the client each frame
        FrameDriver.Step(0.05f);
        Assert.False(ui.IsExistPopUIName("popup_set_ok(Clone)"));   // not yet

        // The client is pumped on every poll, and the popup appears once the start time has
        // passed.
        RunUntil(() => { CSingleton<CClient>.Instance.Update(); return ui.IsExistPopUIName("popup_set_ok(Clone)"); });
        Assert.True(DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= start);
        Assert.Equal("The server is under maintenance. Please try again later.", ui.GetUILabelText("txt_popup_set_ok_contents9999"));
        // The check lifted: the server is up again, so no restart shows the popup.
        host.server.Push(new CGamePacket.GS_C_SERVER_CHECK_INFO { server_check_stime = new PKS_VALUE<int>(0), message = new PKS_STRING(string.Empty) });
        RunUntil(() => { CSingleton<CClient>.Instance.Update(); return CSingleton<CGlobalUI>.Instance.GetVersionAgreement() == CommonData.eCheckVersion.eAgreement; });
    }

    [Fact]
    public void RestartFromThePatchSceneButtonResetsThePatchState()
    {
        // These are set to the opposite of what a restart sets, so the assertions below show that
        // the restart changed them.
        CSingleton<CState>.Instance._nextState = CState.E_PATCH_STATE.patchingOver;
        CSingleton<CNetClient>.Instance.m_bReconnect = false;
        ui.SetUIData("Btt_restart", "patchScene");

        ui.ReStartGame(ui.GetUI("Btt_restart").gameObject);
        Assert.Equal(CState.E_PATCH_STATE.splashLogo, CSingleton<CState>.Instance._nextState);
        Assert.True(CSingleton<CNetClient>.Instance.m_bReconnect);
        RunUntil(() => host.loaded.Contains(CDefine.PATCH_SCENE_NAME));
        Assert.False(ui);   // the old scene's screen is gone
    }

    [Fact]
    public void LocalizationGetsKeysAndLoadRelocalizesLabels()
    {
        Assert.Equal("Options", CLocalization.Get("script_txt_option"));
        // A key that is not in the table gives null.
        Assert.Null(CLocalization.Get("script_no_such_key"));

        var root = new GameObject("root");
        root.AddComponent<UIRoot>();
        var label = Widget<UILabel>(root, "label");
        label.gameObject.AddComponent<CLocalizeComp>().m_strKey = "script_txt_option";
        CLocalization.Load("Klingon");   // no such table: English
        Assert.Equal("English", CLocalization.language);
        // Load updates the label that already has a CLocalizeComp key.
        Assert.Equal("Options", label.text);
        UnityEngine.Object.DestroyImmediate(root);
    }

    [Fact]
    public void DelayedMoveAndImpactShowTheirHiddenElementAtTheStartAndAFadeInPastItsEndKeepsItsColor()
    {
        UISprite moved = Child(ui.gameObject, "moved").AddComponent<UISprite>();
        UISprite impact = Child(ui.gameObject, "impact").AddComponent<UISprite>();
        UISprite faded = Child(ui.gameObject, "faded").AddComponent<UISprite>();
        Color red = new Color(1f, 0f, 0f, 1f);
        faded.color = red;
        foreach (UISprite sprite in new[] { moved, impact, faded })
            ui.AddDynamicUI(sprite.transform, "Anchor");

        ui.AddMovingUI("moved", 0.1f, 1f, CUI.E_MOVING_UI_POSITION.E_MID_LEFT, 10f, false, false, false, Vector3.zero);
        ui.AddImpactUI("impact", 0.1f, 1f, 0.5f, 1, false);
        ui.AddFadeUI("faded", 0.1f, 0f, true);
        // After 0.05 s the delayed elements have not started. After a further 0.1 s the total of
        // 0.15 s is past their 0.1 s start.
        FrameDriver.Step(0.05f);
        Assert.False(moved.gameObject.activeSelf || impact.gameObject.activeSelf);   // hidden until they start
        FrameDriver.Step(0.1f);
        Assert.True(moved.gameObject.activeSelf && impact.gameObject.activeSelf);
        Assert.Equal(red, faded.color);   // ended before it launched: its stored color, not transparent black
    }

    [Fact]
    public void ChatGoldCommandSendsItAndTheReplySetsTheGold()
    {
        Login();
        Click(ui, "Btt_chat");   // the chat input shows
        // Standard error is captured to show that the malformed command writes nothing there. It
        // is restored in the finally block before the assertion.
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            ui.EditUILabelText("ChatInputUILabel", "/gold lots");   // not a number: nothing is sent
            RunUntil(() => ui.GetUILabelText("ChatTextListUILabel").EndsWith("/gold lots"));
            FrameDriver.Step(0.05f);   // the screen reads the new line
        }
        finally { Console.SetError(console); }
        Assert.Equal("", errors.ToString());
        Assert.True(host.client.ExistLastPacket());
        ui.EditUILabelText("ChatInputUILabel", "/gold 100");   // typed and submitted
        RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_ADMIN_GOLD));
        // The server's state and the client's player both end at 100.
        Assert.Equal(100, host.server.m_State.gold);
        Assert.Equal(100, CSingleton<CClient>.Instance.user.player.gold);
    }
}
