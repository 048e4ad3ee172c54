/*
 * CUI is the shared MonoBehaviour base for scene UIs. InitUI scans every child component of
 * m_goUIRoot, indexes the relevant ones by GameObject name into type-specific dictionaries,
 * attaches localization data, points button messages at this object, and caches the four network
 * clients. UpdatePacket then takes at most one post-processed packet from each client per call and
 * passes it to the global CGlobalUI parser (game and PVP only) and to the virtual
 * NetworkMessageParser overloads that derived UIs override. A chat window is attached at the end
 * of InitUI. Lines typed into it that start with slash commands become admin packets on the game
 * client. OnDestroy empties and nulls every dictionary, so no lookup may run on an instance after
 * it is destroyed.
 */
using CooNetwork;
using ICSharpCode.SharpZipLib.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
    /// <summary>
    /// Static, so the timestamp is shared by every CUI instance. It records when a new chat line
    /// was last shown, and UpdateChatText hides the chat list once 3 seconds have passed since
    /// then.
    /// </summary>
    private static float _lastChatDisplayTime = 0.0f;

    #region Variable of Components

    /// <summary>
    /// Scene-load operation owned by this UI. LoadFromFileControl reaches it through the file
    /// control's registered UI and sets allowSceneActivation on it to let the pending scene
    /// activate.
    /// </summary>
    protected AsyncOperation _asyncOperation = null;
    // 가챠아이템 관련
    public List<cShopGachaItem> m_lstGachaItem = new List<cShopGachaItem>();
    public float m_fGachaItemTime = 0.0f;
    public string m_strGachaPrefab = String.Empty;

    #region 영웅 관련
    protected Dictionary<string, float> _hero_timeStop = new Dictionary<string, float>();
    #endregion

    protected string _console_stringCommand = string.Empty;

    protected string _langPath = string.Empty;

    /// <summary>
    /// Root whose children InitUI indexes. When it is null, InitUI only caches clients and resets
    /// the time scale, and indexes nothing.
    /// </summary>
    public GameObject m_goUIRoot = null;
    /// <summary>
    /// Root scanned by Init3DUI. Its components share _components and _animations with the 2D root,
    /// so names must not clash across the two.
    /// </summary>
    public GameObject m_go3DUIRoot = null;
    /// <summary>
    /// Client handles are filled by InitUI and SetClient. Each Update*Packet method returns early
    /// while its handle is null.
    /// </summary>
    GameServer.CGameClient _ClientGame;
    PVPServer.CPVPClient _ClientPVP;
    VersionServer.CVersionClient _ClientVersion;
    ChatServer.CChatClient _ClientChat;
    

    // Component Setting
    protected Dictionary<string, Component> _components = new Dictionary<string, Component>();
    protected Component _target = null;

    protected Dictionary<string, UIButton> _button = new Dictionary<string, UIButton>();
    protected UIButton _button_target = null;

    protected Dictionary<string, UIJoystick> _joystick = new Dictionary<string, UIJoystick>();
    protected UIJoystick _joystick_target = null;

    protected Dictionary<string, UIDraggablePanel> _uiDraggablePanel = new Dictionary<string, UIDraggablePanel>();
    protected UIDraggablePanel _uiDraggablePanel_target = null;

    /// <summary>
    /// Two-level index: GameObject name, then trigger, then the single UIButtonMessage kept for
    /// that pair.
    /// </summary>
    protected Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> _uiButtonMessages = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>>();
    protected UIButtonMessage _uiButtonMessage_target = null;

    // Animation Setting
    protected Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();
    protected Animation _animation_target = null;


    // UIEffect Setting
    public bool m_bFreeOdin = false;
    /// <summary>
    /// Each effect dictionary below is paired with a list of names. ClearUIEffect empties the
    /// rotating, moving, impact and fade sets, and OnDestroy nulls both halves of each pair
    /// afterwards.
    /// </summary>
    protected List<CAnimationUI> _animationList = new List<CAnimationUI>();
    protected Dictionary<string, CFadeUI> _fadeUI = new Dictionary<string, CFadeUI>();
    protected List<string> _fadeListDestroy = new List<string>();

    protected Dictionary<string, CImpactUI> _impactUI = new Dictionary<string, CImpactUI>();
    protected List<string> _impactListDestroy = new List<string>();

    protected Dictionary<string, CMovingUI> _movingUI = new Dictionary<string, CMovingUI>();
    protected List<string> _movingListDestroy = new List<string>();

    protected Dictionary<string, CRotatingUI> _rotatingUI = new Dictionary<string, CRotatingUI>();
    protected List<string> _rotatingListDestroy = new List<string>();

    protected Dictionary<string, CUISpriteFillAmount> _spriteFillAmountList = new Dictionary<string, CUISpriteFillAmount>();
    protected List<string> _spriteFillAmountListDestroy = new List<string>();

    protected Dictionary<string, CActiveUI> _activeUI = new Dictionary<string, CActiveUI>();
    protected List<string> _activeListDestroy = new List<string>();

    /// <summary>
    /// Textures keyed by name. They are released through ClearTexture2D in OnDestroy before the
    /// field is nulled.
    /// </summary>
    protected Dictionary<string, Texture2D> _profileUI = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Kept in step with _components: when a Transform placeholder is replaced, its original info
    /// is removed and recorded again for the new component.
    /// </summary>
    protected Dictionary<string, COriginalUIInfo> _originalUIInfo = new Dictionary<string, COriginalUIInfo>();

    protected List<string> _destroyEntireChildParticle = new List<string>();

    // Network
    protected DateTime _packetRequestLastTime;
    protected int _packetRequestCount;

    protected bool m_bGameEventPacketCount;
    protected bool m_bGameEventMovePacketCount;

    protected int _sendCount;
    protected int _sendMoveCount;
    protected int _recvCount;
    protected int _recvMoveCount;

    /// <summary>
    /// Full chat label text as last processed. Empty means nothing has been processed yet, and
    /// UpdateChatText then reads the first line instead of searching for the last newline.
    /// </summary>
    private string _lastDisplayChat = string.Empty;
	#endregion
	
	#region MonoBehaviour Functions

    /// <summary>
    /// Unsubscribes first, then runs each Clear helper before nulling the field it works on,
    /// because the helpers dereference those fields. Any call into these helpers after this point
    /// would throw NullReferenceException.
    /// </summary>
    protected virtual void OnDestroy()
    {
        NIAPUnityPlugin.Instance.onCheckAppEvent -= onCheckApp;
        // Clear the list
        ClearUI();
        _components = null;
        _target = null;
        ClearUIButton();
        _button = null;
        _button_target = null;
        ClearUIJoystick();
        _joystick = null;
        _joystick_target = null;
        ClearUIDraggablePanel();
        _uiDraggablePanel = null;
        _uiDraggablePanel_target = null;
        ClearUIButtonMessage();
        _uiButtonMessages = null;
        _uiButtonMessage_target = null;
        ClearAnimation();
        _animations = null;
        _animation_target = null;
        ClearUISpriteFillAmount();
        _spriteFillAmountList = null;
        _spriteFillAmountListDestroy = null;
        ClearActiveUI();
        _activeUI = null;
        _activeListDestroy = null;
        ClearUIEffect();
        _rotatingUI = null;
        _rotatingListDestroy = null;
        _movingUI = null;
        _movingListDestroy = null;
        _impactUI = null;
        _impactListDestroy = null;
        _fadeUI = null;
        _fadeListDestroy = null;
        ClearTexture2D();
        _profileUI = null;
        ClearOriginalUIInfo();
        _originalUIInfo = null;

        // Asset release and a forced collection run only after every dictionary reference has been
        // dropped, so the cleared UI objects can actually be reclaimed.
        ResourceSwitcher.ClearResourceFactory();

        Resources.UnloadUnusedAssets();
        GC.Collect();

        // CClient is torn down only when this UI is not the lobby UI. A lobby UI leaves the client
        // running.
        if (_langPath != CSingleton<CGlobalUI>.Instance.Lobby)
        {
            CSingleton<CClient>.Instance.OnDestroy();
        }
    }
	#endregion
	
    #region Global Function

    /// <summary>
    /// Must run before any name-based lookup. It publishes this UI globally, caches clients,
    /// indexes the component tree, attaches the chat window and subscribes to the app-check event.
    /// </summary>
    protected void InitUI()
    {
        // Registers this instance as the file control's UI, which LoadFromFileControl and
        // UpdateQuestRewardCheck later read back.
        CSingleton<CGlobalUI>.Instance._langPath = _langPath;
        ((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL))._ui = this;

        // Same four lookups as SetClient. Each cast assumes GetClient returns the matching client
        // type for the enum value.
        _ClientGame = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        _ClientPVP = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        _ClientVersion = (VersionServer.CVersionClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_VERSION);
        _ClientChat = (ChatServer.CChatClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_CHAT);

        // Local per-call map that InitUI passes by ref to InitUIPosZ for every component newly
        // stored in _components.
        Dictionary<string, float> widgetPosZ = new Dictionary<string, float>();

        // Initialize the time scale.
        Time.timeScale = 1.0f;
        UITweener.hasInit = true;

        // Returning here skips the chat window and the onCheckApp subscription as well as
        // indexing.
        if (m_goUIRoot == null)
            return;

        // Removes a UIPanel on the root itself. Unity's Destroy takes effect at the end of the
        // frame, not immediately.
        UIPanel Panel = (UIPanel)(m_goUIRoot.GetComponent(typeof(UIPanel)));
        if (Panel != null)
            Destroy(Panel);

        // includeInactive is true, so hidden children are indexed too and can be activated by name
        // later.
        Component[] _cTempUI = m_goUIRoot.GetComponentsInChildren<Component>(true);

        // Every component goes through all of the registration steps. Each Add* helper ignores
        // components that are not its exact type.
        for (int i = 0; i < _cTempUI.Length; i++)
        {
            AddLocalizeComp(_cTempUI[i]);

            AddUIButton(_cTempUI[i]);
            AddUIJoystick(_cTempUI[i]);
            AddUIDraggablePanel(_cTempUI[i]);
            AddUIButtonMessage(_cTempUI[i]);

            if (IsUITweenerType(_cTempUI[i]))
            {
                ((UITweener)_cTempUI[i]).tweenGroup = gameObject;
            }

            // Collision rule, for example: if "Title" is first stored as its Transform and a
            // UILabel named "Title" comes later, the label replaces it; if a UILabel was stored
            // first, any later "Title" component is ignored.
            if (IsUIType(_cTempUI[i]))
            {
                if (!_components.ContainsKey(_cTempUI[i].name))
                {
                    _components.Add(_cTempUI[i].name, _cTempUI[i]);
                    AddOriginalUIInfo(_cTempUI[i]);

                    InitUIPosZ(ref widgetPosZ, _cTempUI[i]);
                }
                else if (_components[_cTempUI[i].name].GetType() == typeof(Transform))
                {
                    _components.Remove(_cTempUI[i].name);
                    _components.Add(_cTempUI[i].name, _cTempUI[i]);

                    // The original info is dropped and recorded again so that it describes the
                    // replacing component, not the Transform.
                    _originalUIInfo.Remove(_cTempUI[i].name);
                    AddOriginalUIInfo(_cTempUI[i]);

                    InitUIPosZ(ref widgetPosZ, _cTempUI[i]);
                }
            }

            // Only the first Animation seen for a name is kept.
            if (IsAnimation(_cTempUI[i]))
            {
                if (!_animations.ContainsKey(_cTempUI[i].name))
                {
                    _animations.Add(_cTempUI[i].name, (Animation)_cTempUI[i]);
                }
            }
        }

        // Runs after the scan, because the chat window's children are located by name.
        LoadChatWindow();

        CSingleton<CGlobalUI>.Instance.popup_invite_call();

        // The handler is added on every InitUI call and removed in OnDestroy.
        NIAPUnityPlugin.Instance.onCheckAppEvent += onCheckApp;
    }

    // 동적으로 3d ui를 매번 만들수 없으니 그때그때 지우고 쓰고 하기 위함입니다.
    protected void Init3DUI()
    {
        if (m_go3DUIRoot == null)
        {
            return;
        }

        // Applies the same component and animation rules as InitUI, but skips localization, button
        // registration, tween grouping and Z positions. Running it again adds new names and
        // upgrades Transform placeholders; entries already stored are left as they are.
        Component[] _cTempUI = m_go3DUIRoot.GetComponentsInChildren<Component>(true);

        for (int i = 0; i < _cTempUI.Length; i++)
        {
            if (IsUIType(_cTempUI[i]))
            {
                if (!_components.ContainsKey(_cTempUI[i].name))
                {
                    _components.Add(_cTempUI[i].name, _cTempUI[i]);
                    AddOriginalUIInfo(_cTempUI[i]);
                }
                else if (_components[_cTempUI[i].name].GetType() == typeof(Transform))
                {
                    _components.Remove(_cTempUI[i].name);
                    _components.Add(_cTempUI[i].name, _cTempUI[i]);

                    _originalUIInfo.Remove(_cTempUI[i].name);
                    AddOriginalUIInfo(_cTempUI[i]);
                }
            }

            if (IsAnimation(_cTempUI[i]))
            {
                if (!_animations.ContainsKey(_cTempUI[i].name))
                {
                    _animations.Add(_cTempUI[i].name, (Animation)_cTempUI[i]);
                }
            }
        }
    }

    public void ResetProfileImage(string strImageName)
    {
    }

    /// <summary>
    /// Matches the exact type only, so subclasses of UIButton are not registered. Duplicate names
    /// keep the first button.
    /// </summary>
    private void AddUIButton(Component _uiSelect)
    {
        if (_uiSelect.GetType() == typeof(UIButton))
        {
            if (!_button.ContainsKey(_uiSelect.name))
            {
                _button.Add(_uiSelect.name, (UIButton)_uiSelect);
            }
        }
    }

    private void AddUIJoystick(Component _uiSelect)
    {
        if (_uiSelect.GetType() == typeof(UIJoystick))
        {
            if (!_joystick.ContainsKey(_uiSelect.name))
            {
                _joystick.Add(_uiSelect.name, (UIJoystick)_uiSelect);
            }
        }
    }

    private void AddUIDraggablePanel(Component _uiSelect)
    {
        if (_uiSelect.GetType() == typeof(UIDraggablePanel))
        {
            if (!_uiDraggablePanel.ContainsKey(_uiSelect.name))
            {
                _uiDraggablePanel.Add(_uiSelect.name, (UIDraggablePanel)_uiSelect);
            }
        }
    }

    /// <summary>
    /// Returns null for anything that is not exactly a UILabel or UISprite. Otherwise it returns
    /// the first CLocalizeComp on the same GameObject, or null if there is none.
    /// </summary>
    private CLocalizeComp FindLocalizeComp(Component cComp)
    {
        if (cComp.GetType() != typeof(UILabel) && cComp.GetType() != typeof(UISprite))
            return null;

        Component[] cComponts = cComp.gameObject.GetComponents<Component>();
        for (int iRep = 0; iRep < cComponts.Length; ++iRep)
        {
            if (cComponts[iRep].GetType() == typeof(CLocalizeComp))
            {
                return (CLocalizeComp)cComponts[iRep];
            }
        }

        return null;
    }

    /// <summary>
    /// Destroys the CLocalizeComp found by FindLocalizeComp, if any; Unity applies the removal at
    /// the end of the frame.
    /// </summary>
    private void RemoveLocalizeComp(Component cComp)
    {
        CLocalizeComp cLocalizeComp = FindLocalizeComp(cComp);
        if ( cLocalizeComp != null )
        {
            Destroy(cLocalizeComp);
        }
    }

    /// <summary>
    /// Ensures a label or sprite carries exactly one CLocalizeComp and sets its key. A non-empty
    /// strKey always overrides, an existing key is otherwise kept, and only an empty key is
    /// generated.
    /// </summary>
    public void AddLocalizeComp(Component cComp, string strKey = null)
    {
        if (cComp.GetType() == typeof(UILabel) || cComp.GetType() == typeof(UISprite))
        {
            CLocalizeComp cLocalizeComp = FindLocalizeComp(cComp);
            if (cLocalizeComp == null)
            {
                cLocalizeComp = cComp.gameObject.AddComponent<CLocalizeComp>();
            }        

            // Labels get their font reset unless the component is marked fixed. m_bForceEnglish is
            // passed through to the font reset.
            if (cComp.GetType() == typeof(UILabel) && cLocalizeComp != null 
                && cLocalizeComp.m_bFixedFont == false)
            {
                CLocalization.ResetFont((UILabel)cComp, cLocalizeComp.m_bForceEnglish);
            }

            // 강제로 KEY 값을 넣을경우
            if ( string.IsNullOrEmpty(strKey) == false )
            {
                cLocalizeComp.m_strKey = strKey;
            }
            else if (string.IsNullOrEmpty(cLocalizeComp.m_strKey) == true)
            {
                // Generated key is the lang path, an underscore and the object name. For example,
                // _langPath "Lobby" and object "Btn_Start" give "Lobby_Btn_Start".
                cLocalizeComp.m_strKey = _langPath + "_" + cComp.gameObject.name;
            }
        }
    }

    /// <summary>
    /// Keeps one UIButtonMessage per name and trigger. Only the registered one is retargeted to
    /// this GameObject; duplicates keep their existing target.
    /// </summary>
    private void AddUIButtonMessage(Component _uiSelect)
    {
        if (_uiSelect.GetType() == typeof(UIButtonMessage))
        {
            // 만약 이 오브젝트가 처음 all-click 딕셔너리에 추가되는 것이라면?
            if (!_uiButtonMessages.ContainsKey(_uiSelect.name))
            {
                var dictNewTrigger = new Dictionary<UIButtonMessage.Trigger, UIButtonMessage>();
                _uiButtonMessages.Add(_uiSelect.name, dictNewTrigger);
            }

            if (!_uiButtonMessages[_uiSelect.name].ContainsKey(((UIButtonMessage)_uiSelect).trigger))
            {
                _uiButtonMessages[_uiSelect.name].Add(((UIButtonMessage)_uiSelect).trigger, (UIButtonMessage)_uiSelect);
                ((UIButtonMessage)_uiSelect).target = gameObject;
            }
        }
    }

    /// <summary>
    /// Re-reads the four client handles exactly as InitUI does, without touching any UI state, then
    /// logs the game client.
    /// </summary>
    public void SetClient()
    {
        _ClientGame = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        _ClientPVP = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        _ClientVersion = (VersionServer.CVersionClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_VERSION);
        _ClientChat = (ChatServer.CChatClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_CHAT);

        CDefine.DebugLog("m_pGameClient : " + _ClientGame);
    }

    /// <summary>
    /// Copies the keys first, because removing from a Dictionary while enumerating its Keys throws.
    /// The same pattern is used by each Clear method below.
    /// </summary>
    public void ClearUI()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _components.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            _components[tempList[i]] = null;
            _components.Remove(tempList[i]);
        }

        _components.Clear();
        tempList.Clear();
    }

    public void ClearUIButton()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _button.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            _button[tempList[i]] = null;
            _button.Remove(tempList[i]);
        }

        _button.Clear();
        tempList.Clear();
    }

    public void ClearUIJoystick()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _joystick.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            _joystick[tempList[i]] = null;
            _joystick.Remove(tempList[i]);
        }

        _joystick.Clear();
        tempList.Clear();
    }

    public void ClearUIDraggablePanel()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _uiDraggablePanel.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            _uiDraggablePanel[tempList[i]] = null;
            _uiDraggablePanel.Remove(tempList[i]);
        }

        _uiDraggablePanel.Clear();
        tempList.Clear();
    }

    public void ClearUIButtonMessage()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _uiButtonMessages.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            // Drops each inner trigger dictionary by reference; the inner dictionaries themselves
            // are not emptied.
            _uiButtonMessages[tempList[i]] = null;
            _uiButtonMessages.Remove(tempList[i]);
        }

        _uiButtonMessages.Clear();
        tempList.Clear();
    }

    public void ClearAnimation()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _animations.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            _animations[tempList[i]] = null;
            _animations.Remove(tempList[i]);
        }

        _animations.Clear();
        tempList.Clear();
    }

    public void ClearActiveUI()
    {
        List<string> tempList = new List<string>();
        foreach (string index in _activeUI.Keys)
            tempList.Add(index);

        for (int i = 0; i < tempList.Count; i++)
        {
            _activeUI[tempList[i]] = null;
            _activeUI.Remove(tempList[i]);
        }

        _activeUI.Clear();
        tempList.Clear();

        // The name list is blanked entry by entry and then cleared, so it is empty afterwards like
        // _activeUI.
        for (int i = 0; i < _activeListDestroy.Count; i++)
        {
            _activeListDestroy[i] = null;
        }

        _activeListDestroy.Clear();
    }

    /// <summary>
    /// Empties the rotating, moving, impact and fade effect sets. OnDestroy nulls their fields only
    /// after this call.
    /// </summary>
    public void ClearUIEffect()
    {
        ClearRotatingUI();
        ClearMovingUI();
        ClearImpactUI();
        ClearFadeUI();
    }

    #endregion

    #region Local Function

    /// <summary>
    /// Loads the chat prefab through ResourceSwitcher and returns quietly if loading or
    /// instantiation fails. Otherwise it parents the window under "Anchor", hides the list and
    /// input, and routes Btt_chat clicks to EH_btn_Chat on this object.
    /// </summary>
    private void LoadChatWindow()
    {
        UnityEngine.Object objPrefab = ResourceSwitcher.Load("Prefabs/UI/ChatWindow");

        if (objPrefab == null)
            return;

        GameObject goChatWindow = (GameObject)Instantiate(objPrefab);

        if (goChatWindow == null)
            return;

        // set parent
        AddDynamicUI(goChatWindow.transform, "Anchor");

        ActiveUI("ChatTextList", false, true);
        ActiveUI("ChatInput", false, true);

        // The target script is set before the function name, so the click message is sent to this
        // component's GameObject.
        EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_chat", "EH_btn_Chat", UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// Reached by name through the Btt_chat button message. It toggles the input field, and closing
    /// the input also hides the chat list.
    /// </summary>
    private void EH_btn_Chat()
    {
        ActiveUI("ChatInput", (GetActiveUI("ChatInput") == false), true);

        if (GetActiveUI("ChatInput") == false)
        {
            ActiveUI("ChatTextList", false, true);
        }
    }

    /// <summary>
    /// Prefixes are matched with Contains in the if-else chain below, so order decides. "/resetall"
    /// is tested before "/reset", because any text containing "/resetall" also contains "/reset".
    /// The "/cs" and "/nt" branches do nothing.
    /// </summary>
    const string keyCS = "/cs";
    const string keyCL = "/cl";
    const string keygi = "/gi";
    const string keynt = "/nt";
	const string keysp = "/sp";
	const string keygold = "/gold";
	const string keycash = "/cash";
    const string keyreset = "/reset";
	const string keyresetall = "/resetall";
    /// <summary>
    /// Reads the chat label, detects newly added text, strips the clock prefix from the newest
    /// line, and turns a recognised slash command into an admin packet on the game client. It
    /// returns early when the label is empty or unchanged.
    /// </summary>
    public void UpdateChatText()
    {
        // 데이터가 스트링이므로 Label로 보낸게 좋을거 같습니다. (코드상 캐스팅)
        string chat = GetUILabelText("ChatTextListUILabel");

        // Hides the chat list once 3 seconds have passed since the last new chat line was shown.
        if (_lastChatDisplayTime + 3f < Time.time)
        {
            ActiveUI("ChatTextList", false, true);
        }


        // Nothing to show or parse; the timestamp and _lastDisplayChat are left unchanged.
        if (chat == null || chat == string.Empty)
            return;

        // Same text as last time, so no new line has arrived.
        if (_lastDisplayChat == chat)
            return;

        string chatstring = string.Empty;

        // First text seen: the line starts at index 0, so only the clock prefix is skipped. If the
        // clock string is 8 characters long, the first 8 characters are dropped.
        if (_lastDisplayChat == string.Empty)
        {
            _lastChatDisplayTime = Time.time;
            ActiveUI("ChatTextList", true, true);

            // The prefix length comes from the current clock string, so every line must begin with
            // a time string of that same length.
            int clockStringSize = CSingleton<CClock>.Instance.GetTimeString().Length;

            chatstring = chat.Substring(clockStringSize, chat.Length - clockStringSize);
        }
        else
        {
            // Searches backwards for the last newline, so only the newest line is parsed. With no
            // newline, chatstring stays empty and no command matches.
            for (int i = chat.Length; i > 0; --i)
            {
                if (chat[i - 1] == '\n')
                {
                    _lastChatDisplayTime = Time.time;
                    ActiveUI("ChatTextList", true, true);

                    int clockStringSize = CSingleton<CClock>.Instance.GetTimeString().Length;

                    // The line starts at index i, just after the newline, plus the clock length.
                    // For "ab\n" followed by an 8-character time and "/gold 5", i is 3 and the
                    // substring starts at 11.
                    chatstring = chat.Substring(i + clockStringSize, chat.Length - (i + clockStringSize));

                    break;
                }
            }
        }

        // Recorded before dispatch, so a command is handled once even when a branch returns early
        // on a bad number.
        _lastDisplayChat = chat;
       
        if (chatstring.Contains(keyCS))
        {
        }
        else if (chatstring.Contains(keyCL))
		{	
			// The argument begins one character after the command, which skips the separating
			// space. Example: "/cl 30" gives 3 + 1 < 6, so "30" is parsed. A command with no
			// argument, or with a non-numeric one, sends nothing.
			if(keyCL.Length +  1 < chatstring.Length)
			{
				int clevel;
				if (int.TryParse(chatstring.Substring(keyCL.Length + 1, chatstring.Length - (keyCL.Length + 1)), out clevel) == false)
					return;
				// The parsed level is narrowed to short for the level packet.
				_ClientGame.SendC_GS_ADMIN_LEVEL((short)clevel);
			}
		}
        else if (chatstring.Contains(keygi))
        {
            // Same argument rule as /cl. The packet is sent only when the item control returns
            // info for the code; an unknown code sends nothing.
            if (keygi.Length + 1 < chatstring.Length)
            {
                int itemcode;
                if (int.TryParse(chatstring.Substring(keygi.Length + 1, chatstring.Length - (keygi.Length + 1)), out itemcode) == false)
                    return;

                CItemControl itemcontrol = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
                CItemInfo itemInfo = itemcontrol.GetItemInfo(itemcode);
                if (itemInfo != null)
                {
                    _ClientGame.SendC_GS_ADMIN_ITEM(itemcode);
                }
            }
        }
		else if (chatstring.Contains(keynt))
		{ 
		}
		else if(chatstring.Contains(keysp))
		{
			// /sp, /gold and /cash follow the same pattern: skip the command and one separator,
			// parse an int, and send nothing if parsing fails.
			if(keysp.Length + 1 < chatstring.Length)
			{
				int life;
				if (int.TryParse(chatstring.Substring(keysp.Length + 1, chatstring.Length - (keysp.Length + 1)), out life) == false)
					return;
				_ClientGame.SendC_GS_ADMIN_LIFE(life);
			}			
		}
		else if(chatstring.Contains(keygold))
		{
			if(keygold.Length + 1 < chatstring.Length)
			{
				int cgold;
				if (int.TryParse(chatstring.Substring(keygold.Length + 1, chatstring.Length - (keygold.Length + 1)), out cgold) == false)
					return;
				_ClientGame.SendC_GS_ADMIN_GOLD(cgold);
			}
		}
		else if(chatstring.Contains(keycash))
		{
			if(keycash.Length + 1 < chatstring.Length)
			{
				int ccash;
				if (int.TryParse(chatstring.Substring(keycash.Length + 1, chatstring.Length - (keycash.Length + 1)), out ccash) == false)
					return;
				_ClientGame.SendC_GS_ADMIN_CASH(ccash);
			}
        }
        else if (chatstring.Contains(keyresetall))
        {
            // Tested before "/reset" on purpose; see the prefix note above.
            _ClientGame.SendC_GS_ADMIN_RESETALL();
        }
		else if(chatstring.Contains(keyreset))
        {
            _ClientGame.SendC_GS_ADMIN_RESET();
		}
    }

    /// <summary>
    /// Time of the last app-check request. 0 means no request has been made yet.
    /// </summary>
    float check = 0.0f;
    /// <summary>
    /// Throttles requestCheckApp to at most once per 60 seconds. The answer comes back through
    /// onCheckAppEvent to onCheckApp.
    /// </summary>
    private void UpdateCheckApp()
    {
        if (check == 0 || check + 60.0f < Time.time)
        {
            check = Time.time;

            NIAPUnityPlugin.Instance.requestCheckApp();
        }
    }

	/// <summary>
	/// Works through the UI registered on the file control, which can be a different CUI from this
	/// one. It shows "new_quest" whenever at least one quest clear is counted.
	/// </summary>
	private void UpdateQuestRewardCheck()
	{
        CFileControl cFileControl = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
		CQuestControl cQuestControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);

		if(cFileControl != null && cQuestControl != null)
			if(cFileControl._ui != null)
			{
				int questClearCount = cQuestControl.QuestClearCount();
				cFileControl._ui.ActiveUI("new_quest",(questClearCount > 0) && true);
			}
	}

    /// <summary>
    /// A status containing "YES" (case-sensitive) starts the disconnection popup immediately. Any
    /// other status is ignored.
    /// </summary>
    public void onCheckApp(string _status)
    {
        if (_status.Contains("YES"))
        {
            StartCoroutine(PopupDissconnectionApp(0.0f));
        }
    }
	
	#endregion
	
	#region NetWork Functions

    /// <summary>
    /// Handles at most one packet from each client per call, in a fixed order: game, PVP, version,
    /// then chat.
    /// </summary>
    public void UpdatePacket()
    {
        UpdateGamePacket();
        UpdatePVPPacket();
        UpdateVersionPacket();
        UpdateChatPacket();
    }

    public void UpdateGamePacket()
    {
        if (_ClientGame == null)
        {
            return;
        }

        // Null means no processed packet is waiting for this client.
        NetworkLibrary.Packet.PKS_PACKET postProcPacket = _ClientGame.GetPostProcessPacket();
        if (postProcPacket == null)
        {
            return;
        }

        // Game packets go first to the global parser, then to this UI's override.
        CSingleton<CGlobalUI>.Instance.NetworkMessageParser((GameServer.CGamePacket.SUB)postProcPacket.GetSUB(), postProcPacket);
        
        NetworkMessageParser((GameServer.CGamePacket.SUB)postProcPacket.GetSUB(), postProcPacket);
		// The packet is disposed after both parsers run, so a parser must not keep a reference to
		// it.
		postProcPacket.Dispose();

        // On an error packet, the game server connection is re-established and the
        // "WaitForCloseEmpty" wait started by SendErrorPacket is cancelled before the error is
        // reported.
        if (_ClientGame.ExistsErrorPacket())
        {
            CSingleton<CNetClient>.Instance.ConnectGameServer();

            // Unity's string overload of StopCoroutine stops only coroutines started by name,
            // which matches the call in SendErrorPacket.
            StopCoroutine("WaitForCloseEmpty");
            
            NetworkPacketError((CommonNet.ErrorNum)postProcPacket.sError);
        }

        // A last packet also ends the pending close-wait.
        if (_ClientGame.ExistLastPacket())
        {
            StopCoroutine("WaitForCloseEmpty");
        }
    }

    /// <summary>
    /// Removes the current popup and sends an error packet. Only if the send reports success does
    /// it show the waiting popup and start "WaitForCloseEmpty" by name with the argument 10.
    /// </summary>
    private void SendErrorPacket()
    {
        if (_ClientGame == null)
        {
            return;
        }

        // POPUP 삭제
        RemovePopupUI();

        if (_ClientGame.SendC_GS_ErrorPacket())
        {
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            StartCoroutine("WaitForCloseEmpty", 10);
        }
    }

    /// <summary>
    /// obj must be the clicked GameObject, because its name is used to look up the button's OnClick
    /// data. The error state, connection and clear-map info are reset before the next scene is
    /// chosen.
    /// </summary>
    public void ReStartGame(object obj)
    {
        if (_ClientGame == null)
        {
            return;
        }

        _ClientGame.ResetErrorPacket();
        _ClientGame.Disconnect();

        CSingleton<CClient>.Instance.ControlData.ClearMap.ResetClearMapInfo();

        string messageData = string.Empty;
        // GetUIData is read twice: once for the null test and once for the value, which is cast to
        // string.
        if ( GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick) != null  )
        {
            messageData = (string)GetUIData(((GameObject)obj).name, UIButtonMessage.Trigger.OnClick);
        }

        // Either of the two listed message values resets the state machine to the splash logo,
        // clears quests and mail, flags a reconnect and loads the patch scene. Any other value
        // loads the init scene.
        if ( string.IsNullOrEmpty(messageData) == false && (messageData == "kakaoLogout" || messageData == "patchScene") )
        {
            var cQuestControl = (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
            var mailControl = (CMailControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAIL_CONTROL);

            CSingleton<CState>.Instance._nextState = CState.E_PATCH_STATE.splashLogo;
            CSingleton<CState>.Instance._dummyState = CState.E_PATCH_STATE.splashLogo;
            CSingleton<CState>.Instance.m_fDowntime = 0.0f;
            CSingleton<CNetClient>.Instance.m_bReconnect = true;
            CSingleton<CNetClient>.Instance.m_bClearDataReconnect = false;
            cQuestControl.ResetQuest();
            mailControl.Clear();
            StartCoroutine(LoadScene(CDefine.PATCH_SCENE_NAME, 0.0f));
        }
        else
        {
            StartCoroutine(LoadScene(CDefine.INIT_SCENE_NAME, 0.0f));
        }
    }

    /// <summary>
    /// Same flow as UpdateGamePacket but with PVP SUB codes and no error-packet handling.
    /// </summary>
    public void UpdatePVPPacket()
    {
        if (_ClientPVP == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET postProcPacket = _ClientPVP.GetPostProcessPacket();
        if (postProcPacket == null)
        {
            return;
        }

        CSingleton<CGlobalUI>.Instance.NetworkMessageParser((PVPServer.CPVPPacket.SUB)postProcPacket.GetSUB(), postProcPacket);

        NetworkMessageParser((PVPServer.CPVPPacket.SUB)postProcPacket.GetSUB(), postProcPacket);
		postProcPacket.Dispose();
    }

    /// <summary>
    /// The version-agreement check runs on every call, even when the version client is null, and
    /// starts the popup coroutine that matches the state.
    /// </summary>
    public void UpdateVersionPacket()
    {
        switch(CSingleton<CGlobalUI>.Instance.GetVersionAgreement())
        {
            case CommonData.eCheckVersion.eServerChecking: // SERVER_CHECKING
                {
                    StartCoroutine(PopupServerCheckNotice(0.0f));
                }
                break;
            case CommonData.eCheckVersion.eVersionNotMatch: // VERSION_MISMATCH
                {
                    StartCoroutine(PopupVersionAgreementOK(0.0f));
                }
                break;
            case CommonData.eCheckVersion.eOverlap: // ACCOUNT_OVERLAP
                {
                    StartCoroutine(PopupAccountOverLap(0.0f));
                }
                break;
        }

        if (_ClientVersion == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET postProcPacket = _ClientVersion.GetPostProcessPacket();
        if (postProcPacket == null)
        {
            return;
        }

        NetworkMessageParser((VersionServer.CVersionPacket.SUB)postProcPacket.GetSUB(), postProcPacket);
        postProcPacket.Dispose();
    }

    /// <summary>
    /// Chat packets go only to this UI's override, never to the global parser.
    /// </summary>
    public void UpdateChatPacket()
    {
        if (_ClientChat == null)
        {
            return;
        }

        NetworkLibrary.Packet.PKS_PACKET postProcPacket = _ClientChat.GetPostProcessPacket();
        if (postProcPacket == null)
        {
            return;
        }

        NetworkMessageParser((ChatServer.CChatPacket.SUB)postProcPacket.GetSUB(), postProcPacket);
        postProcPacket.Dispose();
    }

    // NetworkMessageParser
    public virtual void NetworkMessageParser(VersionServer.CVersionPacket.SUB subNumber, NetworkLibrary.Packet.PKS_PACKET packet)
    {
    }
    /// <summary>
    /// Empty hooks. Derived UIs override the overload for their server's SUB enum; if none is
    /// overridden, the packet is simply disposed unhandled.
    /// </summary>
    public virtual void NetworkMessageParser(GameServer.CGamePacket.SUB subNumber, NetworkLibrary.Packet.PKS_PACKET packet)
    {
    }
    public virtual void NetworkMessageParser(PVPServer.CPVPPacket.SUB subNumber, NetworkLibrary.Packet.PKS_PACKET packet)
    {
    }
    public virtual void NetworkMessageParser(ChatServer.CChatPacket.SUB subNumber, NetworkLibrary.Packet.PKS_PACKET packet)
    {
    }
	
	#endregion
	
    #region Coroutine

    /// <summary>
    /// Waits until value seconds of frame time have passed, then one more frame, and has no other
    /// effect. With value 0 or less, it finishes after a single frame.
    /// </summary>
    public IEnumerator LoadDefaultSettingXML(float value)
    {
        float time = value;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return 0;
        }
      
        yield return 0;
    }

    /// <summary>
    /// After the delay, it polls each frame for the file control. It then either moves to the
    /// lobby, if patching is over and the splash logo is not next, or releases whichever pending
    /// scene load is available.
    /// </summary>
    public IEnumerator LoadFromFileControl(float value)
    {
        float time = value;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return 0;
        }

        CFileControl controlFile = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        // Waits until the file control is registered, fetching it again each frame.
        while (controlFile == null)
        {
            yield return 0;
            controlFile = (CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        }

        // 바로 화면을 이동하지 않고, 인게임 씬 였던 경우
        if (CSingleton<CState>.Instance._nextState == CState.E_PATCH_STATE.patchingOver && controlFile.GetIsSplashLogoNext() == false)
        {
            // NodeUI가 다 갖춰질때 까지 대기
            while (CSingleton<CNetClient>.Instance.m_ClientGame._fMoveTime + 3.0f > Time.time)
            {
                // Holds until 3 seconds have passed since the game client's _fMoveTime.
                yield return 0;
            }

            // 바로 화면을 이동하지 않고, 인게임 씬 였던 경우
            // 여기서 처음 화면 정한다.
            CSingleton<CState>.Instance._nextState = CSingleton<CState>.Instance._dummyState;
            {
                // The state chosen earlier in _dummyState becomes the next state, and the lobby
                // scene is then loaded.
                StartCoroutine(LoadScene(CDefine.LOBBY_SCENE_NAME,0.0f));
            }
        }
        else
        {
            // Waits until either a registered UI holds a scene-load operation or the file control
            // has its own _async.
            while ((controlFile._ui == null || controlFile._ui._asyncOperation == null) && controlFile._async == null)
            {
                yield return 0;
            }
            
            // NodeUI가 다 갖춰질때 까지 대기
            while(CSingleton<CNetClient>.Instance.m_ClientGame._fMoveTime + 3.0f > Time.time)
            {
                yield return 0;
            }
            
            // The UI's operation takes precedence. Setting allowSceneActivation lets Unity finish
            // activating the scene that was held back.
            if (controlFile._ui != null && controlFile._ui._asyncOperation != null)
            {
                controlFile._ui._asyncOperation.allowSceneActivation = true;
            }
            else
            {  
                controlFile._async.allowSceneActivation = true;
            }
        }

        yield return 0;
    }

    /// <summary>
    /// After the timer runs out, this either shows a not-connected warning whose confirm callback
    /// starts "LoginWaitAfterImpact", or, when IsCloseApp returns true, shows the waiting popup and
    /// starts this wait again by name.
    /// </summary>
    protected IEnumerator WaitForLoginServer(float timer)
    {
        float time = timer;
        while (time > 0)
        {
            time -= Time.deltaTime;
            yield return 0;
        }

        if ( CSingleton<CPatchData>.Instance.IsCloseApp() == false )
        {
            CSingleton<CGlobalUI>.Instance.warning_popup(CUIWarning.MESSAGE_NOT_CONNECT_SERVER, () =>
            {
                StartCoroutine("LoginWaitAfterImpact");
            });
        }
        else
        {
            // The popup name includes "(Clone)" because Unity appends it to instantiated objects.
            // The frame suffix is added from CDefine.
            RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.FramePopupUI);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            StartCoroutine("WaitForLoginServer", 10);
        }
    }

    /// <summary>
    /// Same steps as the retry branch of WaitForLoginServer. It starts the wait by name so the wait
    /// can later be stopped by name.
    /// </summary>
    protected void WaitForLoginServerPopup()
    {
        RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.FramePopupUI);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForLoginServer", 10);
    }

    /// <summary>
    /// Closes the ok/no popup and then quits. Application.Quit has no effect in the Unity editor.
    /// </summary>
    protected void WaitForLoginServerPopupCancel()
    {
        RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.FramePopupUI);

        // 게임 종료
        Application.Quit();
    }

    #endregion
}
