/*
 * Opens the social screens as the lobby does and checks them against a test host and an HTTP
 * server for the image and upload hosts. It covers the Kakao friends popup with its gifts and
 * invites, and the options popup with its toggles, language, help, coupon and account buttons. It
 * also covers the Facebook login and the screenshot share for a reward. Login signs in to Kakao
 * and enters the lobby. The helpers below click buttons and read labels of cloned popups whose
 * widget names end in 9999. Singletons, options and the Facebook session outlive a test, so
 * Dispose destroys the kept managers and resets the options to a new player's.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NetworkLibrary.Packet;
using Facebook.Unity;
using GooglePlayGames;
using GameServer;
using UnityEngine;
using Xunit;
using SUB = GameServer.CGamePacket.SUB;

/// <summary>The Kakao friends popup, the options popup and the share for a reward, opened as the screens open them.</summary>
public class SocialTests : IDisposable
{
    readonly TestHost host = new TestHost();
    readonly CHttpServer http;
    readonly CoreTests.CTestScreen ui;

    // Reads where CFriendKakao keeps the downloaded pictures.
    class CCachePath : CFriendKakao { public static string Folder { get { return m_strKakaoPath; } } }

    public SocialTests()
    {
        http = TestHost.StartHttp(host.server, "images.example", "upload.example");
        ui = new GameObject("screen").AddComponent<CoreTests.CTestScreen>();
    }

    public void Dispose()
    {
        // These managers are kept across screens, so each test's instances are destroyed together
        // with the screen.
        foreach (MonoBehaviour kept in new MonoBehaviour[] { ui, CFriendKakao.Instance, OptionManager.Instance, CSoomlaManager.Instance })
            UnityEngine.Object.DestroyImmediate(kept.gameObject);
        // Clears the Kakao session so the next test starts signed out.
        KakaoNativeExtension.Instance.Logout(() => { }, null);
        Options.eSound = 0; Options.eFX = 0; Options.eVibrate = 0;   // the options as a new player has them
        Options.m_strLanguage = string.Empty;
        Options.bGoogleSignin = Options.bFacebookLogin = false;
        FB.LogOut();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        http.Stop();
        host.Dispose();
    }

    static COptionControl Options { get { return (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL); } }
    static int Cash { get { return CSingleton<CClient>.Instance.user.player.cash; } }
    /// <summary>
    /// The option file that the options popup saves into, read fresh on each use.
    /// </summary>
    string Saved { get { return File.ReadAllText(Path.Combine(Application.persistentDataPath, "option.sav")); } }

    // The patch scene signs in to Kakao and keeps the friends.
    static void KakaoLogin()
    {
        KakaoNativeExtension sdk = KakaoNativeExtension.Instance;
        sdk.Init(() => { }, () => { });
        // Each step runs in the previous step's success callback: the login, then the local user,
        // then the friends handed to CFriendKakao.
        sdk.Login(() => sdk.LocalUser(() => sdk.Friends(CFriendKakao.Instance.SetKakaoFriends, null), null), null);
    }

    // The lobby enters and asks for the friends' game data and the invited friends.
    void Login()
    {
        KakaoLogin();
        Assert.True(CSingleton<CNetClient>.Instance.ConnectGameServer());
        host.client.SendC_GS_MAIN_ENTER(false);
        host.client.SendC_GS_KAKAO_FRIEND_LIST(CFriendKakao.Kakao.m_lstKakaoFriend);
        host.client.SendC_GS_KAKAO_INVITE_LIST();
        // Waits for the reply to the invite list, the last request sent.
        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_KAKAO_INVITE_LIST));
    }

    void OpenFriends(bool inviteTab = false)
    {
        ui.gameObject.SendMessage("EH_btn_Kakao_Friend");
        if (inviteTab)
            Click("Btt_tab_1");
        // Waits for the first friend's name label on the chosen tab.
        TestHost.RunUntil(() => ui.GetUI("txt_friend_name" + (inviteTab ? "88100000004" : "88100000002")) != null);
    }

    UIPopupList Languages { get { return (UIPopupList)ui.GetUI("popup_option(Clone)").GetComponentInChildren(typeof(UIPopupList)); } }

    /// <summary>
    /// Gives the function name that the button's UIButtonMessage calls, which is empty once the
    /// button is unbound.
    /// </summary>
    string Handler(string button) { return ((UIButtonMessage)ui.GetUIButtonMessage(button)).functionName; }

    void Click(string button) { TestHost.Click(ui, button); }

    /// <summary>
    /// Reads the contents label of a popup clone whose widget names end in 9999. The single-button
    /// popup is the default.
    /// </summary>
    string PopupText(string popup = "popup_set_ok") { return ui.GetUILabelText("txt_" + popup + "_contents9999"); }

    [Fact]
    public void FriendsPopupShowsGameFriendsWithGiftsThenInvitableFriendsWithTheirPictures()
    {
        Login();
        OpenFriends();
        // The game tab counts only the two friends who play the game.
        Assert.Equal("Friends: 2", ui.GetUILabelText("popup_kakao_friend_count"));
        Assert.Equal("Dasom", ui.GetUILabelText("txt_friend_name88100000002"));
        Assert.StartsWith("Last login: ", ui.GetUILabelText("txt_friend_explain88100000002"));
        Assert.Equal("EH_btn_arrow_sendcheck", Handler("Btt_present88100000002"));
        Assert.False(ui.GetActiveUI("Btt_present88100000003"));   // a friend with no cash gets no gift
        TestHost.RunUntil(() => ((UITexture)ui.GetUI("image_friend_pic88100000002")).mainTexture != null);
        // The picture is cached as profile_ plus the friend ID, under the folder read through
        // CCachePath.
        Assert.True(File.Exists(CCachePath.Folder + "profile_88100000002.jpg"));

        Click("Btt_tab_1");
        TestHost.RunUntil(() => ui.GetUI("txt_friend_name88100000004") != null);
        // Switching tabs removes the game friends' rows before the invitable friends are listed.
        Assert.Null(ui.GetUI("txt_friend_name88100000002"));
        Assert.Equal("Friends: 3", ui.GetUILabelText("popup_kakao_friend_count"));
        Assert.True(ui.GetActiveUI("Btt_invite88100000004"));
        Assert.False(ui.GetActiveUI("Btt_invite88100000005"));   // no KakaoTalk
        Assert.False(ui.GetActiveUI("Btt_invite88100000006"));   // blocked

        Click("Btt_kakao_friend_close");
        Assert.Equal(0, ui.PopupUICount());

        // A friend list that comes with no entries is taken as nothing to update.
        ui.m_lstParsed.Clear();
        // An empty friend list is only parsed, and nothing else is checked for change.
        host.server.Push(new CGamePacket.GS_C_KAKAO_FRIEND_LIST { friendlist = new PKS_ARRAY<CGamePacket.PackFriend>() });
        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_KAKAO_FRIEND_LIST));
    }

    [Fact]
    public void GiftIsSentAfterTheKakaoMessageAndStartsTheCooldown()
    {
        Login();
        OpenFriends();
        Click("Btt_present88100000002");
        Assert.Equal("Send arrows to Dasom?", PopupText("popup_set_ok_no"));
        // OK sends the Kakao message first and the gift request after it.
        Click("Btt_popup_set_ok_no_ok9999");

        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_KAKAO_FRIEND_GIFT));
        // The cooldown label takes the place of the gift button, which is unbound.
        TestHost.RunUntil(() => ui.GetUILabelText("txt_present88100000002") == "23 hours");
        Assert.Equal("", Handler("Btt_present88100000002"));
        Assert.True(host.server.m_State.gifts.ContainsKey("88100000002"));
    }

    [Fact]
    public void InviteIsRecordedRewardedAndHidesTheInviteButton()
    {
        Login();
        OpenFriends(true);
        Click("Btt_invite88100000004");
        Assert.Equal("Invite Seoyeon?", PopupText("popup_set_ok_no"));
        Click("Btt_popup_set_ok_no_ok9999");

        // The invite list is requested again after the invite, so its second reply marks the end
        // of the flow.
        TestHost.RunUntil(() => ui.m_lstParsed.FindAll(s => s == SUB.GS_C_KAKAO_INVITE_LIST).Count == 2);
        Assert.Contains(SUB.GS_C_KAKAO_INVITE, ui.m_lstParsed);
        // The invite reward raises the cash to 55.
        Assert.Equal(55, Cash);
        Assert.Contains("KAKAO88100000004", host.server.m_State.invited);
        TestHost.RunUntil(() => !ui.GetActiveUI("Btt_invite88100000004"));
    }

    [Fact]
    public void ThirtyInvitesAreTheLimit()
    {
        // Thirty invites are already recorded on the server.
        for (int i = 0; i < 30; i++)
            host.server.m_State.invited.Add("KAKAO" + i);
        Login();
        OpenFriends(true);
        Click("Btt_invite88100000004");
        // At the limit only a plain notice opens, with no confirmation popup.
        Assert.Equal("You can invite up to 30 friends.", PopupText());
        Assert.Null(ui.GetUI("popup_set_ok_no(Clone)9999"));
    }

    [Fact]
    public void KakaoErrorAnswerToAGiftRebindsTheButtonAndAsksNothingOfTheServer()
    {
        Login();
        KakaoFriends.Instance.arrGameFriend[0].Blocked = true;   // Dasom takes no message from the game
        OpenFriends();
        Click("Btt_present88100000002");
        Click("Btt_popup_set_ok_no_ok9999");

        // The failed message ends the flow with a notice before any request reaches the server.
        Assert.Equal("The message could not be sent.", PopupText());
        Assert.Null(ui.GetUI("popup_set_ok_no(Clone)9999"));
        Assert.Equal("EH_btn_arrow_sendcheck", Handler("Btt_present88100000002"));
        Assert.Empty(host.server.m_State.gifts);
    }

    void OpenOptions()
    {
        ui.gameObject.SendMessage("EH_btn_GoOption");
        Assert.True(ui.IsExistPopUIName("popup_option(Clone)"));
    }

    [Fact]
    public void OptionsPopupShowsTheLanguagesTheAccountAndTheToggles()
    {
        KakaoLogin();
        Options.eSound = COptionControl.E_SOUND.SOUND_OFF;
        OpenOptions();
        Assert.Equal(new[] { "English", "Korean" }, Languages.items);
        Assert.Equal("English", Languages.value);
        // The account label shows the Kakao user ID.
        Assert.Equal("ID: 88100000001", ui.GetUILabelText("txt_kakao_accountid"));
        Assert.Equal("OFF", ui.GetUILabelText("txt_music"));
        Assert.Equal("EH_BTN_LANGUAGE", Handler("Btt_Language"));
    }

    [Fact]
    public void TogglesFlipTheOptionsAndEscapeClosesAndSavesThem()
    {
        Options.eSound = COptionControl.E_SOUND.SOUND_ON;
        Options.eFX = COptionControl.E_FX.FX_ON;
        Options.eVibrate = COptionControl.E_VIBRATE.VIBRATE_ON;
        OpenOptions();
        Click("Btt_music");
        Click("Btt_SFX");
        Click("Btt_vibration");
        Assert.Equal("OFF", ui.GetUILabelText("txt_music"));

        // Escape, followed by one 0.05 s frame, closes the popup and writes the file.
        Input.PressKey(KeyCode.Escape);
        FrameDriver.Step(0.05f);
        Assert.False(ui.IsExistPopUIName("popup_option(Clone)"));
        // The three options were flipped from on, and each is saved as 1.
        Assert.Contains("sound=1", Saved);
        Assert.Contains("fx=1", Saved);
        Assert.Contains("vibrate=1", Saved);
    }

    [Fact]
    public void LanguageButtonLoadsThePickedLanguageAndSavesIt()
    {
        Options.m_strLanguage = string.Empty;   // the system language
        ui.gameObject.AddComponent<UIRoot>();   // the scene's root: a language change re-labels it
        OpenOptions();
        // Picking Korean switches both the text and the font of the labels under the root.
        Languages.value = "Korean";
        Click("Btt_Language");
        Assert.Equal(("옵션", "NotoSans_Font"), (ui.GetUILabelText("txt_option"), ((UILabel)ui.GetUI("txt_option")).font.name));
        Assert.Contains("language=Korean", Saved);
        Languages.value = "English";
        Click("Btt_Language");
        Assert.Equal(("Options", "SAF_B"), (ui.GetUILabelText("txt_option"), ((UILabel)ui.GetUI("txt_option")).font.name));
        // Switching back to English sets the language option as well as the saved file.
        Assert.Equal("English", Options.m_strLanguage);
        Assert.Contains("language=English", Saved);
    }

    [Fact]
    public void HelpOpensTheSupportPageInThePlayersLanguage()
    {
        CSingleton<CNetClient>.Instance.UserID = "user-9";
        // The help URL carries the user ID and a three-letter language code.
        Options.strLanguage = "French";
        OpenOptions();
        Click("Btt_Help");
        Assert.Equal("http://support.example/help/?q=user-9&lng=fra", Application.openedURLs[Application.openedURLs.Count - 1]);
    }

    void EnterCoupon(string code)
    {
        OpenOptions();
        // Btt_facebook opens the coupon panel of the options popup.
        Click("Btt_facebook");
        Assert.True(ui.GetActiveUI("popup_option_panel_coupon"));
        ui.EditUILabelText("UILabel_Coupon", code);
        Click("Btt_coupon_ok");
    }

    [Fact]
    public void CouponIsRedeemedForItsCash()
    {
        Login();
        // The spaces around the code are trimmed, and the input is cleared once it is sent. The
        // reply adds the coupon's cash, which makes 150 here.
        EnterCoupon(" WELCOME100 ");
        Assert.Equal("", ui.GetUILabelText("UILabel_Coupon"));
        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_KAKAO_GIFT_COUPON));
        Assert.Equal(150, Cash);
    }

    [Fact]
    public void EmptyCouponIsRefusedWithoutAsking()
    {
        // This input is refused as empty before any request is sent.
        EnterCoupon(" | ");
        Assert.Equal("Please enter a coupon code.", PopupText());
        Assert.Null(ui.GetUI("popup_set_empty(Clone)9999"));   // no reply awaited
    }

    [Fact]
    public void CouponAlreadyUsedIsRefused()
    {
        // Marks the coupon as used on the server before the lobby is entered.
        host.server.m_State.usedCoupons.Add("WELCOME100");
        Login();
        int cash = Cash;
        EnterCoupon("WELCOME100");
        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_KAKAO_GIFT_COUPON));
        Assert.Equal("This coupon was already used.", PopupText());
        Assert.Equal(cash, Cash);
    }

    [Fact]
    public void KakaoLogoutRestartsAtThePatchScene()
    {
        KakaoLogin();
        AccountManager.Instance.GPGSSignin();   // as the start signs in to Play Games
        OpenOptions();
        // Btt_google_signin opens the Kakao account panel of the options popup.
        Click("Btt_google_signin");
        Assert.True(ui.GetActiveUI("popup_option_panel_kakao"));
        Click("Btt_kakao_logout");

        // Logout clears the Kakao token cache, and the game then loads the patch scene.
        Assert.False(KakaoNativeExtension.hasValidTokenCache());
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.PATCH_SCENE_NAME));
    }

    [Fact]
    public void AccountDeletionAfterTwoConfirmationsTellsTheServerAndRestartsAtThePatchScene()
    {
        Login();
        // Kept so the test can see the server replace its player state once the account is
        // dropped.
        CPlayerState played = host.server.m_State;
        AccountManager.Instance.GPGSSignin();
        OpenOptions();
        Click("Btt_google_signin");
        // Deletion asks twice before the request is sent.
        Click("Btt_kakao_secession");
        Assert.Equal("Do you want to delete your account?", PopupText("popup_set_ok_no"));
        Click("Btt_popup_set_ok_no_ok9999");
        Assert.Equal("All game data will be lost. Delete the account?", PopupText("popup_set_ok_no"));
        Click("Btt_popup_set_ok_no_ok9999");

        Assert.Equal("The account was deleted.", PopupText());
        TestHost.RunUntil(() => host.server.m_State != played);   // the server dropped the account
        Click("Btt_popup_set_ok9999");
        TestHost.RunUntil(() => host.loaded.Contains(CDefine.PATCH_SCENE_NAME));
    }

    [Fact]
    public void FailedPlayGamesSignInMakesAGuestAndAnIdAnsweredWithoutItGoesToTheServer()
    {
        Login();
        // The failure is switched on only for this one sign-in call.
        PlayGamesLocalUser.loginFails = true;
        AccountManager.Instance.GPGSSignin();
        PlayGamesLocalUser.loginFails = false;
        Assert.Equal("Guest", CSingleton<CNetClient>.Instance.Nickname);
        Assert.False(Options.bGoogleSignin);

        // The answer carries the ID and the name joined by __RESULT_SEP__. Both reach the server,
        // and the sign-in flag is set.
        OptionManager.Instance.AuthAccountCallback("g-77__RESULT_SEP__Sky");
        TestHost.RunUntil(() => host.server.m_State.googleID == "g-77");
        Assert.Equal("Sky", host.server.m_State.googleName);
        Assert.True(Options.bGoogleSignin);
    }

    [Fact]
    public void FacebookInitLoginAndLogoutKeepTheOptionFlag()
    {
        // Initializes the Facebook SDK, logs in, and saves the login flag to the option file.
        CSoomlaManager.Instance.FacebookInit();
        Assert.True(FB.IsInitialized);
        CSoomlaManager.Instance.SoomlaLoginFacebook();
        Assert.True(Options.bFacebookLogin);
        Assert.Contains("facebookLogin=True", Saved);

        // Logout clears the SDK session, saves the flag and shows the notice.
        CSoomlaManager.Instance.SoomlaLogoutFacebook();
        Assert.False(FB.IsLoggedIn);
        Assert.Contains("facebookLogin=False", Saved);
        Assert.Equal("Facebook is disconnected.", PopupText());
    }

    // A share button on the screen, its share type as its data.
    GameObject ShareButton(int type)
    {
        // The button is made once under the Anchor dynamic UI, and later calls only change its
        // data.
        if (ui.GetUI("Btt_facebook_connect") == null)
            ui.AddDynamicUI(TestHost.Child(ui.gameObject, "Btt_facebook_connect").AddComponent<UIButtonMessage>().transform, "Anchor");
        ui.SetUIData("Btt_facebook_connect", type);
        return ui.GetUI("Btt_facebook_connect").gameObject;
    }

    void LoginWithFacebook()
    {
        Login();
        CSoomlaManager.Instance.SoomlaLoginFacebook();
    }

    // The share popups take the screenshot, then their share button hides the share buttons and shares it.
    void ShareFromPopup()
    {
        // Clears the parsed list so that a reply from an earlier share is not counted.
        ui.m_lstParsed.Clear();
        // The screenshot is taken in a coroutine on the screen, and one 0.05 s frame passes before
        // sharing.
        ui.StartCoroutine(CSoomlaManager.sInstance.SoomlaTakeScreenshot());
        FrameDriver.Step(0.05f);
        // Share type 1 is used for the popup's share button, and the share buttons are hidden
        // while the share runs.
        ui.gameObject.SendMessage("EH_btn_ShareImage_Facebook", ShareButton(1));
        Assert.False(ui.GetActiveUI("Btt_facebook_connect"));
    }

    // Offline once the image is up, the dialog does not open, so it never sends the game to the background and the manager asks whether to retry.
    void ShareWithoutReturn()
    {
        ShareFromPopup();
        Application.internetReachability = NetworkReachability.NotReachable;
        TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok_no(Clone)"));
        Assert.Equal("Please check your internet connection.", PopupText("popup_set_ok_no"));
        // The network is restored so that later steps can reach the hosts.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    [Fact]
    public void ScreenshotIsUploadedSharedAndRewarded()
    {
        LoginWithFacebook();
        // Shares straight from the screen with share type 2.
        ui.gameObject.SendMessage("EH_btn_ShareImage", ShareButton(2));

        TestHost.RunUntil(() => ui.m_lstParsed.Contains(SUB.GS_C_SHARE_REWARD));
        // The saved screenshot is 1200 pixels wide.
        byte[] shot = File.ReadAllBytes(CSoomlaManager.mPathScreenShot);
        Texture2D image = new Texture2D(2, 2);
        image.LoadImage(shot);
        Assert.Equal(1200, image.width);
        Assert.Equal(shot, new WWW(CSoomlaManager.Instance.m_strImageURL).bytes);   // kept by the upload host
        Assert.Equal(55, Cash);   // the chapter clear's x5
        for (int i = 0; i < 220; i++)   // past the 10 s the manager waits for the dialog to send the game to the background
            FrameDriver.Step(0.05f);
        // 220 steps of 0.05 s make 11 s, and with the share done no retry popup appears after the
        // wait.
        Assert.False(ui.IsExistPopUIName("popup_set_ok_no(Clone)"));
    }

    [Fact]
    public void ShareWithNoReturnFromTheDialogOffersRetryAndCancel()
    {
        LoginWithFacebook();
        ShareWithoutReturn();
        Click("Btt_popup_set_ok_no_no9999");   // retry: the share buttons come back
        Assert.True(ui.GetActiveUI("Btt_facebook_connect"));
        Assert.False(ui.IsExistPopUIName("popup_set_ok_no(Clone)"));

        ShareWithoutReturn();
        Click("Btt_popup_set_ok_no_ok9999");   // cancel: every popup closes
        Assert.Equal(0, ui.PopupUICount());
    }

    [Fact]
    public void UploadFailureOffersTheShareAgainWithoutAReward()
    {
        LoginWithFacebook();
        Application.internetReachability = NetworkReachability.NotReachable;   // the upload host is not reached
        ShareFromPopup();
        TestHost.RunUntil(() => PopupText() == "The image could not be uploaded. Please check your network.");
        Click("Btt_popup_set_ok9999");
        Assert.True(ui.GetActiveUI("Btt_facebook_connect"));
        Assert.Equal(0, ui.PopupUICount());
        // The server's cash stays at 50, since there is no reward without an upload.
        Assert.Equal(50, host.server.m_State.cash);

        // An upload host whose reply has the image's address but no links: the same failure.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Binding port 0 lets the system pick a free port, which is released again for the
        // HttpListener.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        HttpListener upload = new HttpListener();
        upload.Prefixes.Add("http://127.0.0.1:" + port + "/");
        upload.Start();
        // Answers a single request. It drains the upload body and replies with a bare image
        // address and no links.
        upload.BeginGetContext(r =>
        {
            HttpListenerContext context = upload.EndGetContext(r);
            context.Request.InputStream.CopyTo(Stream.Null);
            byte[] body = Encoding.UTF8.GetBytes("http://127.0.0.1/files/shot.png");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }, null);
        // Routes requests for upload.example to the local listener.
        WWW.hostMap["upload.example"] = "127.0.0.1:" + port;
        ShareFromPopup();
        TestHost.RunUntil(() => PopupText() == "The image could not be uploaded. Please check your network.");
        // The listener is closed once the failure popup is up.
        upload.Close();
        Click("Btt_popup_set_ok9999");
        Assert.True(ui.GetActiveUI("Btt_facebook_connect"));
    }
}
