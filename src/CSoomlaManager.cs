/*
 * Runs the Facebook image-share flow for the game. A persistent component sets up the SDK and logs
 * in. It captures the screen to a PNG at mPathScreenShot, uploads that file with a form POST, and
 * posts a feed story using the links the server sends back. The screenshot coroutines must finish
 * writing the file before SoomlaUploadImage reads it. Results go back to the file-control UI
 * through ShareImageCallback. m_bFeedShareReq links FBUpdateStory, the pause handler and the
 * 10-second timeout check, which shows a retry prompt only if the flag is still set when the timer
 * ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Facebook.Unity;

public class CSoomlaManager : MonoBehaviour
{
	#region Singleton
	
	/// <summary>
	/// The screenshot coroutines write to this path and SoomlaUploadImage reads from it, so each
	/// new capture replaces the previous image.
	/// </summary>
	public static string mPathScreenShot = Application.persistentDataPath + "/SHARE_IMG.png";
	
	private static CSoomlaManager instance;
	/// <summary>
	/// Uses a CSoomlaManager already in the scene, or else creates a GameObject to host one, so
	/// callers never get null.
	/// </summary>
	public static CSoomlaManager Instance {
		get {
			if( null == instance ) {
				instance = GameObject.FindObjectOfType(typeof(CSoomlaManager)) as CSoomlaManager;
				if( null == instance ) {
					instance = new GameObject("CSoomlaManager").AddComponent <CSoomlaManager> ();
				}
			}
			return instance;
		}
	}
	public static CSoomlaManager sInstance { get { return Instance; } }
	#endregion
	
	/// <summary>
	/// Set by SoomlaShareImage and passed back unchanged in every ShareImageCallback, so the UI can
	/// tell which kind of share finished.
	/// </summary>
	public int m_iShareFacebookType;
	public string m_strMessage;
	public string m_strTitle;

	/// <summary>
	/// Set once a feed dialog has been opened. It is cleared either by a pause or resume or by the
	/// timeout check, whichever runs first.
	/// </summary>
	public bool m_bFeedShareReq;

	public string m_strImageURL = string.Empty; 
	public string m_strLinkAndroid = string.Empty; 
	public string m_strLinkIOS = string.Empty; 
	
	void Awake ()
	{
		// Keeps this object across scene loads, so the cached Instance and any running share
		// coroutines survive a scene change.
		CSoomlaManager.DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start ()
	{
		// Only picks the small Android indicator style; it does not show an indicator.
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
	}

	void OnApplicationPause(bool pause)
	{
		Debug.Log ("FB:OnApplicationPause():" + pause.ToString ());
		// Opening the share dialog usually pauses or resumes the app. Clearing the flag here
		// closes the waiting popup and stops WaitForNetworkChecking from later showing the retry
		// prompt.
		if ( m_bFeedShareReq ) {
			CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			FileManager._ui.EH_btn_popup_empty();
			m_bFeedShareReq		= false;
		}
	}

	public string NGUIPopupSetOk(string strContents, object data, string strFunction, CUI _target)
	{
		// Sets the shared serial to a fixed value, so the popup name is always the same. A second
		// call while that popup is still open only returns its name.
		CDefine.popupSerial = 9999;
		string _popupName		= "popup_set_ok(Clone)" + CDefine.popupSerial;

		if( _target.GetUI( _popupName ) == null )
		{
			GameObject _ui				= (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
			// The label and button names below get the serial as a suffix, so they match the
			// controls of the instance just added.
			_target.AddDynamicUI(_ui.transform, "Anchor", CDefine.popupSerial.ToString ());
			_target.EditUILabelText("txt_popup_set_ok_contents" + CDefine.popupSerial, strContents, null);
			_target.SetUIData("Btt_popup_set_ok" + CDefine.popupSerial, data, UIButtonMessage.Trigger.OnClick );
			_target.EditButtonLinkScript("Btt_popup_set_ok" + CDefine.popupSerial, _target, UIButtonMessage.Trigger.OnClick);
			_target.EditButtonLinkFunction("Btt_popup_set_ok" + CDefine.popupSerial, strFunction, UIButtonMessage.Trigger.OnClick );
			_target.AddPopupUI( _popupName );
			_target.ActiveUI(_popupName, true, true);
			
			Component _popup		= _target.GetUI(_popupName);
			Vector3 _pos		= _popup.gameObject.transform.localPosition;
			// Moves the popup 10 units along z from where it was placed.
			_pos.z				-= 10.0f;
			_target.SetLocalPosition(_popupName, _pos, null);
		}	
		return _popupName;
	}

	//CreateFacebook
	public void FacebookInit()
	{
		// Initialises the SDK once. Later calls only log an app activation.
		if (!FB.IsInitialized)
		{
			FB.Init(this.OnFBInitComplete, this.OnFBInitFail, null);
		}
		else {
			FB.ActivateApp();
		}
	}

	public void OnFBInitComplete()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}
	
	public void OnFBInitFail(bool game)
	{
		CDefine.Log("Is game showing? " + game);
	}

	public void SoomlaLoginFacebook() 
	{
		var perms = new List<string>() { "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions(perms, this.FBAuthCallback);
	}
	
	public void FBAuthCallback(ILoginResult result) 
	{
		// The share-reward button is turned back on whatever the login result is.
		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		FileManager._ui.ActiveShareRewardButton(true);
		
		if (FB.IsLoggedIn) {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			Debug.Log(aToken.UserId);
			OptionManager.Instance.EnableFacebookLoginButton(true);
		} else {
			OptionManager.Instance.EnableFacebookLoginButton(false);
		}
	}

	public void SoomlaLogoutFacebook() {
		FB.LogOut();
		OptionManager.Instance.EnableFacebookLoginButton(false);
		
		CFileControl 	FileManager		= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		string strTmDisconnect 			= CLocalization.Get( "script_disconnect", false );
		strTmDisconnect					= strTmDisconnect.Replace("%1", CLocalization.Get( "script_txt_facebook_login", false ) );
		
		NGUIPopupSetOk(strTmDisconnect, string.Empty, "RemovePopupUI", FileManager._ui);
	}

	public void SoomlaShareImage(string strTitle, string strMessage, int iFacebookType)
	{
		m_iShareFacebookType	= iFacebookType;
		m_strTitle 				= strTitle;
		
		// Uploads using the stored title and message fields with an empty third argument. Upload
		// starts login instead if the user is not logged in.
		SoomlaUploadImage(
			m_strTitle,
			m_strMessage,
			string.Empty );
	}

	
	protected IEnumerator WaitForCloseEmptyFeed( float delay ) {
		yield return new WaitForSeconds(delay);
		
		CFileControl 			FileManager		= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		FileManager._ui.EH_btn_popup_empty();
	}

	/// <summary>
	/// Waits the given delay, then starts either the letterboxed capture or the plain cropped
	/// capture as a separate coroutine.
	/// </summary>
	public IEnumerator SoomlaTakeScreenshotDelay(float delay, string pauseUI = null, bool isResize = true)
	{
		yield return new WaitForSeconds(delay);

		if( isResize )
			StartCoroutine(SoomlaTakeScreenshot( pauseUI ));
		else
			StartCoroutine(SoomlaTakeScreenshotNoResize( pauseUI ));
	}
	
	public IEnumerator SoomlaTakeScreenshotNoResize(string pauseUI = null)
	{
		// Hides the named UI before the frame finishes, so it is left out of the capture. It is
		// shown again after the file is written.
		if( !string.IsNullOrEmpty(pauseUI) )
		{
			CFileControl PauseFileManager = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			PauseFileManager._ui.ActiveUI(pauseUI, false, false);
		}

		// ReadPixels has to run after rendering, so the capture waits for the end of the frame.
		yield return new WaitForEndOfFrame();

		// For example, with a 1280x720 design size and a 1080-pixel-tall screen, iWidth is 1920.
		int iHeight		= Screen.height;
		// Crops the centre of the screen to the CDefine.UI_DESIGN_SIZE aspect at full height.
		int iWidth		= (int) ((iHeight * CDefine.UI_DESIGN_SIZE.x) / CDefine.UI_DESIGN_SIZE.y);

		Texture2D tex	= new Texture2D(iWidth, iHeight, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect( (Screen.width-iWidth) / 2f , 0, iWidth, iHeight), 0, 0, false);
		tex.Apply(false);

		// Resizes the crop to 1050x630 whatever the screen size is.
		Texture2D scaledTex		= ScaleTexture(tex, 1050, 630);

		File.WriteAllBytes(CSoomlaManager.mPathScreenShot, scaledTex.EncodeToPNG());

		// The textures are destroyed straight away, so no full-screen textures build up between
		// captures.
		DestroyImmediate(scaledTex);
		DestroyImmediate(tex);
			
		if( !string.IsNullOrEmpty(pauseUI) )
		{
			CFileControl PauseFileManager = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			PauseFileManager._ui.ActiveUI(pauseUI, true, false);		
		}
	}

	public IEnumerator SoomlaTakeScreenshot(string pauseUI = null)
	{
		if( !string.IsNullOrEmpty(pauseUI) )
		{
			CFileControl PauseFileManager = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			PauseFileManager._ui.ActiveUI(pauseUI, false, false);
		}
        yield return new WaitForEndOfFrame();

		int iHeight		= Screen.height;
		int iWidth		= (int) ((iHeight * CDefine.UI_DESIGN_SIZE.x) / CDefine.UI_DESIGN_SIZE.y);
		// Produces a 1.91:1 canvas at screen height. For example, a height of 1080 gives a width
		// of 2062.
		int iWidthNew	= (int) ( iHeight * 1.91f );

		Texture2D tex	= new Texture2D(iWidthNew, iHeight, TextureFormat.RGB24, false);
		// The canvas is filled with black first, so the area outside the centred crop becomes
		// black bars.
		SetBlack(tex);
		// Copies the design-aspect crop into the middle of the wider canvas, offset by half the
		// width difference.
		tex.ReadPixels(new Rect( (Screen.width-iWidth) / 2f , 0, iWidth, iHeight), (iWidthNew-iWidth) / 2, 0, false);
		tex.Apply(false);

		// 1200x630 is close to the canvas's 1.91 ratio, so the scaling barely distorts the image.
		Texture2D scaledTex		= ScaleTexture(tex, 1200, 630);

		File.WriteAllBytes(CSoomlaManager.mPathScreenShot, scaledTex.EncodeToPNG());

		DestroyImmediate(scaledTex);
		DestroyImmediate(tex);
			
		if( !string.IsNullOrEmpty(pauseUI) )
		{
			CFileControl PauseFileManager = (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			PauseFileManager._ui.ActiveUI(pauseUI, true, false);		
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
    }

	public void ScreenshotDestroy()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	private void SetBlack(Texture2D texture)
	{
		// Sets every pixel one at a time and then uploads the whole texture once with Apply.
		for (int y = 0; y < texture.height; y++)
		{
			for (int x = 0; x < texture.width; x++)
			{
				texture.SetPixel(x, y, Color.black);
            }
		}
		
		texture.Apply(false);
	}
	
	private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		// Returns a new texture that the caller must destroy. Both capture coroutines call
		// DestroyImmediate on it.
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
		// Sampling uses j/width and i/height, which runs from 0 up to just under 1.

		for (int i=0;i<result.height;++i)
		{
			for (int j=0;j<result.width;++j)
			{
				// Each output pixel is sampled bilinearly at its matching fractional position in
				// the source texture.
				Color newColor = source.GetPixelBilinear((float)j/result.width, (float)i/result.height);
				result.SetPixel(j, i, newColor);
			}
		}
		
		result.Apply(false);
		
		return result;
    }
	
	private IEnumerator HandleWWWRequest(string url, WWWForm form, System.Action<WWW> onSuccess, System.Action<string> onError) {
		
		// The using block disposes the request after the callback returns, so callbacks must read
		// request.text before they return.
		using (WWW request = new WWW(url, form)) {
			
			yield return request;
			
			// An empty or null error string is treated as success. Any other value goes to
			// onError.
			if(string.IsNullOrEmpty(request.error)) {
				
				onSuccess(request);
				
			} else {
				
				onError(request.error);
				
			}
			
		}
		
	}
	
	public void SoomlaUploadImage(string strTitle, string strMessage, string eff = "") {

		// If the user is not logged in, login starts and no upload happens. The login callback
		// here does not start the upload again.
		if( !FB.IsLoggedIn) 
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			
			SoomlaLoginFacebook();
			return;
		}

		// File.ReadAllBytes throws if no screenshot has been written to mPathScreenShot yet.
		byte[] _bytes 		= File.ReadAllBytes( CSoomlaManager.mPathScreenShot );

		string strGUID 		= (CSingleton<CClient>.Instance.m_Player.m_Index - 1310230000000000).ToString();
		int iUnixSeconds 		= (int)(System.DateTime.Now - new System.DateTime (1970, 01, 01, 0, 0, 0, 0)).TotalSeconds;
		// The name is the offset player index followed by the seconds count. For example, "42" and
		// 1234567 give "421234567.png".
		string strFileName	= strGUID + iUnixSeconds.ToString() + ".png";

		WWWForm wwwForm 	= new WWWForm();

		wwwForm.AddBinaryData("file", _bytes, strFileName  , "image/png");

		StartCoroutine(HandleWWWRequest("http://upload.example/api/fileup/upload.php", wwwForm, (request) => {
			// The reply is split on "__sep__" into an image URL, an Android link and an iOS link,
			// in that order. Any part that is missing keeps its value from an earlier upload.
			string[] strParts = request.text.Split(new string[] {"__sep__"}, System.StringSplitOptions.None);
			if( strParts.Length > 0 )
				m_strImageURL = strParts[0];
			if( strParts.Length > 1 )
				m_strLinkAndroid = strParts[1];
			if( strParts.Length > 2 )
				m_strLinkIOS = strParts[2];

			string _strLink	= m_strLinkAndroid;
				
			// Only the Android link is posted. An empty or relative link or image URL fails the
			// upload as an error reply does.
			System.Uri link, image;
			if( !System.Uri.TryCreate(_strLink, System.UriKind.Absolute, out link) || !System.Uri.TryCreate(m_strImageURL, System.UriKind.Absolute, out image) )
			{
				CFileControl 			FileManager		= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
				NGUIPopupSetOk( CLocalization.Get( "script_facebook_check_network", false ), string.Empty, "UploadImageFailed", FileManager._ui );
				return;
			}
			// This passes the title as the story label and the fixed string as its title.
			FBUpdateStory(strMessage, strTitle, "[4Story M]", link, image);
		} , (error) => 
		{
			CFileControl 			FileManager		= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
			NGUIPopupSetOk( CLocalization.Get( "script_facebook_check_network", false ), string.Empty, "UploadImageFailed", FileManager._ui );
		}));
		
		_bytes			= null;
		wwwForm			= null;
		
	}

	
	public void FBUpdateStory(string msg, string labelStr, string titleStr, System.Uri link, System.Uri imageUri) 
	{
		// FeedShare opens the share dialog. The result comes back later through
		// FBUpdateStoryCallback.
		FB.FeedShare(
			string.Empty, 
			link, 
			labelStr, 
			titleStr, 
			msg, 
			imageUri, 
			string.Empty,
			this.FBUpdateStoryCallback);
		
		m_bFeedShareReq						= true;

		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		// The waiting popup stays up until the pause handler or the timeout check closes it.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty( "script_const_waitting_for_reply", FileManager._ui );

		// Started by name, with a 10-second delay.
		StartCoroutine("WaitForNetworkChecking", 10 );
		
	}
	
	private IEnumerator WaitForNetworkChecking( float delay )
	{
		yield return new WaitForSeconds(delay);

		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		// The waiting popup is closed whatever happened.
		FileManager._ui.EH_btn_popup_empty();
		
		// If the flag is still set, there was no pause or resume after the dialog opened, so the
		// user is offered FBShareCancel or FBShareRetry.
		if ( m_bFeedShareReq ) 
		{
			string strMessage	= CLocalization.Get("script_check_internet", false);
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo( strMessage, null, "FBShareCancel", "FBShareRetry", FileManager._ui );
			// Both buttons are relinked to this component, so their handler names resolve to the
			// private methods here. Their names use CDefine.popupSerial as it stands after
			// NGUIPopupSetOkNo returns.
			FileManager._ui.EditButtonLinkScript( "Btt_popup_set_ok_no_ok" + CDefine.popupSerial, this, UIButtonMessage.Trigger.OnClick );
			FileManager._ui.EditButtonLinkScript( "Btt_popup_set_ok_no_no" + CDefine.popupSerial, this, UIButtonMessage.Trigger.OnClick );
			FileManager._ui.EditUILabelText( "txt_ok_popup_ok" + CDefine.popupSerial, null, "script_check_internet_retry" );
			m_bFeedShareReq		= false;
		}
	}

	private void FBShareCancel()
	{
		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		// Closes the share result and reward popups by name, then two more popups, then runs the
		// share-reward processing.
		FileManager._ui.RemovePopupUI("popup_share_result(Clone)");
		FileManager._ui.RemovePopupUI("popup_share_reward(Clone)");
		FileManager._ui.RemovePopupUI();
		FileManager._ui.RemovePopupUI();
		FileManager._ui.onProcessGS_C_SHARE_REWARD();
	}
	
	private void FBShareRetry()
	{
		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		FileManager._ui.RemovePopupUI();
		// Closes one popup and reports the share as cancelled.
		onSocialActionCancelled();
	}

	public void FBUpdateStoryCallback (IShareResult result)
	{
		// A share only counts as successful when there is a non-empty PostId. A null result, a
		// cancel or an error are all reported as cancelled.
		if ( result != null && !string.IsNullOrEmpty(result.PostId) )
		{
			onSocialActionFinished();
		}else{
			onSocialActionCancelled();
		}
	}

	
	public void onSocialActionFinished()
	{
		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		
		// Success is sent as the string "TRUE" with no error text, and then unused assets are
		// released.
		FileManager._ui.ShareImageCallback("TRUE", string.Empty, m_iShareFacebookType);
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void onSocialActionCancelled()
	{
		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		
		FileManager._ui.ShareImageCallback("FALSE", string.Empty, m_iShareFacebookType);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void onSocialActionFailed(string strErrMsg)
	{
		CFileControl 	FileManager	= (CFileControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_FILE_CONTROL );
		// Unlike a cancel, a failure passes its error message on to the UI.
		FileManager._ui.ShareImageCallback("FALSE", strErrMsg, m_iShareFacebookType );
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	void Update ()
	{
	}
}
