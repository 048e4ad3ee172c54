using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CGlobalUI
{
    public static CGlobalUI Instance { get { return CSingleton<CGlobalUI>.Instance; } }
    public static CGlobalUI instance { get { return CSingleton<CGlobalUI>.Instance; } }

    // 현재 화면의 _langPath (InitUI sets it); the lobby's is Lobby.
    public string _langPath = string.Empty;
    public string Lobby { get { return CDefine.LOBBY_SCENE_NAME; } }

    public bool isStoreValid;
    public E_REWARD_TYPE m_RewardType { get { return rewardType; } set { rewardType = value; } }
    public Dictionary<int, string> m_dicNewItem { get { return NewItemList; } }

    // 로비 상태
    public float fTouchTime;
    public bool m_bLobbyStart;
    public bool m_bWeeklyAttendance;
    public bool isEggShow;
    public bool isEggLayerShow;
    public bool isUseHelpPage;
    public bool isUseHelpPageSide;
    public bool isFeverTime;
    public List<string> listMapDropMessage = new List<string>();
    // Web event id -> the day ("yyMMdd") its popup was hidden.
    public Dictionary<string, string> m_dicEventPopup = new Dictionary<string, string>();

    // What the result screen leaves for the lobby.
    public bool mPVPCheck;
    public bool mReferenceResultChapterClear;
    public bool mReferenceResultNewRecord;
    // Monster index -> kills in the match, for the hunt quests (the game scene counts them).
    public Dictionary<int, int> mQuestMonsterProgress = new Dictionary<int, int>();
    // Server ids of the reward items won, for the screenshot share.
    public Dictionary<int, string> m_RewardItemShareList = new Dictionary<int, string>();

    public bool flagTermCheck;
    public bool isRequestedImageUpload;

    public partial class cPVPInviteMsg
    {
    }

    /// <summary>
    /// OK/No popup whose No button carries its own data. The title is not shown: the popup has no
    /// title label.
    /// </summary>
    public string NGUIPopupTwoSetOkNo(string label_contents, object ok_data, object no_data, string title, string no_func, string ok_func, CUI p_ui)
    {
        string popupName = NGUIPopupSetOkNo(label_contents, ok_data, ok_func, no_func, p_ui);
        p_ui.SetUIData("Btt_popup_set_ok_no_no" + CDefine.popupSerial, no_data, UIButtonMessage.Trigger.OnClick);
        return popupName;
    }

    // The popups of a check record how many of that check are showing.
    public void NGUICheckNoticeUpdate(GameObject button, UIButtonMessage.Trigger trigger, CHECK_CONTROLLER.CHECK_TYPE type, int count)
    {
        OVERLAPPED_UI_CHECK_SET.Instance.SetCount(type, count);
    }

    public void NGUICheckAccountOverLapUpdate(GameObject button, UIButtonMessage.Trigger trigger, CHECK_CONTROLLER.CHECK_TYPE type)
    {
        OVERLAPPED_UI_CHECK_SET.Instance.SetCount(type, 1);
    }

    public void NGUICheckDisconnectUpdate(GameObject button, UIButtonMessage.Trigger trigger, CHECK_CONTROLLER.CHECK_TYPE type)
    {
        OVERLAPPED_UI_CHECK_SET.Instance.SetCount(type, 1);
    }

    /// <summary>
    /// Warning popup on the current screen; its OK closes it and then runs onOk.
    /// </summary>
    public void warning_popup(string key, Action onOk)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        NGUIPopupSetOk(CLocalization.Get(key), onOk, "EH_btn_warning_popup_OK", p_ctl.CurrentUI);
    }
}
