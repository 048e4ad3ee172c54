/*
 * Runs the patch screen: it waits for a permission check, then steps a frame-driven state machine
 * kept in the shared CState singleton through logo fades, login and terms, version check, patch
 * download and the title-scene load. Update drives everything; each state handler writes
 * PatchState_Next and PatchState_Time, and UpdatePatchState promotes Next to the current state
 * once that time passes. Login goes through callback chains from the Kakao wrapper, Game Center or
 * guest buttons, and each ends in onAccountCompleted, which queues the version check. Version and
 * patch downloads are coroutines on this component, watched every 10 seconds and restarted by
 * StopAllCoroutines when progress stalls.
 */
using UnityEngine;
using System.Collections;


public class CPatchUI : CUI
{
    /// <summary>
    /// Set once the version-path download coroutine has been started in versionCheck; cleared to
    /// make the next frame start it again.
    /// </summary>
    bool gotPermissionResult = false;
    /// <summary>
    /// One-shot guard shared by two states: it keeps the update popup from opening twice in
    /// versionCheck and the patch download from starting twice in fileCheck.
    /// </summary>
    bool flagCGoApp = false;
    /// <summary>
    /// True during the 5 second wait after the player retries the network; while set, Update
    /// neither shows the offline popup nor advances the patch flow.
    /// </summary>
    bool nEndOfLoadingMaskExec = false;
    /// <summary>
    /// Set when the device was offline at startup, so Update can run the deferred settings load and
    /// Facebook init once the network returns.
    /// </summary>
    bool nonetworking = false;

    /// <summary>
    /// Follows reachability each frame; false blocks the patch flow and shows the offline popup.
    /// </summary>
    bool getInitYFromResourcesSuccess = true;
    /// <summary>
    /// Starts true and keeps Update idle until the permission result arrives.
    /// </summary>
    bool getInitYFromResources = true;
    /// <summary>
    /// Time of the last stall-watchdog sample; -10 makes the first check pass at once, since -10 +
    /// 10 = 0 is below any positive Time.time.
    /// </summary>
    private float _time = -10.0f;

    /// <summary>
    /// Progress values from the previous watchdog sample; an empty state string means no sample has
    /// been taken yet.
    /// </summary>
    float preYPercentage = 0.0f;
    string preVersionDownloadState = string.Empty;

    /****/
    void Awake()
    {
        m_nCurWidth = CDefine.DEVICE_SCREEN_WIDTH;
        CSingleton<CState>.GetInstance().GameState = CState.GAME_STATE.GAME_STATE_PATCH;

        // The rest of the setup waits for onCheckPermissionResult, which clears the flag that
        // keeps Update idle and runs AwakeWithPermission.
        AccountManager.Instance.CheckPermission(this);
    }

    public void onCheckPermissionResult()
    {
        // Cleared before setup so the next Update frame is no longer skipped.
        getInitYFromResources = false;
        AwakeWithPermission();
    }

    void AwakeWithPermission()
    {
       // Offline at startup: skip the network-dependent steps below and let Update run them when
       // reachability comes back.
       if (Application.internetReachability == NetworkReachability.NotReachable)
       {
           getInitYFromResourcesSuccess = false;
           nonetworking = true;
       }

       CFileControl cFileControl = (CFileControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_FILE_CONTROL);
       cFileControl.LoadFile();

       CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_SOUND_CONTROL);
       // The sound control plays its effects through this UI.
       cSoundControl.m_cUI = this;
       ResourceSwitcher.Init();

        // Only started when online; otherwise Update starts it once the network is back.
        if (getInitYFromResourcesSuccess == true)
        {
            StartCoroutine(LoadDefaultSettingXML(0.0f));
        }

       ReceiptFile.InitFilePath(Application.persistentDataPath);
       ReceiptFile.Load();
       CLocalization.Initialize();
       InitUI();

       ActiveUI("title_base_set", false, true);
       ActiveUI("Btt_login", false, true);
       ActiveUI("Title_Leap", false, true);
       PushManager.CPushManager.Instance().CancelAlarm();

       if (getInitYFromResourcesSuccess == true)
       {
           CSoomlaManager.Instance.FacebookInit();
       }

