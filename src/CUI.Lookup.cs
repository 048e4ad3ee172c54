/*
 * Keeps name-keyed registries of UI components in _components, _button, _joystick,
 * _uiDraggablePanel, _uiButtonMessages and _animations. Hierarchies loaded at runtime are
 * registered with AddDynamicUI and removed with RemoveDynamicUI. Lookups go through the SetUI
 * family, which leaves the match in a per-registry target field that the Get, Animation and
 * AddRotatingUI methods read right after the call, so each lookup must be used before the next one
 * for another name. The file also has delayed popup coroutines and a receipt-resend flow that open
 * dialogs through CGlobalUI with handlers passed by method name. It also holds a texture cache and
 * rotation records that UpdateRotatingUI advances and drops each time UpdateUI runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CommonNet;
using SimpleJSON;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

public partial class CUI : MonoBehaviour
{
    /// <summary>
    /// Registers every component under ng, ng's own included, under its name plus sPostfix. It
    /// returns false only when ng is null, and true otherwise even if no key was free.
    /// </summary>
    public bool AddDynamicUI(Component ng, string sSelfUIKey, string sPostfix = "")
    {
        if (ng == null)
        {
            return false;
        }
        // A UIPanel is added to ng's GameObject unless ng's own object already has one, or the
        // component registered under sSelfUIKey or any of its ancestors has one. The check on ng
        // looks only at its own object, not its parents.
        bool bNeedPanel = true;
        if (ng.GetComponent(typeof(UIPanel)) != null)
        {
            bNeedPanel = false;
        }
        if (_components.ContainsKey(sSelfUIKey))
        {
            Component ngSelfUI = _components[sSelfUIKey];
            // Walks from the self UI up through every parent to the root; the loop does not stop
            // at the first UIPanel, but the result is the same.
            for (Transform t = ngSelfUI.transform; t != null; t = t.transform.parent)
            {
                if (t.GetComponent(typeof(UIPanel)) != null)
                {
                    bNeedPanel = false;
                }
            }
        }
        if (bNeedPanel)
        {
            ng.gameObject.AddComponent(typeof(UIPanel));
        }
        // Keys are built in a separate pass before any renaming. Components on one GameObject
        // share its name, so renaming one renames the others. For example, with name "Btn" and
        // postfix "_2", a second component would otherwise read "Btn_2" and get the key "Btn_2_2".
        List<string> sNameKey = new List<string>();
        // Passing true includes inactive objects, so hidden widgets are registered too.
        Component[] ngChilds = ng.GetComponentsInChildren<Component>(true);
        for (int k = 0; k < ngChilds.Length; k++)
        {
            sNameKey.Add(ngChilds[k].name + sPostfix);
        }
        for (int k = 0; k < ngChilds.Length; k++)
        {
            // Every component, not only those passing IsUIType, is offered to the per-kind
            // registration helpers before the _components check.
            AddLocalizeComp(ngChilds[k]);
            AddUIButton(ngChilds[k]);
            AddUIJoystick(ngChilds[k]);
            AddUIDraggablePanel(ngChilds[k]);
            AddUIButtonMessage(ngChilds[k]);
            // Tweeners get this CUI's GameObject as their tweenGroup.
            if (IsUITweenerType(ngChilds[k]))
            {
                (ngChilds[k] as UITweener).tweenGroup = this.gameObject;
            }
            if (IsUIType(ngChilds[k]))
            {
                // The first component to claim a key keeps it. The only exception is a bare
                // Transform, which the else branch replaces.
                if (!_components.ContainsKey(sNameKey[k]))
                {
                    ngChilds[k].name = sNameKey[k];
                    _components.Add(sNameKey[k], ngChilds[k]);
                    AddOriginalUIInfo(ngChilds[k]);
                    // Only the component that is ng itself is attached under sSelfUIKey, and only
                    // when it takes a fresh key.
                    if (ng == ngChilds[k])
                    {
                        Attach(sSelfUIKey, sNameKey[k]);
                    }
                }
                else if (_components[sNameKey[k]].GetType() == typeof(Transform))
                {
                    // The Transform comes first among its GameObject's components, so it takes the
                    // key before any widget on the same object does. A bare Transform entry is then
                    // replaced by the more specific widget. The _originalUIInfo entry under this
                    // name is dropped before AddOriginalUIInfo runs for the replacing component.
                    _components.Remove(sNameKey[k]);
                    _components.Add(sNameKey[k], ngChilds[k]);
                    _originalUIInfo.Remove(ngChilds[k].name);
                    AddOriginalUIInfo(ngChilds[k]);
                }
            }
        }
        sNameKey.Clear();
        return true;
    }

    /// <summary>
    /// Coroutine that waits one frame, then destroys the given component's GameObject and
    /// unregisters it by name.
    /// </summary>
    public IEnumerator DeleteRemoveDynamicUIToString(System.Object csComponent)
    {
        yield return 0;
        if (csComponent == null)
        {
            Debug.LogError("Remove.DynamicUI 명령이 잘못 되었습니다.");
            yield break;
        }
        // The cast throws InvalidCastException for a non-Component argument. The null check after
        // it catches a Component whose Unity object was already destroyed, because Unity's ==
        // reports destroyed objects as null.
        Component ng = (Component)csComponent;
        if (ng == null)
        {
            Debug.LogError("Remove.DynamicUI 명령이 잘못 되었습니다.");
            yield break;
        }
        if (ng != null)
        {
            // Destroy is deferred to the end of the frame, so ng.name can still be read on the
            // next line.
            Destroy(ng.gameObject);
        }
        RemoveDynamicUI(ng.name);
    }


    /// <summary>
    /// After fSecond seconds, removes the fixed entry "RemoveDynamicUIDelay.DefestCore" and then
    /// m_strUI. m_strUI is only tried when the fixed entry was found, and each miss logs an error
    /// and ends the coroutine.
    /// </summary>
    public IEnumerator DelayRemoveDynamicUI(float fSecond, string m_strUI)
    {
        yield return new WaitForSeconds(fSecond);
        if (SetUI("RemoveDynamicUIDelay.DefestCore"))
        {
            RemoveDynamicUI("RemoveDynamicUIDelay.DefestCore");
            if (SetUI(m_strUI))
            {
                RemoveDynamicUI(m_strUI);
            }
            else
            {
                UnityEngine.Debug.LogError("DelayRemoveDynamicUI=>Screen Lobby is not valid");
                yield break;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("DelayRemoveDynamicUI=>RemoveDynamicUIDelay.DefestCore");
            yield break;
        }
    }

    /// <summary>
    /// Unregisters the component named sUIName and everything below it from all registries and
    /// destroys the matching GameObjects. It returns false when the name is not in _components.
    /// </summary>
    public bool RemoveDynamicUI(string sUIName)
    {
        if (SetUI(sUIName) == false)
        {
            return false;
        }
        // Each child is looked up by its GameObject name. Several components on one object share
        // that key, so the first one removes it and the rest find nothing.
        Component[] ngChilds = _target.GetComponentsInChildren<Component>(true);
        for (int k = 0; k < ngChilds.Length; k++)
        {
            // Each registry skips its own cached target here, so the root's entries are handled by
            // the sUIName block after the loop.
            if (_target != ngChilds[k] && _components.ContainsKey(ngChilds[k].name))
            {
                _components.Remove(ngChilds[k].name);
                UnityEngine.Object.Destroy(ngChilds[k].gameObject);
            }
            // _originalUIInfo entries only hold data, so they are removed without destroying
            // anything.
            if (_originalUIInfo.ContainsKey(ngChilds[k].name))
            {
                _originalUIInfo.Remove(ngChilds[k].name);
            }
            if (_button_target != ngChilds[k] && _button.ContainsKey(ngChilds[k].name) == true)
            {
                _button.Remove(ngChilds[k].name);
                UnityEngine.Object.Destroy(ngChilds[k].gameObject);
            }
            if (_joystick_target != ngChilds[k] && _joystick.ContainsKey(ngChilds[k].name) == true)
            {
                _joystick.Remove(ngChilds[k].name);
                UnityEngine.Object.Destroy(ngChilds[k].gameObject);
            }
            if (_uiDraggablePanel_target != ngChilds[k] && _uiDraggablePanel.ContainsKey(ngChilds[k].name) == true)
            {
                _uiDraggablePanel.Remove(ngChilds[k].name);
                UnityEngine.Object.Destroy(ngChilds[k].gameObject);
            }
            if (_uiButtonMessage_target != ngChilds[k] && _uiButtonMessages.ContainsKey(ngChilds[k].name) == true)
            {
                _uiButtonMessages.Remove(ngChilds[k].name);
                UnityEngine.Object.Destroy(ngChilds[k].gameObject);
            }
        }
        // The root's own entries are removed here, and the destroy calls go through the cached
        // target fields, not through the removed entries.
        if (_components.ContainsKey(sUIName))
        {
            _components.Remove(sUIName);
            UnityEngine.Object.Destroy(_target.gameObject);
        }
        if (_originalUIInfo.ContainsKey(sUIName))
        {
            _originalUIInfo.Remove(sUIName);
        }
        if (_button.ContainsKey(sUIName) == true)
        {
            _button.Remove(sUIName);
            UnityEngine.Object.Destroy(_button_target.gameObject);
        }
        if (_joystick.ContainsKey(sUIName) == true)
        {
            _joystick.Remove(sUIName);
            UnityEngine.Object.Destroy(_joystick_target.gameObject);
        }
        if (_uiDraggablePanel.ContainsKey(sUIName) == true)
        {
            _uiDraggablePanel.Remove(sUIName);
            UnityEngine.Object.Destroy(_uiDraggablePanel_target.gameObject);
        }
        if (_uiButtonMessages.ContainsKey(sUIName) == true)
        {
            _uiButtonMessages.Remove(sUIName);
            UnityEngine.Object.Destroy(_uiButtonMessage_target.gameObject);
        }
        // All caches are reset. Destroy is deferred, so within the same frame a cached object
        // would still be alive with a matching name, and a later Set call would return it.
        _target = null;
        _button_target = null;
        _joystick_target = null;
        _uiDraggablePanel_target = null;
        _uiButtonMessage_target = null;
        _animation_target = null;
        return true;
    }

    /// <summary>
    /// After the delay, resets the NOTICE overlap count to 0. It then opens a localized OK popup
    /// whose handler is named "ReStartGame" and registers the notice check on its click.
    /// </summary>
    protected IEnumerator PopupServerCheckNotice(float fWaittingTime)
    {
        yield return new WaitForSeconds(fWaittingTime);
        OVERLAPPED_UI_CHECK_SET.Instance.SetCount(CHECK_CONTROLLER.CHECK_TYPE.NOTICE, 0);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_notice_server_down", false), null, "ReStartGame", this);
        CSingleton<CGlobalUI>.Instance.NGUICheckNoticeUpdate(null, UIButtonMessage.Trigger.OnClick, CHECK_CONTROLLER.CHECK_TYPE.NOTICE, 0);
    }

    /// <summary>
    /// When no collected agreement version is set, or the current version is already collected, it
    /// goes straight to ManageOnTitleBtn. Otherwise it shows a two-button popup whose text is
    /// stored Base64-encoded in CDefine.ChangedAgreementMessage and converted with
    /// ConvertListBytesToStringByUniEncoding.
    /// </summary>
    protected IEnumerator PopupVersionAgreementOK(float fWaittingTime)
    {
        yield return new WaitForSeconds(fWaittingTime);
        if (!string.IsNullOrEmpty(CDefine.CollectedAgreementVersion))
        {
            if (!CDefine.VersionIsCollected())
            {
                // The No and OK handlers are "AgreementCancleGoLogin" and "AgreementOKGoLogin",
                // both on this object.
                CSingleton<CGlobalUI>.Instance.NGUIPopupTwoSetOkNo(StringExtension.ConvertListBytesToStringByUniEncoding(Base64Codec.FromBase64(CDefine.ChangedAgreementMessage)), null, null, "", "AgreementCancleGoLogin", "AgreementOKGoLogin", this);
            }
            else
            {
                CSingleton<CTitleMenu>.Instance.ManageOnTitleBtn();
            }
        }
        else
        {
            CSingleton<CTitleMenu>.Instance.ManageOnTitleBtn();
        }
    }

    /// <summary>
    /// After the delay, shows a fixed-text OK popup whose handler is "OverLapCancleGoTitle" and
    /// registers the OVERLAP check on its click.
    /// </summary>
    protected IEnumerator PopupAccountOverLap(float fWaittingTime)
    {
        yield return new WaitForSeconds(fWaittingTime);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("USER는 해당 USER 아이디가 이중 로그인에 의해 연결 종료되었음을 알려주는 메세지입니다.", null, "OverLapCancleGoTitle", this);
        CSingleton<CGlobalUI>.Instance.NGUICheckAccountOverLapUpdate(null, UIButtonMessage.Trigger.OnClick, CHECK_CONTROLLER.CHECK_TYPE.OVERLAP);
    }

    /// <summary>
    /// After the delay, shows the localized disconnection message whose OK handler is
    /// "Btt_popup_set_app_quit" and registers the NETWORK_CHECK check.
    /// </summary>
    protected IEnumerator PopupDissconnectionApp(float fWaittingTime)
    {
        yield return new WaitForSeconds(fWaittingTime);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_disconnection_app", false), null, "Btt_popup_set_app_quit", this);
        CSingleton<CGlobalUI>.Instance.NGUICheckDisconnectUpdate(null, UIButtonMessage.Trigger.OnClick, CHECK_CONTROLLER.CHECK_TYPE.NETWORK_CHECK);
    }

    // 앱 종료
    private void ApplicationQuit()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

    // 애플스토어 이동
    private void GoAppleStore()
    {
        // The store URL comes from the localization table, so it can differ by language.
        Application.OpenURL(CLocalization.Get("script_apple_store_url",false));
        Application.Quit();
    }

    // 구글 플레이스토어 이동
    private void GoGooglePlayStore()
    {
        // Same pattern as GoAppleStore, with the Google Play URL key.
        Application.OpenURL(CLocalization.Get("script_google_store_url", false));
        Application.Quit();
    }

    /// <summary>
    /// Closes the waiting popup before opening the error popup, whose text CNetError maps from the
    /// error number and whose handler is "ReStartGame".
    /// </summary>
    protected void NetworkPacketError(CommonNet.ErrorNum csNum)
    {
        EH_btn_popup_empty();
        string strlog = CNetError.GetErrorMessage(csNum);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(strlog, null, "ReStartGame", this);
    }

    /// <summary>
    /// After fWaittingTime seconds, calls NGUIPopupSetEmpty with the waiting-for-reply key. It is
    /// started by name, which also lets it be stopped by name with StopCoroutine.
    /// </summary>
    protected IEnumerator WaitForCloseEmpty(float fWaittingTime)
    {
        yield return new WaitForSeconds(fWaittingTime);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
    }

    /// <summary>
    /// Delayed form of EH_btn_popup_empty, for closing the waiting popup after fWaittingTime
    /// seconds.
    /// </summary>
    protected IEnumerator DelayEH_btn_popup_empty(float fWaittingTime)
    {
        yield return new WaitForSeconds(fWaittingTime);
        EH_btn_popup_empty();
    }

    public void EH_btn_popup_empty()
    {
        // The popup's registered name carries CDefine.popupSerial as a suffix, so it is set before
        // the name is built.
        CDefine.popupSerial = 9999;
        this.RemovePopupUI("popup_set_empty(Clone)" + CDefine.popupSerial);
    }

    /// <summary>
    /// Uses the same serial suffix convention as EH_btn_popup_empty.
    /// </summary>
    protected void EH_btn_popup_set_ok_OK()
    {
        CDefine.popupSerial = 9999;
        this.RemovePopupUI("popup_set_ok(Clone)" + CDefine.popupSerial);
    }

    protected void EH_btn_popup_set_ok_no_OK()
    {
        CDefine.popupSerial = 9999;
        // The data is looked up with the OK button's serial-suffixed name while the popup still
        // exists, and the popup is removed afterwards.
        CGlobalUI.E_POPUP_SET objectData = (CGlobalUI.E_POPUP_SET)(int)this.GetUIData("Btt_popup_ok_no_ok" + CDefine.popupSerial, UIButtonMessage.Trigger.OnClick);
        this.RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.popupSerial);
    }

    /// <summary>
    /// Uses the same serial convention as the OK handler and only closes the popup.
    /// </summary>
    protected void EH_btn_popup_set_ok_no_NO()
    {
        CDefine.popupSerial = 9999;
        this.RemovePopupUI("popup_set_ok_no(Clone)" + CDefine.popupSerial);
    }

    // 버튼선물 이벤트
    protected void PopupEventContinue(object objData)
    {
        // objData is the clicked GameObject, and its name keys the CEventProcess stored for the
        // OnClick trigger.
        GameObject ngData = (GameObject)objData;
        CEventProcess data = (CEventProcess)GetUIData(ngData.name, UIButtonMessage.Trigger.OnClick);
        // The popup is removed before the null check, so it closes even when no data was stored.
        RemovePopupUI();
        if (data == null)
        {
            return;
        }
        // The confirmation text puts the event name in square brackets and passes data on, so
        // CheckEventContinue can read it back from its own button.
        string str = "[" + data.name + "] 이벤트 선물을 편지함으로 가져 옵니다.";
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(str, data, "CheckEventContinue", this);
    }

    /// <summary>
    /// On confirmation, sends the continue request to the game server, shows the waiting popup, and
    /// starts the 10-second WaitForCloseEmpty timer.
    /// </summary>
    protected void CheckEventContinue(object objData)
    {
        CEventProcess data = (CEventProcess)GetUIData(((GameObject)objData).name, UIButtonMessage.Trigger.OnClick);
        RemovePopupUI();
        if (data == null)
        {
            return;
        }
        GameServer.CGameClient client = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_EVENT_CONTINUE(data);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }

    // 인앱 재구매
    protected virtual void FinishCheckReceiptFile()
    {
        RemovePopupUI();
    }

    protected void CheckReceiptFile()
    {
        // When ReceiptFile.count is below 1, no popup is shown and the finish path runs directly.
        // FinishCheckReceiptFile is also the No callback, so subclasses get the same path when the
        // player declines.
        if (ReceiptFile.count < 1)
        {
            FinishCheckReceiptFile();
            return;
        }
        // Any open popup is closed first. The OK handler then sends a stored receipt, and No goes
        // to FinishCheckReceiptFile.
        RemovePopupUI();

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(
            CLocalization.Get("script_receipt_file", false),
            null,
            "CheckReceiptData", "FinishCheckReceiptFile",
            this
        );
    }

    /// <summary>
    /// Sends one receipt per confirmation, the one that ReceiptFile.GetHead returns, and sends
    /// nothing when it returns null.
    /// </summary>
    protected void CheckReceiptData()
    {
        string strData = ReceiptFile.GetHead();
        
        RemovePopupUI();
        if (strData != null)
        {
            SendReceiptData(strData);
        }
    }

    protected void TryAgainReceiptData(object objData)
    {
        // The clicked button's stored string is the key for ReceiptFile.Find, and only a receipt
        // that is found is resent.
        string strData = (string)GetUIData(((GameObject)objData).name, UIButtonMessage.Trigger.OnClick);
        RemovePopupUI();
        if (strData == null)
        {
            return;
        }
        string strReceipt = ReceiptFile.Find(strData);
        if (strReceipt != null)
        {
            SendReceiptData(strReceipt);
        }
    }
    
    /// <summary>
    /// strData is Base64-encoded JSON holding the purchase fields, which are forwarded to
    /// SendC_GS_SHOP_CASH, with an empty string as the fourth argument.
    /// </summary>
    private void SendReceiptData(string strData)
    {
        
        GameServer.CGameClient csClient = (GameServer.CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        bool flag = false;
        JSONNode jdata = JSONNode.LoadFromBase64(strData);
        string developerPayload = (string)jdata["developerPayload"];
        string purchaseToken = (string)jdata["purchaseToken"];
        string purchaseTime = (string)jdata["purchaseTime"];
        string productId = (string)jdata["productId"];
        string orderId = (string)jdata["orderId"];
        string strIndex = (string)jdata["index"];
        string strNonce = (string)jdata["nonce"];
        string guid = (string)jdata["guid"];
        string currencycode = (string)jdata["currencycode"];
        string price = (string)jdata["price"];
        // "index" and "nonce" must be integer text, because int.Parse throws for anything else.
        csClient.SendC_GS_SHOP_CASH( int.Parse(strIndex), guid, int.Parse(strNonce), "", orderId, productId, purchaseTime, developerPayload, purchaseToken, currencycode, price);

        flag = true;
        if (flag)
        {
            // Like CheckEventContinue, shows the waiting popup and starts the 10-second
            // WaitForCloseEmpty timer after sending.
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
            StartCoroutine("WaitForCloseEmpty", (object)10);
        }
    }

    /// <summary>
    /// Lazy cache. The first request for a path loads it through ResourceSwitcher.Load and stores
    /// the result, null included, so later calls return the stored value without loading again.
    /// </summary>
    public Texture2D GetTexture2D(string strTexture)
    {
        if (_profileUI.ContainsKey(strTexture) == false)
        {
            // The cast throws InvalidCastException if the loaded asset is not a Texture2D.
            _profileUI.Add(strTexture, (Texture2D)ResourceSwitcher.Load(strTexture));
        }
        return _profileUI[strTexture];
    }

    /// <summary>
    /// Keys are copied first because removing from a Dictionary while enumerating it throws. Only
    /// the references are dropped; the textures are not unloaded here.
    /// </summary>
    public void ClearTexture2D()
    {
        List<string> sKey = new List<string>();
        foreach (string key in _profileUI.Keys)
        {
            sKey.Add(key);
        }
        for (int k = 0; k < sKey.Count; k++)
        {
            _profileUI[sKey[k]] = null;
            _profileUI.Remove(sKey[k]);
        }
        _profileUI.Clear();
        sKey.Clear();
    }

    /// <summary>
    /// Uses the same copy-then-remove pattern as ClearTexture2D, for _originalUIInfo.
    /// </summary>
    public void ClearOriginalUIInfo()
    {
        List<string> sKey = new List<string>();
        foreach (string key in _originalUIInfo.Keys)
        {
            sKey.Add(key);
        }
        for (int k = 0; k < sKey.Count; k++)
        {
            _originalUIInfo[sKey[k]] = null;
            _originalUIInfo.Remove(sKey[k]);
        }
        _originalUIInfo.Clear();
        sKey.Clear();
    }

    /// <summary>
    /// Clears and destroys every ParticleSystem under m_goUIRoot, inactive ones included, and does
    /// nothing when the root is unset.
    /// </summary>
    private void ClearParticle()
    {
        if (m_goUIRoot == null)
        {
            return;
        }
        Component[] ngChilds = m_goUIRoot.GetComponentsInChildren<Component>(true);
        for (int k = 0; k < ngChilds.Length; k++)
        {
            // The type must match exactly, so subclasses of ParticleSystem are skipped.
            if (ngChilds[k].GetType() == typeof(ParticleSystem))
            {
                (ngChilds[k] as ParticleSystem).Clear(true);
                // Only the ParticleSystem component is destroyed; its GameObject stays.
                UnityEngine.Object.Destroy((ParticleSystem)ngChilds[k]);
            }
        }
    }

    /// <summary>
    /// Runs each updater once, in this fixed order; how often this happens depends on the caller.
    /// </summary>
    protected void UpdateUI()
    {
        UpdatePackagePopup();
        UpdateActiveUI();
        UpdateUISpriteFillAmount();
        UpdateRotatingUI();
        UpdateMovingUI();
        UpdateImpactUI();
        UpdateFadeUI();
        UpdateAnimationUI();
        UpdatePacket();
        CSingleton<CGlobalUI>.Instance.UpdateGetItemMessage();
        UpdateChatText();
        UpdateCheckApp();
        UpdateQuestRewardCheck();
    }

    /// <summary>
    /// Registers ng under its current name without overwriting. It returns false when the name is
    /// already taken.
    /// </summary>
    public bool AddUI(Component ng)
    {
        if (_components.ContainsKey(ng.name) == false)
        {
            _components.Add(ng.name, ng);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Goes through SetUI, so a successful call also moves the _target cache to this component.
    /// </summary>
    public Component GetUI(string m_strUI)
    {
        if (SetUI(m_strUI))
        {
            return _components[m_strUI];
        }
        return null;
    }

    public Component GetUIButton(string m_strUI)
    {
        if (SetUIButton(m_strUI))
        {
            return _button[m_strUI];
        }
        return null;
    }

    public Component GetUIJoystick(string m_strUI)
    {
        if (SetUIJoystick(m_strUI))
        {
            return _joystick[m_strUI];
        }
        return null;
    }

    public Component GetUIDraggablePanel(string m_strUI)
    {
        if (SetUIDraggablePanel(m_strUI))
        {
            return _uiDraggablePanel[m_strUI];
        }
        return null;
    }

    /// <summary>
    /// _uiButtonMessages is keyed first by name and then by trigger, so the same name can hold one
    /// handler per trigger.
    /// </summary>
    public Component GetUIButtonMessage(string m_strUI, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick)
    {
        if (SetUIButtonMessage(m_strUI, eTrigger))
        {
            return _uiButtonMessages[m_strUI][eTrigger];
        }
        return null;
    }

    /// <summary>
    /// Returns the first component under the root, the root included, whose name equals m_strSubUI
    /// and whose type is exactly m_type. A subclass of m_type does not match, and inactive objects
    /// are searched.
    /// </summary>
    public Component GetSubUI(string m_strRootUI, string m_strSubUI, System.Type m_type)
    {
        if (SetUI(m_strRootUI))
        {
            Component[] ngChilds = _components[m_strRootUI].GetComponentsInChildren<Component>(true);
            for (int k = 0; k < ngChilds.Length; k++)
            {
                if (ngChilds[k].name == m_strSubUI && ngChilds[k].GetType() == m_type)
                {
                    return ngChilds[k];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Inserts a comma every three digits from the right, up to four commas. Example: "1234567" has
    /// length 7, so a comma goes at index 4, giving "1234,567". The new length 8 is over 7, so a
    /// comma goes at index 1, giving "1,234,567". Length 9 is not over 11, so it stops there.
    /// </summary>
    public string InsertComma(string m_strMoney)
    {
        string strMoney = m_strMoney;
        if (strMoney.Length > 3)
        {
            strMoney = strMoney.Insert(strMoney.Length - 3, ",");
            if (strMoney.Length > 7)
            {
                strMoney = strMoney.Insert(strMoney.Length - 7, ",");
                if (strMoney.Length > 11)
                {
                    strMoney = strMoney.Insert(strMoney.Length - 11, ",");
                    if (strMoney.Length > 15)
                    {
                        strMoney = strMoney.Insert(strMoney.Length - 15, ",");
                    }
                }
            }
        }
        return strMoney;
    }

    /// <summary>
    /// Single-entry cache keyed by component name. On success the match is left in _target, and the
    /// next SetUI call for another name overwrites it, so callers read _target right away.
    /// </summary>
    private bool SetUI(string m_strUI)
    {
        if (_components == null)
        {
            return false;
        }
        // The cache hit compares names, and a destroyed target counts as null under Unity's ==, so
        // it falls through to the dictionary.
        if (_target != null && _target.name == m_strUI)
        {
            return true;
        }
        _target = null;
        if (_components.ContainsKey(m_strUI))
        {
            _target = _components[m_strUI];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same cache pattern as SetUI, for _button, but without a check for a null dictionary.
    /// </summary>
    private bool SetUIButton(string m_strUI)
    {
        if (_button_target != null && _button_target.name == m_strUI)
        {
            return true;
        }
        _button_target = null;
        if (_button.ContainsKey(m_strUI))
        {
            _button_target = _button[m_strUI];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same cache pattern, for _joystick.
    /// </summary>
    private bool SetUIJoystick(string m_strUI)
    {
        if (_joystick_target != null && _joystick_target.name == m_strUI)
        {
            return true;
        }
        _joystick_target = null;
        if (_joystick.ContainsKey(m_strUI))
        {
            _joystick_target = _joystick[m_strUI];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same cache pattern, for _uiDraggablePanel.
    /// </summary>
    private bool SetUIDraggablePanel(string m_strUI)
    {
        if (_uiDraggablePanel_target != null && _uiDraggablePanel_target.name == m_strUI)
        {
            return true;
        }
        _uiDraggablePanel_target = null;
        if (_uiDraggablePanel.ContainsKey(m_strUI))
        {
            _uiDraggablePanel_target = _uiDraggablePanel[m_strUI];
            return true;
        }
        return false;
    }

    private bool SetUIButtonMessage(string m_strUI, UIButtonMessage.Trigger eTrigger = UIButtonMessage.Trigger.OnClick)
    {

        // A cache hit needs both the name and the trigger to match, because one name can hold
        // several triggers.
        if (_uiButtonMessage_target != null && _uiButtonMessage_target.name == m_strUI && _uiButtonMessage_target.trigger == eTrigger)
        {
            return true;
        }
        _uiButtonMessage_target = null;
        if (_uiButtonMessages.ContainsKey(m_strUI) && _uiButtonMessages[m_strUI].ContainsKey(eTrigger))
        {
            _uiButtonMessage_target = _uiButtonMessages[m_strUI][eTrigger];
            return true;
        }
        return false;
    }

    /// <summary>
    /// A direct lookup that leaves _animation_target unchanged, unlike SetAnimation.
    /// </summary>
    private Animation GetAnimation(string m_strAni)
    {
        if (_animations.ContainsKey(m_strAni))
        {
            return _animations[m_strAni];
        }
        return null;
    }

    /// <summary>
    /// Same single-entry cache as SetUI, here for Animation components held in _animations.
    /// </summary>
    private bool SetAnimation(string m_strAni)
    {
        if (_animation_target != null && _animation_target.name == m_strAni)
        {
            return true;
        }
        _animation_target = null;
        if (_animations.ContainsKey(m_strAni))
        {
            _animation_target = _animations[m_strAni];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing when the animation name is not registered.
    /// </summary>
    public void AnimationPlay(string m_strAni, string m_strClip)
    {
        if (SetAnimation(m_strAni) == false)
        {
            return;
        }
        _animation_target.Play(m_strClip);
        // Each play call also adds one record to _animationList.
        _animationList.Add(new CUI.CAnimationUI(m_strAni, m_strClip));
    }

    public void AnimationStop(string m_strAni, string m_strClip)
    {
        if (SetAnimation(m_strAni) == false)
        {
            return;
        }
        _animation_target.Stop(m_strClip);
    }

    public bool AnimationIsPlaying(string m_strAni, string m_strClip)
    {
        if (SetAnimation(m_strAni) == false)
        {
            return false;
        }
        return _animation_target.IsPlaying(m_strClip);
    }

    /// <summary>
    /// Returns 0 only for an unknown animation name. The clip must exist, because the Animation
    /// indexer returns null for a missing state.
    /// </summary>
    public float AnimationLength(string m_strAni, string m_strClip)
    {
        if (SetAnimation(m_strAni) == false)
        {
            return 0.0f;
        }
        return _animation_target[m_strClip].length;
    }

    /// <summary>
    /// Returns the clip state's current time, with the same precondition that the clip exists.
    /// </summary>
    public float AnimationTime(string m_strAni, string m_strClip)
    {
        if (SetAnimation(m_strAni) == false)
        {
            return 0.0f;
        }
        return _animation_target[m_strClip].time;
    }

    /// <summary>
    /// Setter overload that moves the clip state's playback time, with the same precondition.
    /// </summary>
    public void AnimationTime(string m_strAni, string m_strClip, float m_fTime)
    {
        if (SetAnimation(m_strAni) == false)
        {
            return;
        }
        _animation_target[m_strClip].time = m_fTime;
    }

    /// <summary>
    /// Exact type match against a fixed list, so subclasses of listed widgets are not registered.
    /// Transform is in the list, so plain GameObjects get keys too, which AddDynamicUI later lets a
    /// widget on the same object replace.
    /// </summary>
    protected bool IsUIType(Component ng)
    {
        if (ng == null)
        {
            return false;
        }
        Type t = ng.GetType();
        if (t == typeof(UITexture) ||
            t == typeof(UILabel) ||
            t == typeof(UISprite) ||
            t == typeof(UICheckbox) ||
            t == typeof(UISlider) ||
            t == typeof(UIPanel) ||
            t == typeof(UIGrid) ||
            t == typeof(UISlicedSprite) ||
            t == typeof(UIActionBtn) ||
            t == typeof(UIBtnChangePanel) ||
            t == typeof(UIBtnWWW) ||
            t == typeof(EZUIButton) ||
            t == typeof(EZUIButton3D) ||
            t == typeof(UIListButton) ||
            t == typeof(UIListItem) ||
            t == typeof(UIListItemContainer) ||
            t == typeof(EZUIPanelTab) ||
            t == typeof(UIProgressBar) ||
            t == typeof(UIRadioBtn) ||
            t == typeof(UIRadioBtn3D) ||
            t == typeof(UIScrollList) ||
            t == typeof(EZUISlider) ||
            t == typeof(UIStateToggleBtn) ||
            t == typeof(UIStateToggleBtn3D) ||
            t == typeof(UITextField) ||
            t == typeof(UIVirtualScreen) ||
            t == typeof(UIBistateInteractivePanel) ||
            t == typeof(UIInteractivePanel) ||
            t == typeof(EZUIPanel) ||
            t == typeof(PackedSprite) ||
            t == typeof(SimpleSprite) ||
            t == typeof(Sprite) ||
            t == typeof(SpriteText) ||
            t == typeof(Transform))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for components whose type is exactly Animation.
    /// </summary>
    protected bool IsAnimation(Component ng)
    {
        if (ng == null)
        {
            return false;
        }
        Type t = ng.GetType();
        if (t == typeof(Animation))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Convenience overload with bActive false, so an existing record for the name is replaced.
    /// </summary>
    public bool AddRotatingUI(string m_strUI, float fDelay, float fDuration, bool bReverse, bool bOrderX, bool bOrderY, bool bOrderZ, bool bVisibleBeforeStart)
    {
        return this.AddRotatingUI(m_strUI, fDelay, fDuration, bReverse, bOrderX, bOrderY, bOrderZ, bVisibleBeforeStart, false);
    }

    /// <summary>
    /// Adds a rotation record for the named component over the window that starts after fDelay and
    /// lasts fDuration. Example: at Time.time 10 with fDelay 0.5 and fDuration 2, it runs from 10.5
    /// to 12.5.
    /// </summary>
    public bool AddRotatingUI(string m_strUI, float fDelay, float fDuration, bool bReverse, bool bOrderX, bool bOrderY, bool bOrderZ, bool bVisibleBeforeStart, bool bActive)
    {
        if (SetUI(m_strUI) == false)
        {
            return false;
        }
        CUI.CRotatingUI cRotatingUI = new CUI.CRotatingUI();
        cRotatingUI._compTarget = _target;
        cRotatingUI._nStartTime = Time.time + fDelay;
        cRotatingUI._nEndTime = Time.time + fDelay + fDuration;
        cRotatingUI._bOrderX = bOrderX;
        cRotatingUI._bOrderY = bOrderY;
        cRotatingUI._bOrderZ = bOrderZ;
        cRotatingUI._bReverse = bReverse;
        cRotatingUI._bVisibleBeforeStart = bVisibleBeforeStart;
        // The starting rotation is captured now and restored by UpdateRotatingUI when the window
        // ends.
        cRotatingUI._originalRotation = cRotatingUI._compTarget.transform.localEulerAngles;
        // With bActive false, any existing record under the name is dropped first. With bActive
        // true, the new record is added beside it under the name plus a counter, such as "Icon0",
        // and so on.
        if (bActive == false && _rotatingUI.ContainsKey(_target.name) == true)
        {
            _rotatingUI[_target.name] = null;
            _rotatingUI.Remove(_target.name);
        }
        if (_rotatingUI.ContainsKey(_target.name) == false)
        {
            _rotatingUI.Add(_target.name, cRotatingUI);
        }
        else
        {
            // _rotatingCount is shared by all names and is only incremented here.
            _rotatingUI.Add(_target.name + (_rotatingCount++), cRotatingUI);
        }
        return true;
    }

    /// <summary>
    /// Convenience overload with bActive false for the per-axis degree version.
    /// </summary>
    public bool AddRotatingUI(string m_strUI, float fDelay, float fDuration, byte bDegreeX, byte bDegreeY, byte bDegreeZ, bool bOrderX, bool bOrderY, bool bOrderZ, bool bVisibleBeforeStart)
    {
        return this.AddRotatingUI(m_strUI, fDelay, fDuration, bDegreeX, bDegreeY, bDegreeZ, bOrderX, bOrderY, bOrderZ, bVisibleBeforeStart, false);
    }

    /// <summary>
    /// Each byte is a number of full turns per axis, multiplied by 360 in UpdateRotatingUI. This
    /// overload does not set _bReverse.
    /// </summary>
    public bool AddRotatingUI(string m_strUI, float fDelay, float fDuration, byte bDegreeX, byte bDegreeY, byte bDegreeZ, bool bOrderX, bool bOrderY, bool bOrderZ, bool bVisibleBeforeStart, bool bActive)
    {
        if (SetUI(m_strUI) == false)
        {
            return false;
        }
        CUI.CRotatingUI cRotatingUI = new CUI.CRotatingUI();
        cRotatingUI._compTarget = _target;
        cRotatingUI._nStartTime = Time.time + fDelay;
        cRotatingUI._nEndTime = Time.time + fDelay + fDuration;
        cRotatingUI._byteDegreeX = bDegreeX;
        cRotatingUI._byteDegreeY = bDegreeY;
        cRotatingUI._byteDegreeZ = bDegreeZ;
        cRotatingUI._bOrderX = bOrderX;
        cRotatingUI._bOrderY = bOrderY;
        cRotatingUI._bOrderZ = bOrderZ;
        cRotatingUI._bVisibleBeforeStart = bVisibleBeforeStart;
        cRotatingUI._originalRotation = cRotatingUI._compTarget.transform.localEulerAngles;
        if (bActive == false && _rotatingUI.ContainsKey(_target.name) == true)
        {
            _rotatingUI[_target.name] = null;
            _rotatingUI.Remove(_target.name);
        }
        if (_rotatingUI.ContainsKey(_target.name) == false)
        {
            _rotatingUI.Add(_target.name, cRotatingUI);
        }
        else
        {
            _rotatingUI.Add(_target.name + (_rotatingCount++), cRotatingUI);
        }
        return true;
    }

    /// <summary>
    /// Removes the base record and every counter-suffixed record from name+0 to
    /// name+_rotatingCount. The component keeps whatever rotation it has at that moment.
    /// </summary>
    public void DeleteRotatingUI(string m_strUI)
    {
        if (SetUI(m_strUI) == false)
        {
            return;
        }
        if (_rotatingUI.ContainsKey(_target.name) == true)
        {
            _rotatingUI[_target.name] = null;
            _rotatingUI.Remove(_target.name);
        }
        for (int k = 0; k <= _rotatingCount; k++)
        {
            if (_rotatingUI.ContainsKey(_target.name + k) == true)
            {
                _rotatingUI[_target.name + k] = null;
                _rotatingUI.Remove(_target.name + k);
            }
        }
    }

    /// <summary>
    /// Empties all rotation records and any keys still pending removal, but does not reset
    /// _rotatingCount.
    /// </summary>
    public void ClearRotatingUI()
    {
        List<string> sKey = new List<string>();
        foreach (string key in _rotatingUI.Keys)
        {
            sKey.Add(key);
        }
        for (int k = 0; k < sKey.Count; k++)
        {
            _rotatingUI[sKey[k]] = null;
            _rotatingUI.Remove(sKey[k]);
        }
        _rotatingUI.Clear();
        sKey.Clear();
        for (int k = 0; k < _rotatingListDestroy.Count; k++)
        {
            _rotatingListDestroy[k] = null;
        }
        _rotatingListDestroy.Clear();
    }

    /// <summary>
    /// Advances every rotation record once. Records whose target is gone or whose window has ended
    /// are collected and removed after the loop.
    /// </summary>
    private void UpdateRotatingUI()
    {
        CUI.CRotatingUI cRotatingUI;
        // Entries to drop are gathered in _rotatingListDestroy and removed after the loop, because
        // removing from a dictionary while enumerating its keys throws InvalidOperationException.
        foreach (string key in _rotatingUI.Keys)
        {
            cRotatingUI = _rotatingUI[key];
            // A destroyed Unity target compares equal to null here, so its record is dropped.
            if (cRotatingUI == null || cRotatingUI._compTarget == null)
            {
                _rotatingListDestroy.Add(key);
                continue;
            }
            if (cRotatingUI._nEndTime < Time.time)
            {
                // At the end of the window the captured rotation is restored before the record is
                // dropped.
                cRotatingUI._compTarget.transform.localEulerAngles = cRotatingUI._originalRotation;
                _rotatingListDestroy.Add(key);
                continue;
            }
            if (cRotatingUI._nStartTime > Time.time)
            {
                // Before the window starts, the target and all its descendants are set active or
                // inactive according to _bVisibleBeforeStart. When the flag is set, their
                // ancestors are also activated.
                cRotatingUI._compTarget.gameObject.SetActive(cRotatingUI._bVisibleBeforeStart);
                if (cRotatingUI._bVisibleBeforeStart == true)
                {
                    for (Transform csParent = cRotatingUI._compTarget.transform.parent; csParent != null; csParent = csParent.transform.parent)
                    {
                        csParent.gameObject.SetActive(true);
                    }
                }
                Component[] ngChilds = cRotatingUI._compTarget.GetComponentsInChildren<Component>(true);
                for (int k = 0; k < ngChilds.Length; k++)
                {
                    ngChilds[k].gameObject.SetActive(cRotatingUI._bVisibleBeforeStart);
                }
                continue;
            }
            if (cRotatingUI._bReverse == false)
            {
                // In forward mode each axis is set absolutely from the turn count, so the original
                // angles are replaced. The order flag chooses the sign: with _byteDegreeX 2 and
                // fPer 0.5, X becomes 360 or -360 degrees.
                Vector3 fRot = cRotatingUI._originalRotation;
                float fPer = CDefine.CalPercent(cRotatingUI._nEndTime - cRotatingUI._nStartTime, Time.time - cRotatingUI._nStartTime);
                if (cRotatingUI._bOrderX == true)
                {
                    float fRotX = 360.0f * cRotatingUI._byteDegreeX * fPer;
                    fRot.x = fRotX;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                else
                {
                    float fRotX = -360.0f * cRotatingUI._byteDegreeX * fPer;
                    fRot.x = fRotX;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                if (cRotatingUI._bOrderY == true)
                {
                    float fRotY = 360.0f * cRotatingUI._byteDegreeY * fPer;
                    fRot.y = fRotY;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                else
                {
                    float fRotY = -360.0f * cRotatingUI._byteDegreeY * fPer;
                    fRot.y = fRotY;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                if (cRotatingUI._bOrderZ == true)
                {
                    float fRotZ = 360.0f * cRotatingUI._byteDegreeZ * fPer;
                    fRot.z = fRotZ;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                else
                {
                    float fRotZ = -360.0f * cRotatingUI._byteDegreeZ * fPer;
                    fRot.z = fRotZ;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
            }
            else
            {
                // In reverse mode only the flagged axes change, each to 180 plus 180 times fPer,
                // and the unflagged axes keep their original angles.
                Vector3 fRot = cRotatingUI._originalRotation;
                float fPer = CDefine.CalPercent(cRotatingUI._nEndTime - cRotatingUI._nStartTime, Time.time - cRotatingUI._nStartTime);
                if (cRotatingUI._bOrderX == true)
                {
                    float fRotX = 180.0f + 180.0f * fPer;
                    fRot.x = fRotX;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                if (cRotatingUI._bOrderY == true)
                {
                    float fRotY = 180.0f + 180.0f * fPer;
                    fRot.y = fRotY;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
                if (cRotatingUI._bOrderZ == true)
                {
                    float fRotZ = 180.0f + 180.0f * fPer;
                    fRot.z = fRotZ;
                    cRotatingUI._compTarget.transform.localEulerAngles = fRot;
                }
            }
            // During the window the target, its ancestors and all its descendants are forced
            // active every frame, which overrides any deactivation made elsewhere.
            cRotatingUI._compTarget.gameObject.SetActive(true);
            for (Transform csParent = cRotatingUI._compTarget.transform.parent; csParent != null; csParent = csParent.transform.parent)
            {
                csParent.gameObject.SetActive(true);
            }
            Component[] ngChildsStart = cRotatingUI._compTarget.GetComponentsInChildren<Component>(true);
            for (int k = 0; k < ngChildsStart.Length; k++)
            {
                ngChildsStart[k].gameObject.SetActive(true);
            }
        }
        // The collected keys are removed only after enumeration has finished, and the list is
        // emptied for the next call.
        for (int k = 0; k < _rotatingListDestroy.Count; k++)
        {
            _rotatingUI[_rotatingListDestroy[k]] = null;
            _rotatingUI.Remove(_rotatingListDestroy[k]);
        }
        _rotatingListDestroy.Clear();
    }

    /// <summary>
    /// Forwards an explicit target position with offset 0, bUpDown and bLeftRight true, and bActive
    /// false.
    /// </summary>
    public bool AddMovingUI(string m_strUI, float fDelay, float fDuration, CUI.E_MOVING_UI_POSITION eMovingEndPosition, Vector3 fMovingPosition)
    {
        return this.AddMovingUI(m_strUI, fDelay, fDuration, eMovingEndPosition, 0.0f, true, true, false, fMovingPosition);
    }

    /// <summary>
    /// Forwards Vector3.zero as the position, with bActive false.
    /// </summary>
    public bool AddMovingUI(string m_strUI, float fDelay, float fDuration, CUI.E_MOVING_UI_POSITION eMovingEndPosition, float fOffsetDistance, bool bUpDown, bool bLeftRight)
    {
        return this.AddMovingUI(m_strUI, fDelay, fDuration, eMovingEndPosition, fOffsetDistance, bUpDown, bLeftRight, false, Vector3.zero);
    }

    /// <summary>
    /// Forwards every argument with Vector3.zero as the position.
    /// </summary>
    public bool AddMovingUI(string m_strUI, float fDelay, float fDuration, CUI.E_MOVING_UI_POSITION eMovingEndPosition, float fOffsetDistance, bool bUpDown, bool bLeftRight, bool bActive)
    {
        return this.AddMovingUI(m_strUI, fDelay, fDuration, eMovingEndPosition, fOffsetDistance, bUpDown, bLeftRight, bActive, Vector3.zero);
    }
}
