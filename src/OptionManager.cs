/*
 * Builds and drives the options popup. ShowOptionPopup instantiates the popup prefab, paints each
 * toggle from the current COptionControl state and binds its buttons to handlers on this object by
 * method name. The handlers flip option values, recolor the matching background with ON_COLOR or
 * OFF_COLOR and persist through CFileControl.SaveFile. Account handlers chain confirmation popups
 * into a Kakao logout or unregistration and then restart the game. AuthAccountCallback and
 * EnableGoogleLoginButton update sign-in state from outside the popup. Handlers that touch m_ui
 * need ShowOptionPopup to have run first, because it stores the CUI they all use.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames;
using GameServer;

public class OptionManager : MonoBehaviour {
   private static OptionManager s_instance;
   /// <summary>
   /// Looks for an existing OptionManager in the scene on first access. Only if none is found does
   /// it create a new GameObject carrying one. The result is cached in s_instance for later calls.
   /// </summary>
   public static OptionManager Instance {
      get {
         if (s_instance == null) {
            s_instance = FindObjectOfType(typeof(OptionManager)) as OptionManager;
            if (s_instance == null)
               s_instance = new GameObject("OptionManager").AddComponent<OptionManager>();
         }
         return s_instance;
      }
   }		// °ü¸®ÀÚÀÇ µ¶¸³¼Ó¼º

   /// <summary>
   /// The CUI handed to ShowOptionPopup; it stays null until then, which is why the Google and
   /// Facebook enable methods check it before touching widgets.
   /// </summary>
   protected CUI m_ui;
   public Color OFF_COLOR = new Color(1.0f, 0.4745098f, 0.0f, 1.0f);
   public Color ON_COLOR = new Color(0.0f, 0.6392157f, 0.6313726f, 1.0f);

   /// <summary>
   /// Advances the shared CClient every frame. Escape then closes the options popup, but only while
   /// that popup is registered in the CUI's popup list.
   /// </summary>
   void Update() {
      CSingleton<CClient>.Instance.Update();

      if (Input.GetKeyDown(KeyCode.Escape) && m_ui != null && m_ui.IsExistPopUIName("popup_option(Clone)")) {
         EH_BTN_CLOSE();
      }
   }

   public void ShowOptionPopup(CUI ui) {
      m_ui = ui;

      // Clears popups that are already open before this one is shown.
      m_ui.RemovePopupUI();
      // Unity names an instantiated copy after its prefab plus "(Clone)", which is the name
      // registered below and looked up by Update and EH_BTN_LANGUAGE.
      GameObject popup = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_option"));


      m_ui.AddDynamicUI(popup.transform, "Anchor", string.Empty);
      m_ui.AddPopupUI("popup_option(Clone)");

      m_ui.EditUILabelText("txt_option", null, "script_txt_option");

      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

      //³Ê°¡³ª ±¹°¡Ãß°¡ Á¦¹ß
      UIPopupList popupUIPopuplist = (UIPopupList)popup.transform.GetComponentInChildren(typeof(UIPopupList));
      // information file read.
      TextAsset binFile = ResourceSwitcher.Load("Localization/Language", typeof(TextAsset)) as TextAsset;
      // Each line of the language asset becomes one item in the popup list; reading stops at the
      // end of the data or at the first null line.
      ByteReader bReader = new ByteReader(binFile);

      // reset load file strings.
      while (bReader.canRead) {
         string line = bReader.ReadLine();

         if (line == null)
            break;

         popupUIPopuplist.items.Add(line);
      }
      // The current language is selected only after the items are filled, so the list opens on it.
      if(popupUIPopuplist.value != CLocalization.CurrentLanguage)
      {
         popupUIPopuplist.value = CLocalization.CurrentLanguage;
      }
		// Each button gets a target object and then a method name; NGUI's UIButtonMessage sends
		// that name to the target, so renaming a handler method unlinks its button without a
		// compile error.
		m_ui.EditButtonLinkScript("Btt_Language", this, UIButtonMessage.Trigger.OnClick);
		m_ui.EditButtonLinkFunction("Btt_Language", "EH_BTN_LANGUAGE", UIButtonMessage.Trigger.OnClick);
		m_ui.EditUILabelText("txt_option_Language", null, "script_option_language");

		//¾ÆÀÌÇÇ ±¸±Û°èÁ¤ ¿¬µ¿
      if (optionControl.bGoogleSignin) {
         m_ui.SetUISpriteColor("Background_google_signin", ON_COLOR);
         m_ui.EditUILabelText("txt_google_signin", null, "script_option_connect");
         if(string.IsNullOrEmpty(CSingleton<CNetClient>.Instance.GoogleName))
         {
             m_ui.SetUISpriteColor("Background_google_signin", OFF_COLOR);
             m_ui.EditUILabelText("txt_google_signin", null, "script_option_disconnect");
         }
      }
      else {
         m_ui.SetUISpriteColor("Background_google_signin", OFF_COLOR);
         m_ui.EditUILabelText("txt_google_signin", null, "script_option_disconnect");
      }
      m_ui.EditButtonLinkScript("Btt_google_signin", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_google_signin", "EH_BTN_KAKAO", UIButtonMessage.Trigger.OnClick);
      // This replaces the label chosen by the sign-in branch above, so afterward only the
      // background color reflects sign-in state.
      m_ui.EditUILabelText("txt_google_signin", null, "script_kakao_account");
      m_ui.ActiveUI(("txt_kakao_accountid"), true, true);
      // The localized template carries a %1 placeholder, which is replaced by the local Kakao
      // user's id.
      string strAccountId = CLocalization.Get("script_kakao_account_id", false);
      strAccountId = strAccountId.Replace("%1", KakaoLocalUser.LocalUser.id);
      m_ui.EditUILabelText("txt_kakao_accountid", strAccountId, null);
      //»ç¿îµå¿É¼Ç
      if (optionControl.eSound == COptionControl.E_SOUND.SOUND_ON) {
         m_ui.SetUISpriteColor("Background_music", ON_COLOR);
         m_ui.EditUILabelText("txt_music", "ON", null);
      }
      else {
         m_ui.SetUISpriteColor("Background_music", OFF_COLOR);
         m_ui.EditUILabelText("txt_music", "OFF", null);
      }
      m_ui.EditButtonLinkScript("Btt_music", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_music", "EH_BTN_MUSIC", UIButtonMessage.Trigger.OnClick);
      m_ui.EditUILabelText("txt_option_music", null, "script_option_music");

      if (optionControl.eFX == COptionControl.E_FX.FX_ON) {
         m_ui.SetUISpriteColor("Background_SFX", ON_COLOR);
         m_ui.EditUILabelText("txt_SFX", "ON", null);
      }
      else {
         m_ui.SetUISpriteColor("Background_SFX", OFF_COLOR);
         m_ui.EditUILabelText("txt_SFX", "OFF", null);
      }
      m_ui.EditButtonLinkScript("Btt_SFX", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_SFX", "EH_BTN_SFX", UIButtonMessage.Trigger.OnClick);
      m_ui.EditUILabelText("txt_option_SFX", null, "script_option_soundeffect");

         // The Facebook slot is reused for gift-coupon entry. It is always painted OFF_COLOR,
         // labeled with coupon text and linked to EH_BTN_GIFT_COUPON.
         m_ui.SetUISpriteColor("Background_facebook", OFF_COLOR);
         m_ui.EditUILabelText("txt_facebook", null, "script_kakao_coupon_input_txt");
      m_ui.EditButtonLinkScript("Btt_facebook", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_facebook", "EH_BTN_GIFT_COUPON", UIButtonMessage.Trigger.OnClick);
      m_ui.EditUILabelText("txt_option_Facebook", null, "script_kakao_coupon_txt");
      //¹ÙÀÌºê·¹ÀÌ¼Ç ¿É¼Ç
      if (optionControl.eVibrate == COptionControl.E_VIBRATE.VIBRATE_ON) {
         m_ui.SetUISpriteColor("Background_vibration", ON_COLOR);
         m_ui.EditUILabelText("Label_vibration", "ON", null);
      }
      else {
         m_ui.SetUISpriteColor("Background_vibration", OFF_COLOR);
         m_ui.EditUILabelText("Label_vibration", "OFF", null);
      }
      m_ui.EditButtonLinkScript("Btt_vibration", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_vibration", "EH_BTN_VIBRATION", UIButtonMessage.Trigger.OnClick);
      m_ui.EditUILabelText("txt_option_vibration", null, "script_option_vibration");

      //ÀüÃ¼ i¿µ¿ª
      m_ui.EditButtonLinkScript("Btt_Close", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_Close", "EH_BTN_CLOSE", UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkScript("Btt_Help", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_Help", "EH_BTN_QnA", UIButtonMessage.Trigger.OnClick);
      m_ui.EditUILabelText("Label_help", null, "script_option_help");
      // The Google label is blanked by passing an empty string with no localization key.
      m_ui.EditUILabelText("txt_option_google", string.Empty, null);
   }

   /// <summary>
   /// Asks for confirmation before a restart. The OK button is retargeted to this component so that
   /// the OnManageRestart name given to the popup is sent here.
   /// </summary>
   void EH_BTN_GOOGLE_SIGNIN() {
      string strScript = CLocalization.Get("script_login_manage_restart", false) ;

      CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(strScript, null, "OnManageRestart", "RemovePopupUI", m_ui);
      m_ui.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick);
   }   

   /// <summary>
   /// Signs out of Play Games and records the disabled state, which also saves the file. It then
   /// tags the sign-in button with "patchScene" and hands that button to ReStartGame.
   /// </summary>
   void OnManageRestart()
   {
      AccountManager.Instance.GPGSSignout();
		
		this.EnableGoogleLoginButton(false);
		m_ui.SetUIData("Btt_google_signin", "patchScene", UIButtonMessage.Trigger.OnClick );
		m_ui.ReStartGame( m_ui.GetUI("Btt_google_signin").gameObject );
   }

   /// <summary>
   /// Handles the sign-in result string. The fixed failure marker resets to guest. Anything else is
   /// split on AccountManager.ResultSeparator: "abc&lt;sep&gt;Player" gives ["abc","Player"],
   /// stored as GoogleID and GoogleName, with Nickname copied from the name and all three sent
   /// through SendC_GS_UPDATE_ID. Names are overwritten only while PlayGamesPlatform reports the
   /// local user as not authenticated; the button state is set either way.
   /// </summary>
   public void AuthAccountCallback(string mID) {
      if (mID.Equals("failed__RESULT_SEP__")) {
         if (!PlayGamesPlatform.Instance.localUser.authenticated) {
            CSingleton<CNetClient>.Instance.Nickname = CLocalization.Get("script_name_guest", false);
            CSingleton<CNetClient>.Instance.GoogleName = CSingleton<CNetClient>.Instance.Nickname;
         }     
         EnableGoogleLoginButton(false);
      }
      else {
         string[] strIdAndName = mID.Split(AccountManager.ResultSeparator, System.StringSplitOptions.None);
         
         // A result without the separator splits into one part and is treated like a failure.
         if (strIdAndName.Length > 1) {
            CGameClient gameClient = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
            
            if (!PlayGamesPlatform.Instance.localUser.authenticated) {
               CSingleton<CNetClient>.Instance.GoogleID = strIdAndName[0];
               CSingleton<CNetClient>.Instance.GoogleName = strIdAndName[1];
               CSingleton<CNetClient>.Instance.Nickname = CSingleton<CNetClient>.Instance.GoogleName;
               
               gameClient.SendC_GS_UPDATE_ID(CSingleton<CNetClient>.Instance.UserIndex, CSingleton<CNetClient>.Instance.GoogleID, CSingleton<CNetClient>.Instance.GoogleName);
            }
            
            EnableGoogleLoginButton(true);
         }
         else {
            if (!PlayGamesPlatform.Instance.localUser.authenticated) {
               CSingleton<CNetClient>.Instance.Nickname = CLocalization.Get("script_name_guest", false);
               CSingleton<CNetClient>.Instance.GoogleName = CSingleton<CNetClient>.Instance.Nickname;
            }
            EnableGoogleLoginButton(false);
         }
      }
      
      // Whichever branch ran, the lobby's player name and profile image are refreshed if a lobby
      // UI exists.
      CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
      if (fileControl.LobbyUI != null) {
         fileControl.LobbyUI.EditUILabelText("txt_player_name", CSingleton<CNetClient>.Instance.Nickname, null);
         fileControl.LobbyUI.ResetProfileImage("img_player_profile");
      }
   }

   void EH_BTN_LANGUAGE() {
      // The language picked in the popup list is loaded, kept in the options and saved.
      UIPopupList popupUIPopuplist = (UIPopupList)m_ui.GetUI("popup_option(Clone)").GetComponentInChildren(typeof(UIPopupList));
      // CurrentLanguage is read back after Load instead of copying the list value, so the stored
      // option matches what CLocalization reports.
      CLocalization.Load(popupUIPopuplist.value);
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      optionControl.m_strLanguage = CLocalization.CurrentLanguage;
      CFileControl fcFile = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
      fcFile.SaveFile();
   }

   /// <summary>
   /// Flips eSound, applies it through SetSound, then repaints. Nothing is saved here; the file is
   /// written when the popup closes.
   /// </summary>
   void EH_BTN_MUSIC() {
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      if (optionControl.eSound == COptionControl.E_SOUND.SOUND_ON) {
         optionControl.eSound = COptionControl.E_SOUND.SOUND_OFF;
         optionControl.SetSound();

         m_ui.SetUISpriteColor("Background_music", OFF_COLOR);
         m_ui.EditUILabelText("txt_music", "OFF", null);
      }
      else {
         optionControl.eSound = COptionControl.E_SOUND.SOUND_ON;
         optionControl.SetSound();

         m_ui.SetUISpriteColor("Background_music", ON_COLOR);
         m_ui.EditUILabelText("txt_music", "ON", null);
      }
   }

   /// <summary>
   /// Same pattern as music for eFX, applied through SetFX.
   /// </summary>
   void EH_BTN_SFX() {
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      if (optionControl.eFX == COptionControl.E_FX.FX_ON) {
         optionControl.eFX = COptionControl.E_FX.FX_OFF;
         optionControl.SetFX();

         m_ui.SetUISpriteColor("Background_SFX", OFF_COLOR);
         m_ui.EditUILabelText("txt_SFX", "OFF", null);
      }
      else {
         optionControl.eFX = COptionControl.E_FX.FX_ON;
         optionControl.SetFX();

         m_ui.SetUISpriteColor("Background_SFX", ON_COLOR);
         m_ui.EditUILabelText("txt_SFX", "ON", null);
      }
   }

   /// <summary>
   /// Logs out of Facebook when bFacebookLogin is set and logs in otherwise.
   /// </summary>
   void EH_BTN_FACEBOOK() {
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      if (optionControl.bFacebookLogin) 
         CSoomlaManager.Instance.SoomlaLogoutFacebook();
      else 
         CSoomlaManager.Instance.SoomlaLoginFacebook();
   }

   /// <summary>
   /// Maps strLanguage to a three-letter code for the help page, defaulting to "eng". For example
   /// "German" gives "ger", while "Korean" matches no case and stays "eng". The page is opened with
   /// the user id and that code as query values.
   /// </summary>
   void EH_BTN_QnA() {
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      string strLanguage = "eng";
      switch (optionControl.strLanguage) {
         case "Spanish":
               strLanguage = "spa";
               break;
         case "German":
               strLanguage = "ger";
               break;
         case "French":
               strLanguage = "fra";
               break;
      }


      Application.OpenURL("http://support.example/help/?q="+ CSingleton<CNetClient>.Instance.UserID + "&lng=" + strLanguage);
   }
   
   /// <summary>
   /// Only the enum and its display change here; unlike music and effects there is no apply call,
   /// and saving happens on close.
   /// </summary>
   void EH_BTN_VIBRATION()
   {
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      if (optionControl.eVibrate == COptionControl.E_VIBRATE.VIBRATE_ON)
      {
         optionControl.eVibrate = COptionControl.E_VIBRATE.VIBRATE_OFF;
         
         m_ui.SetUISpriteColor("Background_vibration", OFF_COLOR);
         m_ui.EditUILabelText("Label_vibration", "OFF", null);
      }
      else
      {
         optionControl.eVibrate = COptionControl.E_VIBRATE.VIBRATE_ON;

         m_ui.SetUISpriteColor("Background_vibration", ON_COLOR);
         m_ui.EditUILabelText("Label_vibration", "ON", null);
      }
      
   }
   
   /// <summary>
   /// Shows the coupon panel inside the options popup and links its close and OK buttons; the links
   /// are reapplied on every open.
   /// </summary>
   void EH_BTN_GIFT_COUPON()
	{
	   m_ui.EditButtonLinkScript("Btt_Close_coupon", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_Close_coupon", "EH_BTN_GIFT_COUPON_CLOSE", UIButtonMessage.Trigger.OnClick);
      m_ui.ActiveUI("popup_option_panel_coupon", true, true);
      m_ui.EditUILabelText("popup_txt_help_coupon", null, "script_kakao_input_coupon");

		m_ui.EditButtonLinkScript("Btt_coupon_ok", this, UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkFunction("Btt_coupon_ok", "EH_BTN_COUPON_INPUT_OK", UIButtonMessage.Trigger.OnClick);
   }

   /// <summary>
   /// Drops any message popup, then hides the coupon panel.
   /// </summary>
   void EH_BTN_GIFT_COUPON_CLOSE()
   {
      RemovePopup();
		m_ui.ActiveUI("popup_option_panel_coupon", false, true);
	}
   
	/// <summary>
	/// Closing always saves the file, and this is how toggles made in the popup are persisted.
	/// </summary>
	void EH_BTN_CLOSE() {
      m_ui.RemovePopupUI();
      CFileControl fcFile = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
      fcFile.SaveFile();
   }
	void EH_BTN_COUPON_INPUT_OK()
	{
		// coupon 
		m_ui.ActiveUI("popup_option_panel_coupon", false, true);

		// An empty entry or a lone "|" is rejected with a prompt to enter a coupon. The panel is
		// already hidden at that point.
		string strCoupon = m_ui.GetUILabelText("UILabel_Coupon").Trim();
		if(strCoupon == string.Empty || strCoupon == null || strCoupon == "|")
		{
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_input_coupon", false), null, "RemovePopupUI", m_ui);	
		}
		else
		{			
			// The input is cleared before sending, so reopening the panel starts blank.
			m_ui.EditUILabelText(m_ui.GetUI("UILabel_Coupon").name, string.Empty,null);	
			CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);					
			client.SendC_GS_KAKAO_GIFT_COUPON(strCoupon);
				
			// Shows a waiting popup and starts the WaitForCloseEmpty coroutine on the CUI with the
			// argument 10.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", m_ui);
			m_ui.StartCoroutine("WaitForCloseEmpty", 10);			
		}
	
	}

   // Login UI¿¡¼­ Control º¯¼öÀÇ ¼ÂÆÃ ÈÄ ´Ù½Ã ¼ÂÆÃ
   public void EnableGoogleLoginButton(bool bEnable) {
      // Sets bGoogleSignin and repaints only if the popup has been shown. The file is saved in
      // every case, so calls from the login flow persist state even without the popup.
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);

      if (bEnable) {
         optionControl.bGoogleSignin = true;
         if (m_ui != null) {

            m_ui.SetUISpriteColor("Background_google_signin", ON_COLOR);
            m_ui.EditUILabelText("txt_google_signin", null, "script_option_connect");
         }
      }
      else {
         optionControl.bGoogleSignin = false;
         if (m_ui != null) {
            m_ui.SetUISpriteColor("Background_google_signin", OFF_COLOR);
            m_ui.EditUILabelText("txt_google_signin", null, "script_option_disconnect");
         }
      }

      fileControl.SaveFile();
   }
   /// <summary>
   /// Mirrors the Google version for bFacebookLogin. It writes to txt_facebook, the label
   /// ShowOptionPopup fills with coupon text, so a call while the popup is open replaces that
   /// label.
   /// </summary>
   public void EnableFacebookLoginButton(bool bEnable) {
      COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
      CFileControl fileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
         
      if (bEnable) {
         optionControl.bFacebookLogin = true;
         if (m_ui != null) {
            m_ui.SetUISpriteColor("Background_facebook", ON_COLOR);
            m_ui.EditUILabelText("txt_facebook", null, "script_option_connect");
         }
      }
      else {
         optionControl.bFacebookLogin = false;
         if (m_ui != null) {
            m_ui.SetUISpriteColor("Background_facebook", OFF_COLOR);
            m_ui.EditUILabelText("txt_facebook", null, "script_option_disconnect");
         }
      }

      fileControl.SaveFile();
   }

	/// <summary>
	/// With Google signed in, opens the account panel and links its close, logout and withdrawal
	/// buttons. Otherwise it shows the same restart confirmation as EH_BTN_GOOGLE_SIGNIN.
	/// </summary>
	public void EH_BTN_KAKAO()
	{
		COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
	    if (optionControl.bGoogleSignin)
	    {
	        m_ui.ActiveUI(("popup_option_panel_kakao"), true, true);
		        m_ui.EditButtonLinkScript("Btt_Close_kakao", this, UIButtonMessage.Trigger.OnClick);
		        m_ui.EditButtonLinkFunction("Btt_Close_kakao", "EH_BTN_KAKAO_CLOSE", UIButtonMessage.Trigger.OnClick);
		       
	        m_ui.EditButtonLinkScript("Btt_kakao_logout", this, UIButtonMessage.Trigger.OnClick);
	        m_ui.EditButtonLinkFunction("Btt_kakao_logout", "EH_BTN_KAKAO_LOGOUT", UIButtonMessage.Trigger.OnClick);
	        m_ui.EditUILabelText("Label_kakao_logout", null, "script_kakao_logout");
	
	        m_ui.EditButtonLinkScript("Btt_kakao_secession", this, UIButtonMessage.Trigger.OnClick);
	        m_ui.EditButtonLinkFunction("Btt_kakao_secession", "EH_BTN_KAKAO_SECESSION", UIButtonMessage.Trigger.OnClick);
	        m_ui.EditUILabelText("Label_kakao_secession", null, "script_kakao_disaccount");
	    }
	    else
	    {	
	        string strScript = CLocalization.Get("script_login_manage_restart", false);
	        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(strScript, null, "OnManageRestart", "RemovePopupUI", m_ui);
	        m_ui.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick);
	    }
	
	}

   /// <summary>
   /// Drops any message popup, then hides the account panel.
   /// </summary>
   public void EH_BTN_KAKAO_CLOSE() {
      RemovePopup();
      m_ui.ActiveUI("popup_option_panel_kakao", false, true);
   }

	/// <summary>
	/// Logout is asynchronous, and exactly one of the two callbacks below is expected to report the
	/// result.
	/// </summary>
	public void EH_BTN_KAKAO_LOGOUT()
	{
		KakaoNativeExtension.Instance.Logout ( onLogoutComplete, onLogoutError );
	}

   /// <summary>
   /// Tags the logout button with "kakaoLogout" and passes it to ReStartGame.
   /// </summary>
   void onLogoutComplete()
   {		
		m_ui.SetUIData("Btt_kakao_logout", "kakaoLogout", UIButtonMessage.Trigger.OnClick );
		m_ui.ReStartGame( m_ui.GetUI("Btt_kakao_logout").gameObject );
   }

	void onLogoutError(string errorCode, string errorMessage)
	{
		// Shows only a localized failure notice; the error code and message are not displayed.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_logout_fail", false), null, "RemovePopupUI", m_ui);
	}
   
	/// <summary>
	/// Withdrawal needs two confirmations. Both OK and No are retargeted here with explicit
	/// function names, so OK leads to EH_BTN_KAKAO_SECESSION_OK and No to RemovePopup.
	/// </summary>
	void EH_BTN_KAKAO_SECESSION()
	{
      RemovePopup();
      m_ui.ActiveUI("popup_option_panel_kakao", false, true);
		
      CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(CLocalization.Get("script_kakao_disaccount_msg", false), null, "EH_BTN_KAKAO_SECESSION_OK", "RemovePopup", m_ui);
      m_ui.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick);
		m_ui.EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + CDefine.PopupSuffix, "EH_BTN_KAKAO_SECESSION_OK", UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkScript("Btt_popup_set_ok_no_no" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick);
		m_ui.EditButtonLinkFunction("Btt_popup_set_ok_no_no" + CDefine.PopupSuffix, "RemovePopup", UIButtonMessage.Trigger.OnClick);	
	}

	/// <summary>
	/// The second confirmation's OK leads to EH_btn_Unregister, which performs the actual
	/// unregistration.
	/// </summary>
	void EH_BTN_KAKAO_SECESSION_OK()
	{
      RemovePopup();
      CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(CLocalization.Get("script_kakao_disaccount_msg2", false), null, "EH_btn_Unregister", "RemovePopup", m_ui); 
      m_ui.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick );
		m_ui.EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + CDefine.PopupSuffix, "EH_btn_Unregister", UIButtonMessage.Trigger.OnClick);
      m_ui.EditButtonLinkScript("Btt_popup_set_ok_no_no" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick);
		m_ui.EditButtonLinkFunction("Btt_popup_set_ok_no_no" + CDefine.PopupSuffix, "RemovePopup", UIButtonMessage.Trigger.OnClick);	
	}

	/// <summary>
	/// Clears the confirmation, then starts the asynchronous unregistration.
	/// </summary>
	void EH_btn_Unregister()
	{
      RemovePopup();
		KakaoNativeExtension.Instance.Unregister(onUnregisterComplete, onUnregisterError);
	}

   /// <summary>
   /// After unregistering, informs the game server and shows a success popup whose OK triggers
   /// ReStartGame with "kakaoLogout", then logs out. The restart comes from that popup's OK rather
   /// than from the logout callbacks.
   /// </summary>
   void onUnregisterComplete()
   {
      // Blue Server Á¦°Å
      CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
      client.SendC_GS_DIS_ACCOUNT_REGIST();
		this.RemovePopup();
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_disaccount_success", false), "kakaoLogout", "ReStartGame", m_ui);
		
		KakaoNativeExtension.Instance.Logout ( onUnregisterLogoutComplete, onUnregisterLogoutError );
   }

	void onUnregisterError(string errorCode, string errorMessage)
	{
		RemovePopup();
      // The error code and message are appended straight after the localized failure text.
      CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_disaccount_fail", false) + errorCode + errorMessage, null, "RemovePopup", m_ui);
      m_ui.EditButtonLinkScript("Btt_popup_set_ok" + CDefine.PopupSuffix, this, UIButtonMessage.Trigger.OnClick );
      m_ui.EditButtonLinkFunction("Btt_popup_set_ok" + CDefine.PopupSuffix, "RemovePopup", UIButtonMessage.Trigger.OnClick);
	}

   void onUnregisterLogoutComplete()
   {
   }

	void onUnregisterLogoutError(string errorCode, string errorMessage)
	{
   }
   
   /// <summary>
   /// Removes both message popup kinds by their clone names. It is called before new messages open
   /// and when panels close.
   /// </summary>
   void RemovePopup() {
      m_ui.RemovePopupUI("popup_set_ok(Clone)");
      m_ui.RemovePopupUI("popup_set_ok_no(Clone)");
   }
}
