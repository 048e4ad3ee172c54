/*
 * Builds and tears down the game's popup windows and offers typed getters and setters over named
 * NGUI widgets. Popups are kept as a stack of names in _popupList. An opener instantiates a
 * prefab, attaches it under "Anchor" with the current stack size as a name suffix, and pushes the
 * name. RemovePopupUI either pops the top entry or removes an entry found by substring, and both
 * forms reset Time.timeScale to 1. Widget helpers first select a widget by name, through SetUI or
 * a joystick, button or draggable-panel variant, into a shared target field, and return a default
 * when that selection fails. The consumable rows and the friend-invite flow are joined by checkbox
 * names built from a suffix and an item key, which CalcMoney reads back before the invite reply is
 * sent.
 */
using UnityEngine;
using System.Collections.Generic;
using GameServer;
using System;

public partial class CUI : MonoBehaviour {
    /// <summary>
    /// ==============================================================
    /// 함께하기 친구선물 
    /// ==============================================================
    /// </summary>
    protected void EH_btn_OpenFriendGift() {
        // The suffix is the stack size before the push, so the first popup gets "0" and its close
        // button is looked up as "Btt_friends_close0". That button is wired to RemovePopupUI,
        // which pops whichever popup is on top when it is pressed.
        GameObject newuiObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_friends_gift"));
        string uiindex = PopupUICount().ToString();
        AddDynamicUI(newuiObj.transform, "Anchor", uiindex);
        AddPopupUI("popup_friends_gift(Clone)" + uiindex);
        EditButtonLinkScript("Btt_friends_close" + uiindex, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_friends_close" + uiindex, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
    }

    protected void EH_btn_Tutorial_Next() {
        // Hands control to the tutorial controller and passes this UI so the next step can act on
        // it.
        CTutorialControl tutorialctrl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        tutorialctrl.GoToNextStep(this);
    }

    protected void EH_btn_TopHelpPage() {
        // The help panels are pushed like any other popup, but no buttons are linked here.
        // ExistProcessEscape or RemovePopupUI can still pop them from the stack.
        GameObject newuiObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_main_top_help_panel"));
        string uiindex = PopupUICount().ToString();
        AddDynamicUI(newuiObj.transform, "Anchor", uiindex);
        AddPopupUI("popup_main_top_help_panel(Clone)" + uiindex);
    }
    protected void EH_btn_SideHelpPage() {
        GameObject newuiObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_main_side_help_panel"));
        string uiindex = PopupUICount().ToString();
        AddDynamicUI(newuiObj.transform, "Anchor", uiindex);
        AddPopupUI("popup_main_side_help_panel(Clone)" + uiindex);
    }
    protected void EH_btn_GoEventShop() {
        // This only sends the event-shop request to the game server; no popup is opened here.
        CGameClient client = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        client.SendC_GS_EVENT_SHOP();
    }

    public void OpenNeedCashPopup() {
        // Each of these three handlers builds an OK/No popup from a localized low-currency
        // message, named by the current stack size. OK calls the matching EH_btn_GoShop handler on
        // this object, and No calls RemovePopupUI.
        string msg = CLocalization.Get("script_low_odin", false);
        string name = PopupUICount().ToString();

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(msg, name, "EH_btn_GoShopCash", "RemovePopupUI", this);
    }
    public void OpenNeedGoldPopup() {
        string msg = CLocalization.Get("script_low_gold", false);
        string name = PopupUICount().ToString();

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(msg, name, "EH_btn_GoShopGold", "RemovePopupUI", this);
    }
    public void OpenNeedLifePopup() {
        string msg = CLocalization.Get("script_low_life", false);
        string name = PopupUICount().ToString();

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(msg, name, "EH_btn_GoShopLife", "RemovePopupUI", this);
    }


    /// <summary>
    /// ==============================================================
    /// 소비아이템 스크롤
    /// ==============================================================
    /// </summary>
    protected System.Collections.IEnumerator InitConsumeItemScroll(float delay, string suffix = "") {
        // The wait happens even when the delay is 0, so row creation always runs on a later frame
        // than the caller's.
        yield return new WaitForSeconds(delay);
        // A row a consumable of the item table; its checkbox is named as CalcMoney and CheckMoney read it.
        CItemControl itemctl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // Keys come straight from the consume part of the item table, so rows follow dictionary
        // order. A key whose entry is null still gets a row, although CalcMoney skips it.
        foreach (int iteminfo_key in itemctl.gameItemDB[CItemInfo.e_Part.consume].Keys) {
            GameObject row = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/consume_set_item"));
            AddDynamicUI(row.transform, "consume_item_grid", suffix + iteminfo_key);
        }
    }

    private void EH_btn_review_ok(object sender) {
        // The acceptance is reported to the server first, then the popup is closed, and only then
        // is the store page opened, using an address taken from a localization key.
        CGameClient game_clieht = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        game_clieht.SendC_GS_OPTION_REVIEW(true);
        RemovePopupUI();
        string url_review = CLocalization.Get("script_google_store_url_kakao", false);
        Application.OpenURL(url_review);
    }
    /// <summary>
    /// Declining reports false to the server. The "later" handler below only closes the popup and
    /// sends nothing.
    /// </summary>
    private void EH_btn_review_no(object sender) {
        CGameClient game_clieht = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        game_clieht.SendC_GS_OPTION_REVIEW(false);
        RemovePopupUI();
    }
    private void EH_btn_review_later(object sender) {
        RemovePopupUI();
    }
    private void EH_btn_item_Checkbox(object sender) {
        // The recount runs 0.15 seconds later through a coroutine rather than at once, and the
        // clicked object is passed as the suffix argument.
        StartCoroutine(CheckMoney(0.15f, sender));
    }

    /// <summary>
    /// After the delay, this applies the same per-item selection and single-currency rule as
    /// CalcMoney. Its totals and key list are held only in this coroutine's locals.
    /// </summary>
    public System.Collections.IEnumerator CheckMoney(float delay, object suffix) {
        yield return new WaitForSeconds(delay);
        CItemControl itemctl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        Dictionary<int, CItemInfo> itemList_consume = itemctl.gameItemDB[CItemInfo.e_Part.consume];

        int totGold = 0;
        int totCash = 0;
        int totLife = 0;
        List<int> ItemIndex = new List<int>();

        CItemInfo search_iteminfo;
        foreach (int iteminfo_key in itemList_consume.Keys) {
            search_iteminfo = itemList_consume[iteminfo_key];
            if (search_iteminfo == null) {
                continue;
            }
            // The suffix and the key are concatenated with no separator. For example, suffix
            // "_pvp" and key 1003 give "consume_set_item_Checkbox_pvp1003", which matches the row
            // name that InitConsumeItemScroll built.
            string checkbox_index = "consume_set_item_Checkbox" + suffix + iteminfo_key;
            if (GetUICheckbox(checkbox_index)) {
                if (search_iteminfo.m_iGoldPrice != 0) {
                    totGold += search_iteminfo.m_iGoldPrice;
                } else if (search_iteminfo.m_iCashPrice != 0) {
                    totCash += search_iteminfo.m_iCashPrice;
                } else if (search_iteminfo.m_iLifePrice != 0) {
                    totLife += search_iteminfo.m_iLifePrice;
                }
                ItemIndex.Add(iteminfo_key);
            }

        }
    }
    /// <summary>
    /// Adds onto whatever gold, cash and life already hold and appends to itemIndexes, so callers
    /// must pass zeroed totals and an empty list. Each checked item counts toward only one
    /// currency: the first non-zero of m_iGoldPrice, m_iCashPrice and m_iLifePrice, in that order.
    /// A checked item whose three prices are all zero is still added to itemIndexes.
    /// </summary>
    protected void CalcMoney(ref int gold, ref int cash, ref int life, ref List<int> itemIndexes, string suffix) {
        CItemControl itemctl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        Dictionary<int, CItemInfo> itemList_consume = itemctl.gameItemDB[CItemInfo.e_Part.consume];

        CItemInfo search_iteminfo;
        foreach (int iteminfo_key in itemList_consume.Keys) {
            search_iteminfo = itemList_consume[iteminfo_key];
            if (search_iteminfo == null) {
                continue;
            }
            string checkbox_index = "consume_set_item_Checkbox" + suffix + iteminfo_key;
            // A checkbox that cannot be found reads as unchecked, because GetUICheckbox returns
            // false when SetUI reports no match. Example: gold 100 with cash 7 adds 100 to gold
            // only, while gold 0, cash 5 and life 3 adds 5 to cash only.
            if (GetUICheckbox(checkbox_index)) {
                if (search_iteminfo.m_iGoldPrice != 0) {
                    gold += search_iteminfo.m_iGoldPrice;
                } else if (search_iteminfo.m_iCashPrice != 0) {
                    cash += search_iteminfo.m_iCashPrice;
                } else if (search_iteminfo.m_iLifePrice != 0) {
                    life += search_iteminfo.m_iLifePrice;
                }
                itemIndexes.Add(iteminfo_key);
            }

        }
    }
    public void EH_btn_InvitCallExpand() {
        // The small invite notice is replaced with the full join popup. If the join popup is
        // already open, the only effects are removing the notice and zeroing the invite's Time.
        RemoveDynamicUI("popup_invite_call(Clone)");

        CSingleton<CGlobalUI>.Instance.pvp_invite_msg.Time = 0.0f;
        if (!IsExistPopUIName("popup_PvE_join")) {
            GameObject newObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_PvE_join"));
            // The empty suffix leaves child names plain, such as "Btt_PvE_join_accept" and
            // "txt_PvE_join_timer". This holds only while a single join popup can exist, which the
            // IsExistPopUIName guard above ensures.
            AddDynamicUI(newObj.transform, "Anchor", string.Empty);

            this.AddPopupUI(newObj.name);
            // The caption is the inviter's trimmed user name followed by a fixed two-line
            // invitation text. Passing a null key keeps localization from replacing it.
            this.EditUILabelText("txt_PvE_join_name",
                CSingleton<CGlobalUI>.Instance.GetPVPInviteMsg().UserName.Trim() + " 님의\n함께하기 초대", null);

            this.EditButtonLinkScript("Btt_PvE_join_accept", this, UIButtonMessage.Trigger.OnClick);
            this.EditButtonLinkFunction("Btt_PvE_join_accept", "EH_btn_InvitCallOK", UIButtonMessage.Trigger.OnClick);

            this.EditButtonLinkScript("Btt_PvE_join_cancel", this, UIButtonMessage.Trigger.OnClick);
            this.EditButtonLinkFunction("Btt_PvE_join_cancel", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

            // Starts 22 named timer coroutines, passing indexes 0 to 21; each fires its index in
            // seconds after the popup opens. Because they are started by name, they can be stopped
            // by the same name.
            for (int ii = 0; ii < 22; ii++) {
                StartCoroutine("popup_PvE_join_Time", ii);
            }



            // The rows use the "_pvp" suffix so that EH_btn_InvitCallOK can read their checkboxes
            // back with the same suffix.
            StartCoroutine(InitConsumeItemScroll(0, "_pvp"));
        }
    }
    private void EH_btn_InvitCallOK() {
        // The totals start at zero and the list starts empty, as CalcMoney requires because it
        // only adds to them.
        List<int> itemIndexes = new List<int>();

        int totGold = 0;
        int totCash = 0;
        int totLife = 0;
        CalcMoney(ref totGold, ref totCash, ref totLife, ref itemIndexes, "_pvp");

        // CalcMoney has to run before this removal, while the checkbox rows can still be found by
        // name.
        RemovePopupUI("popup_PvE_join");

        CMapControl mapctl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
        // The invited map is looked up by HonorIndex. A result whose index is 0 counts as not
        // found, and the reply is abandoned silently after the popup has already been closed.
        stMapInfo mapinfo = mapctl.GetMapInfo(CSingleton<CGlobalUI>.Instance.pvp_invite_msg.HonorIndex);
        if (mapinfo.index == 0) {
            return;
        }

        // When life is below the map's heart cost, the low-life popup opens and no reply is sent.
        // Life equal to the cost is enough to continue.
        if (CSingleton<CClient>.Instance.m_Player.m_Info.life < mapinfo.needHeartCount) {
            OpenNeedLifePopup();
            return;
        }

        CGameClient game_clieht = (CGameClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        // The reply carries the chosen item keys, the invite serial number and the invite kind.
        game_clieht.SendC_GS_PVP_RES_INVITE_FRIEND(itemIndexes,
            CSingleton<CGlobalUI>.Instance.pvp_invite_msg.SerialNo, CSingleton<CGlobalUI>.Instance.pvp_invite_msg.sKind);

        CSingleton<CGlobalUI>.Instance.pvp_invite_msg.Time = 0.0f;
        // A waiting popup is shown after the reply. The follow-up coroutine is started by name
        // with 10 so that it can later be stopped by the same name.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", this);
        StartCoroutine("WaitForCloseEmpty", 10);
    }
    private System.Collections.IEnumerator popup_PvE_join_Time(float index) {
        yield return new WaitForSeconds(1.0f * index);

        // The remaining value shrinks from 30 to 0 over the 22 steps using integer math. Index 0
        // gives 30, index 7 gives 14*30/21 = 20, index 20 gives 30/21 = 1, and index 21 gives 0.
        int remainmin = (21 - (int)index) * 30 / 21;
        string strmin = "(" + remainmin.ToString() + ")";

        this.EditUILabelText("txt_PvE_join_timer", strmin, null);
    }

    protected float OpenPopup_equipment_levelup() {
        // Any earlier level-up popup is removed by substring and its pending auto-close is stopped
        // first, so an old timer cannot close the new popup early. The popup then closes itself
        // after its tween time, and that time is returned so callers can wait the same length.
        RemovePopupUI("popup_equipment_levelup(Clone)");
        StopCoroutine("DestroyCopytxtLvUp");
        GameObject newObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
        string name = PopupUICount().ToString();
        AddDynamicUI(newObj.transform, "Anchor", name);
        AddPopupUI("popup_equipment_levelup(Clone)" + name);

        float tweentime = GetTweenTime("popup_equipment_levelup(Clone)" + name);
        StartCoroutine("DestroyCopytxtLvUp", tweentime);
        return tweentime;
    }
    protected float OpenPopup_equipment_levelupfail() {
        // The failure popup follows the same replace-then-auto-close pattern under its own
        // coroutine name, so success and failure timers never stop each other.
        RemovePopupUI("popup_equipment_levelup_fail(Clone)");
        StopCoroutine("DestroyCopytxtLvUpfail");
        GameObject newObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup_fail"));
        string name = PopupUICount().ToString();
        AddDynamicUI(newObj.transform, "Anchor", name);
        AddPopupUI("popup_equipment_levelup_fail(Clone)" + name);

        float tweentime = GetTweenTime("popup_equipment_levelup_fail(Clone)" + name);
        StartCoroutine("DestroyCopytxtLvUpfail", tweentime);
        return tweentime;
    }

    /// <summary>
    /// When the delay ends, this closes whatever popup is on top. That is the level-up popup only
    /// if nothing was pushed after it.
    /// </summary>
    private System.Collections.IEnumerator DestroyCopytxtLvUp(float delay) {
        yield return new WaitForSeconds(delay);
        RemovePopupUI();
    }
    private System.Collections.IEnumerator DestroyCopytxtLvUpfail(float delay) {
        yield return new WaitForSeconds(delay);
        RemovePopupUI();
    }

    protected void OpenWarningStagePopup(string stage) {
        GameObject newObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_warning_stage"));
        string name = PopupUICount().ToString();
        AddDynamicUI(newObj.transform, "Anchor", name);
        AddPopupUI("popup_warning_stage(Clone)" + name);

        // Ready is linked to EH_btn_GoPlayReadyScene and cancel to RemovePopupUI, both found
        // through the stack-size suffix.
        EditButtonLinkScript("Btt_ready_stage" + name, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_ready_stage" + name, "EH_btn_GoPlayReadyScene", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_cancel_stage" + name, this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cancel_stage" + name, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// These delayed helpers let callers schedule a removal or a toggle after an animation.
    /// DelayRemoveEffect removes the effect by the GameObject's name as it is when the delay ends.
    /// </summary>
    public System.Collections.IEnumerator DelayRemovePopupUI(float delay, string popupName) {
        yield return new WaitForSeconds(delay);
        this.RemovePopupUI(popupName);
    }
    public System.Collections.IEnumerator DelayActiveEffect(float delay, string uiName, bool active) {
        yield return new WaitForSeconds(delay);

        this.ActiveUI(uiName, active, true);
    }
    public System.Collections.IEnumerator DelayRemoveEffect(float delay, GameObject effect) {
        yield return new WaitForSeconds(delay);

        this.RemoveDynamicUI(effect.name);
    }
    /// <summary>
    /// _popupList acts as a stack of popup names in opening order. Duplicates are allowed, and its
    /// count doubles as the suffix for the next popup's name.
    /// </summary>
    public void AddPopupUI(string name) {
        _popupList.Add(name);
    }
    public bool RestPopupUI() {
        return (0 < _popupList.Count) ? true : false;
    }
    public int PopupUICount() {
        return _popupList.Count;
    }

    /// <summary>
    /// Returns the top of the stack, or an empty string when no popup is open.
    /// </summary>
    public string GetLastPopupUIName() {
        if (0 < _popupList.Count)
            return _popupList[_popupList.Count - 1];

        return string.Empty;
    }

    /// <summary>
    /// Matching is by substring and returns the oldest matching entry. For example,
    /// "popup_PvE_join" finds "popup_PvE_join(Clone)", and a short name can match several popups.
    /// </summary>
    public string GetPopupUIName(string name) {
        for (int ii = 0; ii < _popupList.Count; ++ii) {
            if (_popupList[ii].Contains(name)) {
                return _popupList[ii];
            }
        }

        return string.Empty;
    }

    public bool IsExistPopUIName(string name) {
        for (int ii = 0; ii < _popupList.Count; ++ii) {
            if (_popupList[ii].Contains(name)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Pops the newest popup: it is hidden, its dynamic UI is removed and its name is dropped.
    /// Time.timeScale is then set to 1 even if other popups stay open.
    /// </summary>
    public void RemovePopupUI() {
        if (0 < _popupList.Count) {
            ActiveUI(_popupList[_popupList.Count - 1], false, true);
            RemoveDynamicUI(_popupList[_popupList.Count - 1]);
            _popupList.RemoveAt(_popupList.Count - 1);
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// Removes the oldest popup whose name contains popupName, rather than the top one. If nothing
    /// matches, the looked-up name is an empty string and that is what gets passed on.
    /// Time.timeScale is reset to 1 whenever any popup is open.
    /// </summary>
    public void RemovePopupUI(string popupName) {
        if (0 < _popupList.Count) {
            string name = GetPopupUIName(popupName);
            ActiveUI(name, false, true);
            RemoveDynamicUI(name);
            _popupList.Remove(name);
            Time.timeScale = 1.0f;
        }
    }

    /// <summary>
    /// While a wait panel or a system OK, OK/No or empty popup is open, this reports the escape as
    /// handled without closing anything. Otherwise it pops the top popup, and it returns false only
    /// when no popup is open.
    /// </summary>
    public bool ExistProcessEscape() {
        if (IsExistPopUIName("pvp_wait_panel(Clone)")) {
            return true;
        }
        if (IsExistPopUIName("popup_set_ok_no(Clone)")) {
            return true;
        }
        if (IsExistPopUIName("popup_set_ok(Clone)")) {
            return true;
        }
        if (IsExistPopUIName("popup_set_empty(Clone)")) {
            return true;
        }
        if (RestPopupUI()) {
            RemovePopupUI();
            return true;
        }
        return false;
    }

    public string UIName {
        get {
            return _langPath;
        }
    }
    /// <summary>
    /// Sets the named label up for letter-by-letter output, with one letter per update, emptied
    /// text and counters at zero. It then calls UpdateMessage until that returns false, so the
    /// whole loop runs inside this call before the process is returned.
    /// </summary>
    public CMessageProcess EditUILabelTextMessageProcess(string labelName, string message, float delay = 0) {
        CMessageProcess process = new CMessageProcess();
        process.SetFontInterval(Screen.width, 20.0f, 1);
        process.m_label = (UILabel)GetUI(labelName);
        process.m_label.text = string.Empty;
        process.m_parent = process.m_label.transform.parent;
        process.m_strMessage = message;
        process.m_nLetterIndex = 0;
        process.ResetMessageText(false);
        process.m_strEmptyText = process.GetEmptyMessageText(null);
        process.m_nLettersPerUpdate = 1;
        process.m_lineCounter.m_nCount = 0;
        process.m_fDelay = delay;
        while (process.UpdateMessage()) {
        }
        return process;
    }
    /// <summary>
    /// With a key, the label is registered for localization and the localized string replaces text
    /// whenever the lookup is not null. Without a key, an existing localization entry has its key
    /// cleared and its font reset unless it is marked fixed. A null text leaves the label's text
    /// unchanged.
    /// </summary>
    public void EditUILabelText(string name, string text, string key = null) {
        if (!SetUI(name))
            return;
        if (!string.IsNullOrEmpty(key)) {
            AddLocalizeComp(_target, key);
            CLocalizeComp item = FindLocalizeComp(_target);
            string label = CLocalization.Get(key, item != null && item.m_bForceEnglish);
            if (label != null) {
                text = label;
            }
        } else {
            CLocalizeComp item = FindLocalizeComp(_target);
            if (item != null) {
                if (_target.GetType() == typeof(UILabel) && !item.m_bFixedFont) {
                    CLocalization.ResetFont((UILabel)_target, item.m_bForceEnglish);
                }
                item.m_strKey = null;
            }
        }
        if (text != null) {
            ((UILabel)_target).text = text;
        }
    }
    /// <summary>
    /// Each accessor below first selects the widget by name through SetUI into _target. It returns
    /// a default (empty string, null, 0, white or false) when that fails, and otherwise casts
    /// _target to the expected widget type.
    /// </summary>
    public string GetUILabelText(string name) {
        if (!SetUI(name))
            return string.Empty;

        return ((UILabel)_target).text;
    }

    public void SetUILabelFont(string name, UIFont font) {
        if (!SetUI(name))
            return;

        ((UILabel)_target).font = font;
    }
    public UIFont GetUILabelFont(string name) {
        if (!SetUI(name))
            return null;

        return ((UILabel)_target).font;
    }

    public string GetLabelText(string name) {
        if (!SetUI(name))
            return string.Empty;

        return ((UILabel)_target).text;
    }

    public float GetUILabelWidth(string name) {
        if (!SetUI(name))
            return 0.0f;

        return ((UILabel)_target).lineWidth;
    }

    public float GetUILabelHeight(string name) {
        if (!SetUI(name))
            return 0.0f;

        return ((UILabel)_target).lineHeight;
    }

    public Color GetUISpriteColor(string name) {
        if (!SetUI(name))
            return Color.white;

        return ((UIWidget)_target).color;
    }
    public void SetUISpriteColor(string name, Color color) {
        if (!SetUI(name))
            return;

        ((UIWidget)_target).color = color;
    }

    /// <summary>
    /// Besides setting isChecked, this sets the alpha of the check sprite's recorded original color
    /// to 1 or 0. Code that later restores original colors then shows or hides the check mark to
    /// match.
    /// </summary>
    public void SetUICheckbox(string name, bool check) {
        if (!SetUI(name))
            return;

        UICheckbox comp = (UICheckbox)_target;
        if (comp.checkSprite != null) {
            COriginalUIInfo originalInfo = GetOriginalUIInfo(comp.checkSprite.name);
            if (originalInfo != null) {
                Color color = originalInfo._color;
                if (check)
                    color.a = 1.0f;
                else
                    color.a = 0.0f;

                originalInfo._color = color;
            }
        }
        comp.isChecked = check;
    }
    public bool GetUICheckbox(string name) {
        if (!SetUI(name))
            return false;

        return ((UICheckbox)_target).isChecked;
    }
    public void SetUICheckboxTweenTime(string name, float tweenTime) {
        if (!SetUI(name))
            return;

        ((UICheckbox)_target).checkSpriteTweenTime = tweenTime;
    }

    public void EditUISpriteAtlas(string name, UIAtlas atlas) {
        if (!SetUI(name))
            return;

        ((UISprite)_target).atlas = atlas;
    }
    public void EditUISprite(string name, string spriteName) {
        if (!SetUI(name))
            return;

        ((UISprite)_target).spriteName = spriteName;
    }
    public void EditUISpriteType(string name, UISprite.Type type) {
        if (!SetUI(name))
            return;

        ((UISprite)_target).type = type;
    }
    public void EditUISpriteFillDirection(string name, UISprite.FillDirection direction) {
        if (!SetUI(name))
            return;

        ((UISprite)_target).fillDirection = direction;
    }
    public void EditUISpriteInvert(string name, bool invert) {
        if (!SetUI(name))
            return;

        ((UISprite)_target).invert = invert;
    }
    public void EditUISpriteFillAmount(string name, float amount) {
        if (!SetUI(name))
            return;

        ((UISprite)_target).fillAmount = amount;
    }

    /// <summary>
    /// The sizes come from the sprite's mainTexture, meaning the whole texture it draws from rather
    /// than the sprite's own rectangle.
    /// </summary>
    public float GetUISpriteWidth(string name) {
        if (!SetUI(name))
            return 0.0f;

        return ((UISprite)_target).mainTexture.width;
    }
    public float GetUISpriteHeight(string name) {
        if (!SetUI(name))
            return 0.0f;

        return ((UISprite)_target).mainTexture.height;
    }
    public string GetUISpriteName(string name) {
        if (!SetUI(name))
            return string.Empty;

        return ((UISprite)_target).spriteName;
    }

    public void EditUIPanelAlpha(string name, float alpha) {
        if (!SetUI(name))
            return;

        ((UIPanel)_target).alpha = alpha;
    }

    public void SetUIGridRepositionNow(string name, bool reposition) {
        if (!SetUI(name))
            return;

        ((UIGrid)_target).repositionNow = reposition;
    }
    /// <summary>
    /// Returns false when the panel has no SpringPanel component, which reads the same as a
    /// disabled one.
    /// </summary>
    public bool GetSpringPanelEnable(string name) {
        if (!SetUI(name))
            return false;

        SpringPanel sp = (SpringPanel)((UIPanel)_target).GetComponent(typeof(SpringPanel));
        if (sp == null) {
            return false;
        }

        return sp.enabled;
    }

    /// <summary>
    /// A null texture is ignored and the current texture stays. The path overload assigns whatever
    /// the load returns.
    /// </summary>
    public void EditUITexture(string name, Texture2D texture) {
        if (texture == null) {
            return;
        }

        if (!SetUI(name))
            return;

        ((UITexture)_target).mainTexture = texture;
    }
    public void EditUITexture(string name, string path) {
        if (!SetUI(name))
            return;

        Texture2D tex = (Texture2D)ResourceSwitcher.Load(path, typeof(Texture2D));
        ((UITexture)_target).mainTexture = tex;
    }

    /// <summary>
    /// The joystick and button accessors use their own lookups (SetUIJoystick, SetUIButton) and
    /// their own fields rather than _target.
    /// </summary>
    public Vector2 GetUIJoystickPosition(string name) {
        if (!SetUIJoystick(name))
            return Vector2.zero;

        return _joystick_target.position;
    }

    public int GetUIJoystickTabCount(string name) {
        if (!SetUIJoystick(name))
            return 0;

        return _joystick_target.tapCount;
    }

    public bool GetUIButtonPressed(string name) {
        if (!SetUIButton(name))
            return false;

        return _button_target.isPressed;
    }
    /// <summary>
    /// When includeChildren is set, the enabled state also goes to every component in the hierarchy
    /// whose type is exactly UIButton, inactive ones included; subclasses are skipped. Colors are
    /// then restored from the saved originals or set to the button's disabled color.
    /// </summary>
    public void SetUIButtonEnabled(string name, bool isEnabled, bool includeChildren = true) {
        if (!SetUIButton(name))
            return;

        _button_target.isEnabled = isEnabled;
        if (includeChildren) {
            Component[] comps = _button_target.GetComponentsInChildren<Component>(true);
            for (int ii = 0; ii < comps.Length; ++ii) {
                if (comps[ii].GetType() == typeof(UIButton)) {
                    UIButton uiButton = (UIButton)comps[ii];
                    uiButton.isEnabled = isEnabled;
                }
            }
        }

        if (isEnabled) {
            RevertOriginalColor(name, includeChildren);
        } else {
            SetColor(name, _button_target.disabledColor, includeChildren);
        }
    }
    public void SetUIButtonUpdateColor(string name) {
        if (!SetUIButton(name))
            return;

        _button_target.isEnabled = false;
        // Disables the button and calls UpdateColor(false, true) right away rather than waiting
        // for the button's own update.
        _button_target.UpdateColor(false, true);
    }
    public void SetUIDraggablePanelLastPos(string name, Vector3 pos) {
        // A zero vector is treated as no saved position and leaves the panel where it is.
        if (pos == Vector3.zero) {
            return;
        }

        if (!SetUIDraggablePanel(name))
            return;

        _uiDraggablePanel_target.MoveAbsoluteUser(pos);
    }

    public Vector3 GetUIDraggablePanelLastPos(string name) {
        if (!SetUIDraggablePanel(name))
            return Vector3.zero;

        return _uiDraggablePanel_target.lastPosition;
    }

    public System.Collections.IEnumerator UIDraggablePanelRestrictWithinBoundsForce(string name, float delay) {
        yield return new WaitForSeconds(delay);
        // Acts on whatever _uiDraggablePanel_target holds when the delay ends, not on a panel
        // looked up by name; name is only forwarded to RestrictWithinBounds.
        _uiDraggablePanel_target.RestrictWithinBounds(name, true, false);
    }

    public void EditUISliderValue(string name, float value) {
        if (!SetUI(name))
            return;

        ((UISlider)_target).sliderValue = value;
    }
    public void SetItemSet(string index, CItem item, bool selected, bool showEquipped = false) {
        // Fills one item slot whose child widgets share the index suffix, and a null item leaves
        // the slot untouched. A long press on "button_item" plus the index calls
        // SetItemInfomation, with the item's serverId attached as data.
        if (item == null)
            return;

        EditButtonLinkScript("button_item" + index, this, UIButtonMessage.Trigger.OnLongPress);
        EditButtonLinkFunction("button_item" + index, "SetItemInfomation", UIButtonMessage.Trigger.OnLongPress);
        SetUIData("button_item" + index, item.serverId, UIButtonMessage.Trigger.OnLongPress);

        // Chooses the icon atlas by part. Only necklace, ring and earring show the colored
        // overlay, using "rune_color_01" to "rune_color_03" in that order. Parts not listed here,
        // such as consume, keep the atlas the icon already had.
        switch (item.m_eItemPart) {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.costume_weapon: {
                    GameObject atlas_button_weapon = (GameObject)ResourceSwitcher.Load("Atlas/weapon_set",
                            typeof(GameObject));
                    UIAtlas atlas_wp_set = (UIAtlas)atlas_button_weapon.GetComponent(typeof(UIAtlas));
                    EditUISpriteAtlas("item_icon" + index, atlas_wp_set);
                    ActiveUI("item_color" + index, false, true);
                }
                break;
            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.costume_armor: {
                    GameObject atlas_button_armor = (GameObject)ResourceSwitcher.Load("Atlas/armor_set",
                            typeof(GameObject));
                    UIAtlas atlas_ar_set = (UIAtlas)atlas_button_armor.GetComponent(typeof(UIAtlas));
                    EditUISpriteAtlas("item_icon" + index, atlas_ar_set);
                    ActiveUI("item_color" + index, false, true);
                }
                break;
            case CItemInfo.e_Part.accessory: {
                    GameObject atlas_button_accessy = (GameObject)ResourceSwitcher.Load("Atlas/shop_accessory_set",
                            typeof(GameObject));
                    UIAtlas atlas_ax_set = (UIAtlas)atlas_button_accessy.GetComponent(typeof(UIAtlas));
                    EditUISpriteAtlas("item_icon" + index, atlas_ax_set);
                    ActiveUI("item_color" + index, false, true);
                }
                break;
            case CItemInfo.e_Part.necklace:
            case CItemInfo.e_Part.ring:
            case CItemInfo.e_Part.earring: {
                    GameObject atlas_button_rune = (GameObject)ResourceSwitcher.Load("Atlas/Rune_set",
                            typeof(GameObject));
                    UIAtlas atlas_rn_set = (UIAtlas)atlas_button_rune.GetComponent(typeof(UIAtlas));
                    EditUISpriteAtlas("item_icon" + index, atlas_rn_set);
                    EditUISpriteAtlas("item_color" + index, atlas_rn_set);

                    ActiveUI("item_color" + index, true, true);
                    switch (item.m_eItemPart) {
                        case CItemInfo.e_Part.necklace:
                            EditUISprite("item_color" + index, "rune_color_01");
                            break;
                        case CItemInfo.e_Part.ring:
                            EditUISprite("item_color" + index, "rune_color_02");
                            break;
                        case CItemInfo.e_Part.earring:
                            EditUISprite("item_color" + index, "rune_color_03");
                            break;
                    }
                }
                break;
        }
        // The aura shows only when the value is above 4. The same value indexes
        // CDefine.cfItemKindNameTable, so it must stay inside that array.
        ActiveUI("item_aura" + index, item.m_iGrade > 4, true);
        // The icon is hidden when the icon name is empty, but that sprite name is still assigned.
        ActiveUI("item_icon" + index, !string.IsNullOrEmpty(item.m_strIconName), false);
        EditUISprite("item_icon" + index, item.m_strIconName);
        EditUISprite("rarity_num" + index, CDefine.cfItemKindNameTable[item.m_iGrade]);

        // The level label is hidden for those three parts. Other parts show "Lv.N", with "(Max)"
        // appended when IsMaxLevel is true; for example, level 10 at max shows "Lv.10(Max)".
        if (item.m_eItemPart == CItemInfo.e_Part.necklace ||
            item.m_eItemPart == CItemInfo.e_Part.ring ||
            item.m_eItemPart == CItemInfo.e_Part.earring) {
            ActiveUI("txt_level" + index, false, true);
        } else {
            if (item.IsMaxLevel()) {
                EditUILabelText("txt_level" + index, "Lv." + item.m_iGrowLevel + "(Max)");
            } else {
                EditUILabelText("txt_level" + index, "Lv." + item.m_iGrowLevel.ToString());
            }
            ActiveUI("txt_level" + index, true, true);
        }

        if (showEquipped) {
            ActiveUI("equiped_check" + index, item.m_bEquipped, true);
        } else {
            ActiveUI("equiped_check" + index, false, true);
        }

        ActiveUI("selected_box" + index, selected, true);

        ActiveUI("element" + index, false, true);

        // For these parts, the rarity number set above is hidden again.
        switch (item.m_eItemPart) {
            case CItemInfo.e_Part.accessory:
            case CItemInfo.e_Part.consume:
            case CItemInfo.e_Part.etc:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor: {
                    ActiveUI("rarity_num" + index, false, true);
                }
                break;
        }
        SetAlpha("txt_level" + index, 0.04f, false);

    }

    public void SetItemInfomation(object sender) {
        long ItemUId = 0;
        // Data stored for a long press is checked before data stored for a click. Unboxing a boxed
        // int as long throws, so the catch reads the same value again as int. When neither trigger
        // has data, the id stays 0.
        if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnLongPress) != null) {
            try {
                ItemUId = (long)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnLongPress);
            }
            catch {
                ItemUId = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnLongPress);
            }
        } else if (GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick) != null) {
            try {
                ItemUId = (long)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
            }
            catch {
                ItemUId = (int)GetUIData(((GameObject)sender).name, UIButtonMessage.Trigger.OnClick);
            }
        }

        CItemControl itemctl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // The id is first looked up among the player's items. If none matches, it is reused as an
        // item-table key and a CItem is built from that entry with fixed extra arguments. If
        // neither lookup finds anything, no popup opens.
        CItem itm = CSingleton<CClient>.Instance.m_Player.m_Info.GetItem(ItemUId);
        if (itm == null) {
            CItemInfo itemInfo = itemctl.GetItemInfo((int)ItemUId);
            if (itemInfo == null) {
                return;
            }
            itm = new CItem(0, itemInfo.m_typeShopType, itemInfo.m_ePartType, itemInfo.m_iAffix, itemInfo.m_strIconName, false, 0, 1);
        }

        // The fixed suffix keeps only one detail popup alive: any earlier one is removed by
        // substring before the new one is pushed.
        string name = "SetItemInfomation";

        RemovePopupUI("popup_item_detail02_Panel");
        GameObject newObj = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_item_detail02_Panel"));
        AddDynamicUI(newObj.transform, "Anchor", name);
        AddPopupUI("popup_item_detail02_Panel(Clone)" + name);

        SetDetailIfomation(itm, name, false);
    }

    public string GetItemPartAtlas(CItemInfo.e_Part part) {
        // Every listed part maps to the same atlas path. Any other part, such as consume or etc,
        // gets an empty string.
        switch (part) {
            case CItemInfo.e_Part.weapon:
            case CItemInfo.e_Part.armor:
            case CItemInfo.e_Part.necklace:
            case CItemInfo.e_Part.ring:
            case CItemInfo.e_Part.earring:
            case CItemInfo.e_Part.accessory:
            case CItemInfo.e_Part.material:
            case CItemInfo.e_Part.costume_weapon:
            case CItemInfo.e_Part.costume_armor:
            case CItemInfo.e_Part.pet:
                return "Atlas/item_set";
        }

        return string.Empty;
    }
}