       // Keeps the screen awake for the length of the patch screen.
       Screen.sleepTimeout = SleepTimeout.NeverSleep;

       // Height over width; a 1280x720 screen gives 0.5625, so the second branch fixes the height
       // and derives the width from DEVICE_MIN_SCREEN_SIZE scaled by screen height. A ratio of
       // exactly 0.6 leaves the resolution unchanged.
       float fHW = (float)UnityEngine.Screen.height / UnityEngine.Screen.width;
       if (fHW > 0.6f)
       {
           float fScale = Screen.width / CDefine.DEVICE_MIN_SCREEN_SIZE.x;
           Screen.SetResolution(Screen.width, (int)(CDefine.DEVICE_MIN_SCREEN_SIZE.y * fScale), false);
       }
       else if (fHW < 0.6f)
       {
           float fScale = Screen.height / CDefine.DEVICE_MIN_SCREEN_SIZE.y;
           Screen.SetResolution((int)(CDefine.DEVICE_MIN_SCREEN_SIZE.x * fScale), Screen.height, false);
       }

       // Both bars start empty; fileCheck fills them from the download percentages.
       EditUISpriteFillAmount("progress_bar", 0.0f);
       EditUISpriteFillAmount("progress_bar_total", 0.0f);
       EditUILabelText("txt_Version", "Ver. " + ResourceSwitcher.GetCurrentVersion());

