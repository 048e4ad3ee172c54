/*
 * Runs the patch scene's states against a test host. Each test builds CPatchUI at a chosen state
 * through Start, lets frames run with TestHost.RunUntil, and reads the outcome from the CState
 * singleton, the network client, the option control and the popups. The constructor's scene loader
 * hook records every loaded scene in host.loaded and fills those listed in screens, so scene
 * changes made by the patch code can be checked by name. The HTTP server answers for the patch and
 * image hosts. Dispose stops it and restores the network reachability that some tests turn off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

public class PatchTests : IDisposable
{
	readonly TestHost host = new TestHost();
	readonly CHttpServer http;
	// The scenes this test fills with their screens as the example does; others load empty.
	readonly Dictionary<string, Type> screens = new Dictionary<string, Type>();
	CUI ui;

	static CState State { get { return CSingleton<CState>.Instance; } }
	static CNetClient Net { get { return CSingleton<CNetClient>.Instance; } }
	static COptionControl Option { get { return (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL); } }

	public PatchTests()
	{
		http = TestHost.StartHttp(host.server, "patch.local", "images.example");
		// Runs on every scene load. Scenes with no entry in screens are only recorded.
		Application.sceneLoader = scene =>
		{
			host.loaded.Add(scene);
			if (screens.ContainsKey(scene))
				Fill(screens[scene], scene);
		};
		// A first start of the app: no Kakao session.
		CDefine.is_KakaoInit = false;
		KakaoNativeExtension.updateTokenCache(null, null);
	}

	public void Dispose()
	{
		// ui is null when a test never built a screen, and the null-conditional then passes null.
		UnityEngine.Object.DestroyImmediate(ui?.gameObject);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		http.Stop();
		host.Dispose();
	}

	// A scene as the example fills it, with the logo the patch scene fades (here also the terms checkboxes).
	void Fill(Type screen, string scene)
	{
		ui = TestHost.Scene(screen, scene, root =>
		{
			TestHost.Widget<UISprite>(root, "company_logo");
			TestHost.Widget<UICheckbox>(root, "terms_Checkbox");
			TestHost.Widget<UICheckbox>(root, "users_Checkbox");
			// The terms popup starts hidden so the tests can see the terms button open it.
			TestHost.Child(root, "popup_term_Panel").SetActive(false);
		});
	}

	// The patch scene, started at the given state.
	void Start(CState.E_PATCH_STATE state)
	{
		State.PatchState = State.PatchState_Next = state;
		Fill(typeof(CPatchUI), CDefine.PATCH_SCENE_NAME);
	}

	// A handler the scene's buttons link (they are not here).
	void Send(string handler)
	{
		// SendMessage runs the handler synchronously on the screen's object, so its effects can be
		// asserted on the next line.
		ui.gameObject.SendMessage(handler);
	}

	[Fact]
	public void PermissionCallbackLoadsTheSaveTheReceiptsAndTheLocalization()
	{
		// Saves sound off and English to the option file and one receipt to the persistent folder.
		// The in-memory state is then changed, so the later asserts pass only if starting the
		// scene reloads both.
		Option.eSound = COptionControl.E_SOUND.SOUND_OFF;
		Option.m_strLanguage = "English";
		((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).SaveFile();
		ReceiptFile.InitFilePath(Application.persistentDataPath);
		ReceiptFile.Add("guid-1", "receipt");
		Option.eSound = COptionControl.E_SOUND.SOUND_ON;
		// Pointing the receipts at an empty folder and loading empties the in-memory list, so the
		// count is 0 before the scene starts.
		ReceiptFile.InitFilePath(Path.Combine(Application.persistentDataPath, "none"));
		ReceiptFile.Load();
		Assert.Equal(0, ReceiptFile.count);

		// Starting at the splash logo reloads the save, the receipts from the persistent folder
		// and the chosen language. Sound is off again, there is one receipt, and the English
		// strings are in use.
		Start(CState.E_PATCH_STATE.splashLogo);
		Assert.Equal(COptionControl.E_SOUND.SOUND_OFF, Option.eSound);
		Assert.Equal(1, ReceiptFile.count);
		Assert.Equal("English", CLocalization.language);
		Assert.Equal("Please check your internet connection.", CLocalization.Get("script_check_internet"));
		// The receipt and the sound setting are shared between tests, so both are put back.
		ReceiptFile.Delete("guid-1");
		Option.eSound = COptionControl.E_SOUND.SOUND_ON;
	}

	[Fact]
	public void LogosRunThenTheKakaoLoginSetsTheSessionAndTheAccount()
	{
		// Both flags are cleared so the asserts below show that the logo steps downloaded the
		// package images.
		AccountManager.Instance.RookiePackageImgDownloaded = AccountManager.Instance.MonthlyPackageImgDownloaded = false;
		Start(CState.E_PATCH_STATE.splashLogo);
		TestHost.RunUntil(() => State.PatchState == CState.E_PATCH_STATE.termsCheck);
		Assert.True(AccountManager.Instance.RookiePackageImgDownloaded && AccountManager.Instance.MonthlyPackageImgDownloaded);
		Assert.Equal(1, AccountManager.Instance.RookiePackageImg.width);   // the host's picture, not the 2x2 placeholder
		Assert.Equal(CState.E_PATCH_STATE.max, State.PatchState_Next);   // waits for a login: no token yet

		// The Kakao login sets the session ID, the account name, the logged-in flag and the friend
		// list. The session ID is KAKAO followed by the user ID. The screen then moves on to the
		// version check.
		Send("EH_btn_LoginKakao");
		Assert.Equal("KAKAO88100000001", Net.strSessionID);
		Assert.Equal("Haneul", Net.strAccountID);
		Assert.True(Option.bLogin);
		Assert.Contains("88100000002", CFriendKakao.Instance.m_lstKakaoFriend);
		Assert.Equal(CState.E_PATCH_STATE.versionCheck, State.PatchState_Next);
	}

	[Fact]
	public void OfflineOpensTheRetryPopupAndNetworkCheckRetries()
	{
		// With no network, the logo step opens the retry popup instead of going on.
		Application.internetReachability = NetworkReachability.NotReachable;
		Start(CState.E_PATCH_STATE.splashLogo);
		TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok_no(Clone)"));

		// OK retries: a waiting popup replaces the retry popup, and while the network is still off
		// the retry popup comes back.
		TestHost.Click(ui, "Btt_popup_set_ok_no_ok9999");
		Assert.Equal("popup_set_empty(Clone)9999", ui.GetLastPopupUIName());
		TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok_no(Clone)"));   // still offline after the wait

		TestHost.Click(ui, "Btt_popup_set_ok_no_ok9999");
		// The network returns before the next retry, so the scene reaches the Kakao logo with
		// every popup closed.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		TestHost.RunUntil(() => State.PatchState == CState.E_PATCH_STATE.kakaoLogo);
		Assert.Equal(0, ui.PopupUICount());
	}

	[Fact]
	public void TermsGoOnToTheVersionCheckOnlyWithBothBoxesTicked()
	{
		Start(CState.E_PATCH_STATE.termsCheck);
		// The next state becomes max once the terms step waits for input.
		TestHost.RunUntil(() => State.PatchState_Next == CState.E_PATCH_STATE.max);
		ui.GetUI("users_Checkbox").GetComponent<UICheckbox>().isChecked = false;

		// With one box unticked, the OK button opens the terms popup and the state does not move.
		Send("EH_btn_AccountOK");
		Assert.True(ui.GetUI("popup_term_Panel").gameObject.activeSelf);
		Assert.Equal(CState.E_PATCH_STATE.max, State.PatchState_Next);

		Send("CloseTermPopup");
		ui.GetUI("users_Checkbox").GetComponent<UICheckbox>().isChecked = true;
		// With both boxes ticked, OK hides the popup and moves on to the version check.
		Send("EH_btn_AccountOK");
		Assert.False(ui.GetUI("popup_term_Panel").gameObject.activeSelf);
		Assert.Equal(CState.E_PATCH_STATE.versionCheck, State.PatchState_Next);
	}

	// A new start of the app, on the device whose save folder is given, up to the Kakao login.
	void Restart(string folder)
	{
		// Each restart drops the previous screen and clears the Kakao init flag, as they are at a
		// fresh launch.
		UnityEngine.Object.DestroyImmediate(ui?.gameObject);
		CDefine.is_KakaoInit = false;
		// Directory.CreateDirectory also returns a folder that already exists, so restarting on
		// the same folder keeps its save.
		Application.persistentDataPath = Directory.CreateDirectory(folder).FullName;
		Start(CState.E_PATCH_STATE.termsCheck);
		// Waits until the terms step decides. The next state becomes max when it waits for the
		// login button and versionCheck when it logs in by itself.
		TestHost.RunUntil(() => State.PatchState_Next != CState.E_PATCH_STATE.termsCheck);
	}

	[Fact]
	public void NextStartOnTheSameDeviceLogsInToKakaoByItself()
	{
		string device = Application.persistentDataPath;
		// The first start on the device logs in with the button. A start on another folder has no
		// saved login and waits. A start back on the first folder logs in by itself.
		Restart(device);
		Send("EH_btn_LoginKakao");
		Restart(Path.Combine(device, "other"));
		Assert.Equal(CState.E_PATCH_STATE.max, State.PatchState_Next);   // another device waits for the login button
		Restart(device);
		Assert.Equal(CState.E_PATCH_STATE.versionCheck, State.PatchState_Next);
	}

	[Fact]
	public void GameCenterSignInSetsTheAccountAndOneThatFailsGoesOnAsAGuest()
	{
		Start(CState.E_PATCH_STATE.termsCheck);
		TestHost.RunUntil(() => State.PatchState_Next == CState.E_PATCH_STATE.max);
		// The Game Center sign-in gives a session ID with the G: prefix.
		Send("EH_btn_IOS_Gamecenter_Login");
		Assert.Equal("G:1300000001", Net.strSessionID);
		Assert.Equal("Haneul", Net.strAccountID);
		Assert.True(Option.bLogin);

		// Send runs synchronously, so the failure applies to this one sign-in. The player goes on
		// as a guest, not logged in, and the scene still moves to the version check.
		Social.loginFails = true;
		Send("EH_btn_IOS_Gamecenter_Login");
		Social.loginFails = false;
		Assert.Equal("Guest", Net.strAccountID);
		Assert.False(Option.bLogin);
		Assert.Equal(CState.E_PATCH_STATE.versionCheck, State.PatchState_Next);
	}

	[Fact]
	public void NewerPatchOnTheServerIsDownloadedThenTheTitleLoads()
	{
		// The local patch folder claims version 1, while the host serves a newer ui.bundle.
		string patch = Path.Combine(Application.persistentDataPath, "Patch");
		Directory.CreateDirectory(patch);
		File.WriteAllText(Path.Combine(patch, "version.txt"), "1");
		host.server.m_State.patchFiles["ui.bundle"] = "ui bundle 2, patched";

		Start(CState.E_PATCH_STATE.versionCheck);
		// The current version is read from the local version.txt.
		Assert.Equal(1, ResourceSwitcher.GetCurrentVersion());
		// Runs until the title scene is loaded, which happens after the download.
		TestHost.RunUntil(() => host.loaded.Contains(CDefine.APP_TITLESCENE));
		// The bundle is replaced by the host's content, and the local version rises to 2.
		Assert.Equal("ui bundle 2, patched", File.ReadAllText(Path.Combine(patch, "ui.bundle")));
		Assert.Equal(2, ResourceSwitcher.GetCurrentVersion());
	}

	[Fact]
	public void VersionAboveTheBuildAsksForTheHostsAgreementKeepsItAndOpensTheStore()
	{
		// A server version one above the build's leads to the agreement popup and the store.
		host.server.m_State.patchVersion = ResourceSwitcher.GetBuildVersion() + 1;

		Start(CState.E_PATCH_STATE.versionCheck);
		TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok_no(Clone)9999"));
		Assert.StartsWith("Our terms of service have changed.", ui.GetUILabelText("txt_popup_set_ok_no_contents9999"));
		// OK on the agreement popup opens the store link and asks the app to quit.
		TestHost.Click(ui, "Btt_popup_set_ok_no_ok9999");
		Assert.Equal(("http://store.example/google", true), (Application.openedURLs[^1], Application.quitRequested));
		CDefine.AgreedAgreementVersion = string.Empty;   // the next start reads it from the save file
		((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).LoadFile();
		// Reloading the save restores the agreed version, so VersionIsCollected holds again.
		Assert.True(CDefine.VersionIsCollected());
	}

	[Fact]
	public void EscapeAfterTheLogosAsksBeforeQuitting()
	{
		Start(CState.E_PATCH_STATE.termsCheck);
		// Escape at the terms step opens the quit popup, whose widget names end in 0 rather than
		// 9999.
		Input.PressKey(KeyCode.Escape);
		TestHost.RunUntil(() => ui.IsExistPopUIName("popup_set_ok_no(Clone)0"));
		Assert.Equal("EH_btn_Quit_OK", ui.GetUI("Btt_popup_set_ok_no_ok0").GetComponent<UIButtonMessage>().functionName);

		// No closes the popup without asking to quit.
		TestHost.Click(ui, "Btt_popup_set_ok_no_no0");
		Assert.Equal(0, ui.PopupUICount());
		Assert.False(Application.quitRequested);
	}

	[Fact]
	public void TitleStartConnectsAndTheLobbyEntersTheGame()
	{
		// Only these two scenes get screens, and the loader hook fills them as the patch code
		// loads them.
		screens[CDefine.APP_TITLESCENE] = typeof(CTitleUI);
		screens[CDefine.LOBBY_SCENE_NAME] = typeof(CMainUI);
		// The player is fresh, so the diamond count can match the server's cash only after the
		// lobby's MAIN_ENTER reply has been applied.
		CSingleton<CClient>.Instance.m_Player = new CUser();
		Application.LoadLevel(CDefine.APP_TITLESCENE);
		TestHost.RunUntil(() => CSingleton<CClient>.Instance.m_Player.m_Info.m_nDiamond == host.server.m_State.cash);   // MAIN_ENTER answered
		// The two scenes were loaded in this order, with no other load in between.
		Assert.Equal(new[] { CDefine.APP_TITLESCENE, CDefine.LOBBY_SCENE_NAME }, host.loaded);
	}
}