       ActiveUI("title_GRB_all", false, true);
    }

    /****/
    void Update()
    {
       // Nothing runs until the permission result arrives.
       if (getInitYFromResources == true)
       {
           return;
       }

       if (Application.internetReachability == NetworkReachability.NotReachable)
       {
           getInitYFromResourcesSuccess = false;
       }
       else
       {
           getInitYFromResourcesSuccess = true;
           // First frame with network after an offline start: run the deferred init once and clear
           // the flag so it is not repeated.
           if (nonetworking == true)
           {
               StartCoroutine(LoadDefaultSettingXML(0.0f));
               CSoomlaManager.Instance.FacebookInit();
               nonetworking = false;
           }
       }

       // Runs on each frame that is offline while no retry wait is in progress; the buttons call
       // NetworkCheck or ApplicationQuit on this object by name.
       if (getInitYFromResourcesSuccess == false && nEndOfLoadingMaskExec == false)
       {
           EH_btn_popup_empty();

           string Text = CLocalization.Get("script_check_internet", false);
           CSingleton<CGlobalUI>.GetInstance().NGUIPopupSetOkNo(Text, null, "NetworkCheck", "ApplicationQuit", this);
           EditUILabelText("txt_ok_popup_ok" + CDefine.m_nPopupCount2, null, "script_check_internet_retry");
       }

       // The client update, UI, state machine and Escape handling only advance while online and
       // not waiting on a retry.
       if (getInitYFromResourcesSuccess == true && nEndOfLoadingMaskExec == false)
       {
           CSingleton<CClient>.GetInstance().Update();
           UpdateUI();
           UpdatePatchState();
           UpdateEscape();
       }
    }

    /****/
    void UpdatePatchState()
    {
       //단계변경 체크
       if (CSingleton<CState>.GetInstance().PatchState != CSingleton<CState>.GetInstance().PatchState_Next)
       {
           // Promotion waits for the deadline; after promotion the time is set to 0, so a Next
           // written later with no new time is promoted on the next frame.
           if (CSingleton<CState>.GetInstance().PatchState_Time <= Time.time)
           {
               CSingleton<CState>.GetInstance().PatchState = CSingleton<CState>.GetInstance().PatchState_Next;
               CSingleton<CState>.GetInstance().PatchState_Time = 0.0f;
           }
       }

       // Each case runs on every frame while current and Next match; cases that set a different
       // Next run only once, and versionCheck and fileCheck keep running each frame to poll.
       if (CSingleton<CState>.GetInstance().PatchState == CSingleton<CState>.GetInstance().PatchState_Next)
       {
           switch (CSingleton<CState>.GetInstance().PatchState)
           {
               // splash_logo 페이드 인/아웃
               case CState.E_PATCH_STATE.splashLogo:
                   COptionControl ctrlOption = (COptionControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_OPTION_CONTROL);
                   if (ctrlOption.OptionSoundEffect == CDefine.ON)
                   {
                       CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_SOUND_CONTROL);
                       cSoundControl.AudioSourceSinglePlay("fx_logo_sound");
                   }
                   ActiveUI("splash_logo", true, true);
                   // The state waits 3.3 seconds, the sum of the two timing arguments here, before
                   // moving on.
                   AddFadeUI("splash_logo", 3.0f, 0.3f, false, true, true, false);
                   CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.kakaoLogo;

                   CSingleton<CState>.GetInstance().PatchState_Time = Time.time + 3.3f;

                   AccountManager.Instance.ResetPackageImage(GameServer.CGamePacket.E_PAID_PACKAGE_TYPE.MONTHLY, "http://images.example/images/shop/monthly_pack.jpg");
                   AccountManager.Instance.ResetPackageImage(GameServer.CGamePacket.E_PAID_PACKAGE_TYPE.ROOKIE, "http://images.example/images/shop/rooky_pack.jpg");
                   break;
               // kakao_logo 페이드 인/아웃
               case CState.E_PATCH_STATE.kakaoLogo:
                   float fFadeTime_Splash = 0.3f;
                   float fSplashShowTime = 3.0f;
                   float fFadeTime_Company = 0.3f;
                   ActiveUI("splash_logo", false, true);
                   // Fade in, then a second fade scheduled after 0.3 + 3.0 seconds; the state ends
                   // after 0.3 + 3.0 + 0.3 = 3.6 seconds.
                   AddFadeUI("kakao_logo", 1.0f, fFadeTime_Splash, true, false, true, false);
                   AddFadeUI("kakao_logo", fFadeTime_Splash + fSplashShowTime, fFadeTime_Company, false, true, true, false);
                   CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.companyLogo;
                   CSingleton<CState>.GetInstance().PatchState_Time = Time.time + fFadeTime_Splash + fSplashShowTime + fFadeTime_Company;
                   break;
               // company_logo 페이드 인/아웃
               case CState.E_PATCH_STATE.companyLogo:
                   float fFadeTime_Company1 = 0.3f;
                   float fSplashShowTime2 = 3.3f;
                   float fFadeTime_Company2 = 0.0f;

                   // GetComponents also returns subclasses; only components whose exact type is
                   // CLocalizeComp have their key cleared before the sprite is swapped.
                   foreach (CLocalizeComp localizeComp in GetUI("company_logo").gameObject.GetComponents<CLocalizeComp>())
                   {
                       if (localizeComp.GetType() == typeof(CLocalizeComp))
                           localizeComp.m_strKey = null;
                   }
                   EditUISprite("company_logo", "archerking_splash_img");

                   AddFadeUI("company_logo", 1.0f, fFadeTime_Company1, true, false, true, false);
                   AddFadeUI("company_logo", fFadeTime_Company1 + fSplashShowTime2, fFadeTime_Company2, false, true, true, false);
                   // The title base appears at 0.3 + 3.3 + 0.0 = 3.6 seconds, the same moment the
                   // state moves to termsCheck.
                   ActiveUI("title_base_set", true, true, fFadeTime_Company1 + fSplashShowTime2 + fFadeTime_Company2);

                   CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.termsCheck;
                   CSingleton<CState>.GetInstance().PatchState_Time = Time.time + fFadeTime_Company1 + fSplashShowTime2 + fFadeTime_Company2;
                   break;
               // 약관확인
               case CState.E_PATCH_STATE.termsCheck:
                   // AccountManagerLogin sets Next to max, and with the time at 0 the state
                   // becomes max on the next frame; max has no case here, so the machine idles
                   // until a login or terms callback sets Next to versionCheck.
                   AccountManagerLogin();
                   break;
               // 버전확인
               case CState.E_PATCH_STATE.versionCheck:
                   ActiveUI("Loding_IMG", true, true);
                   ActiveUI("Title_Leap", true, true);
                   ActiveUI("txt_state", true, true);
                   EditUILabelText("txt_state", null, "script_check_version");

                   // Version checking only happens in asset-bundle mode and only after the default
                   // settings have loaded.
                   if (ResourceSwitcher.m_eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
                   {
                       //버전체크할 준비가 되어있다면,
                       if (CSingleton<CClient>.GetInstance().IsLoadDefaultSettingComplete() == true)
                       {
                           if (gotPermissionResult == false)
                           {
                               gotPermissionResult = true;
                               StartCoroutine(ResourceSwitcher.DownLoadVersionPathXML());
                           }

                           // While the check is incomplete, a restart request or a stalled
                           // download restarts the coroutine on a later frame.
                           if (ResourceSwitcher.is_checkVersionComplete == false)
                           {
                               //버전체크 재시작
                               if (ResourceSwitcher.is_reVersion == true)
                               {
                                   ResourceSwitcher.is_reVersion = false;
                                   CDefine.DebugLog("reversion" + ResourceSwitcher.is_reVersion);
                                   // Stops every coroutine on this component, including the
                                   // version download, so clearing gotPermissionResult lets the
                                   // next frame start a fresh one.
                                   StopAllCoroutines();
                                   gotPermissionResult = false;
                                   ResourceSwitcher.is_checkVersionComplete = false;
                                   _time = -10.0f;

                                   preYPercentage = 0.0f;
                                   preVersionDownloadState = string.Empty;
                               }

                               // Samples progress every 10 seconds; for example samples at 5 s and
                               // 15 s that both read 0.4 with the same progress text count as a
                               // stall and restart the download.
                               if (_time + 10.0f < Time.time)
                               {
                                   _time = Time.time;
                                   // The empty-string check skips the first sample, which has
                                   // nothing to compare against.
                                   if (preVersionDownloadState != string.Empty && preYPercentage == ResourceSwitcher.m_nYdownLoadPercentage && preVersionDownloadState == ResourceSwitcher.m_strDownLoadProgress)
                                   {
                                       CDefine.DebugLog(preVersionDownloadState);
                                       CDefine.DebugLog(_time + " : " + Time.time);
                                       CDefine.DebugLog("reversion");
                                       StopAllCoroutines();
                                       gotPermissionResult = false;
                                       ResourceSwitcher.is_checkVersionComplete = false;
                                       preYPercentage = 0.0f;
                                       preVersionDownloadState = string.Empty;
                                   }
                                   else
                                   {
                                       preYPercentage = ResourceSwitcher.m_nYdownLoadPercentage;
                                       preVersionDownloadState = ResourceSwitcher.m_strDownLoadProgress;
                                   }
                               }
                           }
                       }
                   }
                   else
                   {
                       // Outside asset-bundle mode there is nothing to download, so the check is
                       // marked complete at once.
                       gotPermissionResult = true;
                       ResourceSwitcher.is_checkVersionComplete = true;
                   }

                   if (ResourceSwitcher.is_checkVersionComplete == true)
                   {
                       // A server version above the build version opens the update popup once and
                       // keeps the state here; otherwise the flow moves to fileCheck.
                       if (ResourceSwitcher.newVersionNumber > ResourceSwitcher.GetBuildVersion())
                       {
                           if (flagCGoApp == false)
                           {
                               flagCGoApp = true;
                               StartCoroutine(PopupVersionAgreementOK(0.0f));
                           }
                       }
                       else
                       {
                           EditUILabelText("txt_Version", "Ver. " + ResourceSwitcher.GetCurrentVersion());
                           // Leaving the state resets the watchdog so fileCheck starts with a
                           // fresh sample.
                           CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.fileCheck;
                           _time = -10.0f;

                           preYPercentage = 0.0f;
                           preVersionDownloadState = string.Empty;

                           ActiveUI("txt_state", false, true);
                           ActiveUI("progress_bar_set", true, true);
                           EditUILabelText("txt_loading", ResourceSwitcher.m_strDownFileName, null);
                       }
                   }
                   break;
               // 파일체크
               case CState.E_PATCH_STATE.fileCheck:
                   if (ResourceSwitcher.m_eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
                   {
                       if (CSingleton<CClient>.GetInstance().IsLoadDefaultSettingComplete() == true)
                       {
                           if (flagCGoApp == false)
                           {
                               flagCGoApp = true;
                               // flagCGoApp is only set by versionCheck on the popup path, which
                               // never reaches this state, so the patch download starts here once.
                               StartCoroutine(ResourceSwitcher.DownloadPatch());
                           }

                           if (ResourceSwitcher.is_checkDownLoadComplete == false)
                           {
                               //패치 재시작
                               if (ResourceSwitcher.is_rePatch == true)
                               {
                                   ResourceSwitcher.is_rePatch = false;
                                   CDefine.DebugLog("repatch" + ResourceSwitcher.is_rePatch);
                                   StopAllCoroutines();
                                   flagCGoApp = false;
                                   ResourceSwitcher.is_checkDownLoadComplete = false;
                                   _time = -10.0f;

                                   preYPercentage = 0.0f;
                                   preVersionDownloadState = string.Empty;
                               }

                               // Same 10 second stall watchdog as versionCheck, restarting the
                               // patch coroutine.
                               if (_time + 10.0f < Time.time)
                               {
                                   _time = Time.time;
                                   if (preVersionDownloadState != string.Empty && preYPercentage == ResourceSwitcher.m_nYdownLoadPercentage && preVersionDownloadState == ResourceSwitcher.m_strDownLoadProgress)
                                   {
                                       CDefine.DebugLog(preVersionDownloadState);
                                       CDefine.DebugLog(_time + " : " + Time.time);
                                       CDefine.DebugLog("repatch");
                                       StopAllCoroutines();
                                       flagCGoApp = false;
                                       ResourceSwitcher.is_checkDownLoadComplete = false;
                                       preYPercentage = 0.0f;
                                       preVersionDownloadState = string.Empty;
                                   }
                                   else
                                   {
                                       preYPercentage = ResourceSwitcher.m_nYdownLoadPercentage;
                                       preVersionDownloadState = ResourceSwitcher.m_strDownLoadProgress;
                                   }
                               }
                           }

                           // Bars and file name refresh every frame while the download runs.
                           EditUISpriteFillAmount("progress_bar", ResourceSwitcher.m_nYdownLoadPercentage);
                           EditUISpriteFillAmount("progress_bar_total", ResourceSwitcher.m_nTotalDownloadPercentage);
                           EditUILabelText("txt_loading", ResourceSwitcher.m_strDownFileName, null);
                       }
                   }
                   else
                   {
                       // Outside asset-bundle mode the patch step is marked done immediately.
                       flagCGoApp = true;
                       ResourceSwitcher.is_checkDownLoadComplete = true;
                   }

                   // Hides the bars, resets the watchdog and queues the login/title step.
                   if (ResourceSwitcher.is_checkDownLoadComplete == true)
                   {
                       ActiveUI("progress_bar_set", false, true);
                       CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.kakao;
                       _time = -10.0f;

                       preYPercentage = 0.0f;
                       preVersionDownloadState = string.Empty;
                   }
                   break;
               // 카카오 로그인
               case CState.E_PATCH_STATE.kakao:
                   // Runs on each frame this state stays current.
                   GoToTitleScene();
                   break;
           }
       }
    }

    /****/
    void UpdateEscape()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Enum order decides: after companyLogo Escape asks for confirmation, up to and
            // including it the app quits at once, in both cases unless ExistProcessEscape returns
            // true.
            if (CSingleton<CState>.GetInstance().PatchState > CState.E_PATCH_STATE.companyLogo)
            {
                if (ExistProcessEscape() == false)
                {
                    OpenQuitPopup();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CSingleton<CState>.GetInstance().PatchState <= CState.E_PATCH_STATE.companyLogo)
            {
                if (ExistProcessEscape() == false)
                {
                    Application.Quit();
                }
            }
        }
    }

    void AuthAccountCallback(string accountData)
    {
        COptionControl ctrlOption = (COptionControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_OPTION_CONTROL);
        CFileControl cFileControl = (CFileControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_FILE_CONTROL);

        // A failure result falls back to a guest identity using the localized guest name.
        if (accountData.Equals("failed__RESULT_SEP__"))
        {
            CSingleton<CNetClient>.GetInstance().strAccountID = CLocalization.Get("script_name_guest", false);
            CSingleton<CNetClient>.GetInstance().strNickname = CSingleton<CNetClient>.GetInstance().strAccountID;
            ctrlOption.bLogin = false;
            cFileControl.SaveFile();

            onAccountCompleted();
        }
        else
        {
            // On a split of two or more parts, part 0 becomes the session ID and part 1 the
            // account ID and nickname; further parts are ignored.
            string[] accountInfo = accountData.Split(AccountManager.accountSeparator, System.StringSplitOptions.None);

            if (accountInfo.Length > 1)
            {
                CSingleton<CNetClient>.GetInstance().strSessionID = accountInfo[0];
                CSingleton<CNetClient>.GetInstance().strAccountID = accountInfo[1];
                CSingleton<CNetClient>.GetInstance().strNickname = CSingleton<CNetClient>.GetInstance().strAccountID;
                ctrlOption.bLogin = true;
                cFileControl.SaveFile();

                AccountManager.is_Login_AccountManager = true;
                onAccountCompleted();
            }
            else
            {
                // Fewer than two parts are treated like a failure and become a guest login.
                CSingleton<CNetClient>.GetInstance().strAccountID = CLocalization.Get("script_name_guest", false);
                CSingleton<CNetClient>.GetInstance().strNickname = CSingleton<CNetClient>.GetInstance().strAccountID;
                ctrlOption.bLogin = false;
                cFileControl.SaveFile();

                onAccountCompleted();
            }
        }
    }

    void AccountManagerLogin()
    {
        ActiveUI("Loding_IMG", true, true);
        // Parks the state machine on max so termsCheck is not repeated while Kakao callbacks are
        // pending.
        CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.max;

        // The first call initialises the SDK and goes on to the authorization check in
        // onInitComplete; later calls check authorization directly.
        if (CDefine.is_KakaoInit == false)
        {
            KakaoNativeExtension.CKakaoManager.Instance().Init(onInitComplete, onTokens);
        }
        else
        {
            KakaoNativeExtension.CKakaoManager.Instance().Authorized(onAuthorized);
        }

        ActiveUI("loading_bg5", true, false);
    }

    /// <summary>
    /// Guest fallback: empty session, localized guest name, login flag off, then the shared
    /// completion path.
    /// </summary>
    public void EH_BTN_IOS_LOGIN_REQUIRED()
    {
        CSingleton<CNetClient>.GetInstance().strSessionID = string.Empty;
        CSingleton<CNetClient>.GetInstance().strAccountID = CLocalization.Get("script_name_guest", false);
        CSingleton<CNetClient>.GetInstance().strNickname = CSingleton<CNetClient>.GetInstance().strAccountID;

        COptionControl ctrlOption = (COptionControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_OPTION_CONTROL);
        CFileControl cFileControl = (CFileControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_FILE_CONTROL);

        ctrlOption.bLogin = false;
        cFileControl.SaveFile();

        onAccountCompleted();
    }

    public void EH_btn_IOS_Gamecenter_Login()
    {
        ActiveUI("Btt_gamecenter_login_ios", false, true);
        ActiveUI("Btt_guest_login_ios", false, true);
        AccountManager.Instance.AuthAccount(AuthAccountCallback);
    }

    public void EH_btn_IOS_Guest_Login()
    {
        // A player already signed in to Game Center gets a notice instead of a guest login.
        if (Social.localUser.authenticated)
        {
            string contentText = "You're already signed in to Game Center.";
            CSingleton<CGlobalUI>.GetInstance().NGUIPopupSetOk(contentText, null, "RemovePopupUI", this);
        }

        else
        {
            ActiveUI("Btt_gamecenter_login_ios", false, true);
            ActiveUI("Btt_guest_login_ios", false, true);

            COptionControl ctrlOption = (COptionControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_OPTION_CONTROL);
            CFileControl cFileControl = (CFileControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_FILE_CONTROL);

            CSingleton<CNetClient>.GetInstance().strSessionID = string.Empty;
            CSingleton<CNetClient>.GetInstance().strAccountID = CLocalization.Get("script_name_guest", false);
            CSingleton<CNetClient>.GetInstance().strNickname = CSingleton<CNetClient>.GetInstance().strAccountID;

            ctrlOption.bLogin = false;
            cFileControl.SaveFile();

            onAccountCompleted();
        }
    }

    void EH_btn_AccountOK()
    {
        bool flagTermCheck = true;

        // == binds tighter than &&, so this is terms && (users == true): both boxes must be
        // ticked; otherwise the term popup opens and the state is unchanged.
        CSingleton<CGlobalUI>.GetInstance().flagTermCheck = GetUICheckbox("terms_Checkbox") && GetUICheckbox("users_Checkbox") == flagTermCheck;
        if (CSingleton<CGlobalUI>.GetInstance().flagTermCheck == true)
        {
            ActiveUI("term_Panel", false, true);
            CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.versionCheck;
        }
        else
        {
            OpenTermPopup();
        }
    }

    void EH_btn_AccountCancel()
    {
        OpenQuitPopup();
    }

    /// <summary>
    /// Common end of every login path; Next is set with the time left at 0, so versionCheck starts
    /// on the next frame.
    /// </summary>
    void onAccountCompleted()
    {
        CFileControl cFileControl = (CFileControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_FILE_CONTROL);
        cFileControl.SaveFile();
        CSingleton<CState>.GetInstance().PatchState_Next = CState.E_PATCH_STATE.versionCheck;

        // google cloud messaging 등록 시작
        PushManager.CPushManager.Instance().GCMRegistration();
    }

    void GoToTitleScene()
    {
        ActiveUI("Title_Leap", false, true);
        ActiveUI("txt_state", true, true);
        EditUILabelText("txt_state", null, "script_loading_resource");

        CSingleton<CNetClient>.GetInstance().isActiveMobageAccountSetting = false;

        // Title scene loads with no delay; the patch state machine stops once the scene changes.
        StartCoroutine(LoadScene(CDefine.APP_TITLESCENE, 0.0f));
    }

    void OpenQuitPopup()
    {
        // Instantiate appends "(Clone)", and the popup count suffix keeps each new popup's element
        // names distinct for the lookups below.
        GameObject Popup = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
        string tempPopupCount = PopupUICount().ToString();

        AddDynamicUI(Popup.transform, "Anchor", tempPopupCount);
        AddPopupUI("popup_set_ok_no(Clone)" + tempPopupCount);
        ActiveUI("popup_set_ok_no(Clone)" + tempPopupCount, true, true);
        // OK calls EH_btn_Quit_OK and No closes the popup via RemovePopupUI.
        EditButtonLinkScript("Btt_popup_set_ok_no_ok" + tempPopupCount, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + tempPopupCount, "EH_btn_Quit_OK", UIButtonMessage.Trigger.OnClick);
        EditButtonLinkScript("Btt_popup_set_ok_no_no" + tempPopupCount, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_ok_no_no" + tempPopupCount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditUILabelText("txt_popup_set_ok_no_contents" + tempPopupCount, null, "script_exit_game");
    }

    void OpenTermPopup()
    {
        ActiveUI("popup_term_Panel", true, true);

        EditButtonLinkScript("Btt_term_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_term_ok", "CloseTermPopup", UIButtonMessage.Trigger.OnClick);
    }

    void CloseTermPopup()
    {
        ActiveUI("popup_term_Panel", false, true);
    }

    void LoopingLoadImage()
    {
        float offsetTime = 0;
        // Includes inactive children; offsetTime ends as the duration of the last tweener found,
        // or 0 if there are none.
        Component[] components = GetUI("loading_bg4").GetComponentsInChildren<Component>(true);
        for (int i = 0; i < components.Length; i++)
        {
            if (IsUITweenerType(components[i]) == true)
            {
                UITweener Tweener = (UITweener)components[i];
                offsetTime = Tweener.fDurationTime;
            }
        }
        StartCoroutine(LoopingLoadImage(offsetTime));
    }

    IEnumerator LoopingLoadImage(float loopTime)
    {
        // Waits one tween cycle before showing the loading image and restarting all four tweeners.
        yield return new WaitForSeconds(loopTime);
        ActiveUI("Loding_IMG", true, true);
        SetTweenerEnable("loading_bg1", true);
        SetTweenerEnable("loading_bg2", true);
        SetTweenerEnable("loading_bg3", true);
        SetTweenerEnable("loading_bg4", true);
    }

    void NetworkCheck()
    {
        RemovePopupUI();
        nEndOfLoadingMaskExec = true;
        CSingleton<CGlobalUI>.GetInstance().NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        // Started by name; after 5 seconds the wait popup closes and Update checks reachability
        // again.
        StartCoroutine("WaitForNetworkChecking", 5.0f);
    }

    IEnumerator WaitForNetworkChecking(float offsetTime)
    {
        yield return new WaitForSeconds(offsetTime);
        EH_btn_popup_empty();
        nEndOfLoadingMaskExec = false;
    }

    // 카카오 초기화 완료이후 동작, kakaoSDK초기화 완료이후 authorize체크 중
    void onInitComplete()
    {
        // Records initialization so AccountManagerLogin skips Init next time.
        CDefine.is_KakaoInit = true;
        KakaoNativeExtension.CKakaoManager.Instance().Authorized(onAuthorized);
    }

    // 로그인 시도, (로컬토큰이 있거나) 로그인 도중 authorize값이 true
    void onTokens()
    {
        // A cached token skips the login button and goes straight to loading the local user;
        // without one, the Kakao login button is shown.
        if (KakaoNativeExtension.hasValidTokenCache() == true)
        {
            ActiveUI("Btt_kakao_login", false, true);
            ActiveUI("Btt_guest_login", false, true);
            KakaoNativeExtension.CKakaoManager.Instance().LocalUser(onLocalUserComplete, onLocalUserError);
        }
        else
        {
            // 로컬토큰이 없거나 authorize값이 false인 경우
            ActiveUI("Btt_kakao_login", true, true);
            EditUILabelText("Label_kaka_login", null, "script_kakao_login");
        }
    }

    // 로그인 완료 후 authorize값 체크
    void onAuthorized(bool authorized)
    {
        // 로그인이 완료된 authorize값이 true인 경우
        if (authorized == true)
        {
            ActiveUI("Btt_kakao_login", false, true);
            ActiveUI("Btt_guest_login", false, true);
            // Authorized: hide both login buttons and continue to the local user, then friends,
            // then onFriendsComplete.
            KakaoNativeExtension.CKakaoManager.Instance().LocalUser(onLocalUserComplete, onLocalUserError);
        }
        else
        {
            // 로그인이 완료된 authorize값이 false인 경우
            ActiveUI("Btt_kakao_login", true, true);
            EditUILabelText("Label_kaka_login", null, "script_kakao_login");
        }
    }

    void onLocalUserComplete()
    {
        // Friends load after the local user; success finishes the login in onFriendsComplete.
        KakaoNativeExtension.CKakaoManager.Instance().Friends(onFriendsComplete, onFriendsError);
    }

    void onLocalUserError(string method, string message)
    {
        // Each error callback goes back to the authorization check, which shows the login button
        // when not authorized.
        KakaoNativeExtension.CKakaoManager.Instance().Authorized(onAuthorized);
    }

    void EH_btn_LoginKakao()
    {
        // Button handler; success continues at onLoginComplete with the local user load.
        KakaoNativeExtension.CKakaoManager.Instance().Login(onLoginComplete, onLoginError);
    }

    void onLoginComplete()
    {
        KakaoNativeExtension.CKakaoManager.Instance().LocalUser(onLocalUserComplete, onLocalUserError);
    }

    void onLoginError(string method, string message)
    {
        KakaoNativeExtension.CKakaoManager.Instance().Authorized(onAuthorized);
    }

    void onFriendsComplete()
    {
        // Login flag is saved here and again in AuthAccountCallback and onAccountCompleted.
        CFriendKakao.Instance.SetKakaoFriends();
        COptionControl ctrlOption = (COptionControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_OPTION_CONTROL);
        CFileControl cFileControl = (CFileControl)CSingleton<CClient>.GetInstance().Control(CControl.EControlID.CI_FILE_CONTROL);

        ctrlOption.bLogin = true;
        cFileControl.SaveFile();

        // Builds the string AuthAccountCallback parses; if the marker matches
        // AccountManager.accountSeparator, the session ID becomes "KAKAO" plus the user ID and the
        // account ID becomes the nickname.
        AuthAccountCallback("KAKAO" + KakaoLocalUser.Instance.m_strUserId + "__RESULT_SEP__" + KakaoLocalUser.Instance.m_strNickName);
    }

    void onFriendsError(string method, string message)
    {
        KakaoNativeExtension.CKakaoManager.Instance().Authorized(onAuthorized);
    }
}
