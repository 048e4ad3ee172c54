/*
 * Tracks the player's game friends and invitable contacts and builds a two-tab popup: game friends
 * with present buttons, contacts with invite buttons. Server packets (KakaoFriendList,
 * KakaoFriendUpdate, KakaoInviteList) fill lstKakaoFriendInfo and lstKakaoInviteFriend, and
 * InitScroll reads them when it rebuilds the rows. SetKakaoFriends must run before friend packets
 * arrive, because UpdateFriend only fills records that already exist. Button handlers store the
 * chosen friend in m_strOtherplayID and m_strSendNickName, ask for confirmation and send a link
 * message; the asynchronous callbacks then report to the game server using those stored values.
 * Profile pictures are looked up in an in-memory cache, then in a local folder, then downloaded,
 * and a download can be saved to that folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using GameServer;
using NetworkLibraryForUnity;

/// <summary>
/// One shared component, reached through Instance or Kakao, holds all friend state, so every popup
/// opening works on the same lists, tab and texture cache.
/// </summary>
public class CFriendKakao : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by the Instance getter and reused afterwards.
    /// </summary>
    private static CFriendKakao instance;

    private int m_iStartIndex = 0;
    /// <summary>
    /// Overwritten by each invite-list packet and raised by one after each completed invite.
    /// EH_btn_friend_sendcheck refuses to start an invite once it reaches 30.
    /// </summary>
    private int m_iInviteCount = 0;

    /// <summary>
    /// One record per game friend, matched by m_strInviteUserno, which holds the id without the
    /// "KAKAO" marker that server ids carry.
    /// </summary>
    public class CKakaoFriendInfo
    {
        /// <summary>
        /// A nonzero value makes InitScroll show the present button for this friend; zero hides it.
        /// </summary>
        public long lCash;
        public string m_strInviteUserno;
        public int m_iFriendLV;
        /// <summary>
        /// The moment the present button becomes usable again; InitScroll compares it with
        /// DateTime.Now.
        /// </summary>
        public DateTime tLastPresentTime;
        /// <summary>
        /// InitScroll treats this as a count of minutes and subtracts it from the current time to
        /// show the last connection.
        /// </summary>
        public int iOnline;

        public CKakaoFriendInfo()
        {
            m_strInviteUserno = string.Empty;
            DateTime datetime = DateTime.MinValue;
            // Two days after DateTime.MinValue lies far in the past, so a new record counts as
            // ready for a present until UpdateFriend sets a real time.
            tLastPresentTime = datetime.AddDays(2);
        }
    };

    /// <summary>
    /// Keyed by profile image URL and shared by all rows, so each picture is decoded once per run
    /// of the program.
    /// </summary>
    private Dictionary<string, Texture2D> dicProfileTexture = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Rebuilt by SetKakaoFriends in the order of arrGameFriend; packets only update entries
    /// already present.
    /// </summary>
    private List<CKakaoFriendInfo> lstKakaoFriendInfo = new List<CKakaoFriendInfo>();

    /// <summary>
    /// Ids already invited, stored without the marker; InitScroll hides the invite button on their
    /// rows.
    /// </summary>
    private List<string> lstKakaoInviteFriend = new List<string>();
    /// <summary>
    /// Public copy of the game friend ids, in the same order as lstKakaoFriendInfo.
    /// </summary>
    public List<string> m_lstKakaoFriend = new List<string>();

    private string m_strSendNickName = string.Empty;
    /// <summary>
    /// The friend chosen by the last gift or invite button. The link-message callbacks read it when
    /// they run, so a later selection made before a callback returns replaces the id that callback
    /// uses.
    /// </summary>
    private string m_strOtherplayID = string.Empty;
    private DateTime m_tScrollTime = DateTime.Now;

    /// <summary>
    /// The numeric values are stored as button data on the two tabs and read back by
    /// EH_btn_FriendSection.
    /// </summary>
    public enum E_KAKAO_FRIEND_SECTION
    {
        GAME_FRIEND = 1,
        FRIEND_INVITE = 2
    }

    /// <summary>
    /// Remembered between openings of the popup, so it reopens on the last tab shown.
    /// </summary>
    private E_KAKAO_FRIEND_SECTION m_e_section = E_KAKAO_FRIEND_SECTION.GAME_FRIEND;

    /// <summary>
    /// Folder for saved profile pictures, checked by DownloadEditUITexture and written by
    /// DownloadProfileImage.
    /// </summary>
    protected static readonly string m_strKakaoPath = Application.persistentDataPath + "/image_cash/";

    /// <summary>
    /// Looks for an existing component in the loaded scenes first and creates a new GameObject
    /// carrying one only if none is found.
    /// </summary>
    public static CFriendKakao Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CFriendKakao)) as CFriendKakao;

                if (instance == null)
                {
                    instance = new GameObject("CFriendKakao").AddComponent<CFriendKakao>();
                }
            }

            return instance;
        }
    }
    public static CFriendKakao Kakao { get { return Instance; } }

    /// <summary>
    /// Keeps the component, its lists and its texture cache alive across scene loads.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Replaces the invite list from the packet. For an entry "KAKAO12345", Split on "KAKAO" gives
    /// ["", "12345"] and "12345" is kept. An entry without the marker splits into one piece and is
    /// dropped. With several markers, only the second piece is kept.
    /// </summary>
    public void KakaoInviteList(CGamePacket.GS_C_KAKAO_INVITE_LIST iInvite)
    {
        lstKakaoInviteFriend.Clear();

        if (iInvite.invitefriendlist.array != null
            && iInvite.invitefriendlist.array.Length > 0)
        {
            for (int iCount = 0; iCount < iInvite.invitefriendlist.array.Length; iCount++)
            {
                string strKakaoUser = iInvite.invitefriendlist.array[iCount].str;

                string[] strKakaoSplit = strKakaoUser.Split(new string[] { "KAKAO" }, StringSplitOptions.None);
                if (strKakaoSplit.Length > 1)
                {
                    lstKakaoInviteFriend.Add(strKakaoSplit[1]);
                }
            }
        }

        // The server's count replaces the local one, including increments made after earlier
        // invites.
        m_iInviteCount = iInvite.iCount.n;

        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        // Redraws only while the invite tab is showing in an open popup; otherwise the next
        // InitScroll picks up the new list.
        if (m_e_section == E_KAKAO_FRIEND_SECTION.FRIEND_INVITE
            && cFC.m_cUIManager.IsExistPopUIName("popup_kakao_friend(Clone)") == true)
        {
            StartCoroutine(InitScroll(0f));
        }
    }

    /// <summary>
    /// A packet without a list, or with an empty one, is ignored. Friends in the packet that are not
    /// in lstKakaoFriendInfo are skipped by UpdateFriend.
    /// </summary>
    public void KakaoFriendList(CGamePacket.GS_C_KAKAO_FRIEND_LIST iKakaoFriend)
    {
        if (iKakaoFriend.friendlist == null || iKakaoFriend.friendlist.array == null)
        {
            return;
        }

        CGamePacket.PackFriend[] pf = iKakaoFriend.friendlist.array;
        for (int i = 0; i < pf.Length; i++)
        {
            UpdateFriend(pf[i].id.str, pf[i]);
        }
    }

    /// <summary>
    /// The server's answer to a present. The first removal closes the topmost popup, which is the
    /// waiting popup opened by onSendPresentLinkMessageComplete. The friend's record is then
    /// refreshed so that the redraw shows the new cooldown.
    /// </summary>
    public void KakaoFriendUpdate(CGamePacket.GS_C_KAKAO_FRIEND_GIFT iGift)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        cFC.m_cUIManager.RemovePopupUI();
        UpdateFriend(iGift.pf.id.str, iGift.pf);

        StartCoroutine(InitScroll(0f));
    }

    /// <summary>
    /// Starts every record from default values, so cash, level and cooldown data from earlier
    /// packets are lost until the next friend-list packet arrives. Null entries in arrGameFriend
    /// are skipped.
    /// </summary>
    public void SetKakaoFriends()
    {
        lstKakaoFriendInfo.Clear();
        m_lstKakaoFriend.Clear();
        foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrGameFriend)
        {
            if (member == null)
            {
                continue;
            }

            CKakaoFriendInfo info = new CKakaoFriendInfo();
            info.m_strInviteUserno = member.UserID;
            lstKakaoFriendInfo.Add(info);
            m_lstKakaoFriend.Add(member.UserID);
        }
    }

    /// <summary>
    /// Strips the marker the same way KakaoInviteList does, so "KAKAO12345" matches the record
    /// "12345". An id without the marker is compared as it is.
    /// </summary>
    private void UpdateFriend(string strID, CGamePacket.PackFriend pFriend)
    {
        string[] strKakaoSplit = strID.Split(new string[] { "KAKAO" }, StringSplitOptions.None);
        if (strKakaoSplit.Length > 1)
        {
            strID = strKakaoSplit[1];
        }

        for (int i = 0; i < lstKakaoFriendInfo.Count; i++)
        {
            if (lstKakaoFriendInfo[i].m_strInviteUserno.Equals(strID))
            {
                lstKakaoFriendInfo[i].lCash = pFriend.cash.n;
                lstKakaoFriendInfo[i].m_iFriendLV = pFriend.lv.n;
                // The server time is read as an offset from DateTime.MinValue. An offset of 0 to 1
                // day counts as time already spent in a 24-hour cooldown. With an offset of 6
                // hours (21600 s), the cooldown ends at now plus 64800 s, or 18 hours. Any other
                // offset sets MinValue, which makes a present available at once.
                TimeSpan tSpan = pFriend.atime.time - DateTime.MinValue;
                if (tSpan.TotalDays <= 1
                    && tSpan.TotalDays >= 0)
                {
                    lstKakaoFriendInfo[i].tLastPresentTime = DateTime.Now.AddSeconds(86400 - tSpan.TotalSeconds);
                }
                else
                {
                    lstKakaoFriendInfo[i].tLastPresentTime = DateTime.MinValue;
                }
                lstKakaoFriendInfo[i].iOnline = pFriend.iOnline.n;

                // Only the first record with this id is updated.
                break;
            }
        }
    }

    /// <summary>
    /// Linear search on the exact stored id. InitScroll skips game friends for whom this returns
    /// null.
    /// </summary>
    public CKakaoFriendInfo GetKakaoFriendInfo(string strID)
    {
        for (int i = 0; i < lstKakaoFriendInfo.Count; i++)
        {
            if (lstKakaoFriendInfo[i].m_strInviteUserno.Equals(strID))
            {
                return lstKakaoFriendInfo[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Reached through the close button, which ShowKakaoFriendsPopup links to this handler by name;
    /// it closes the topmost popup.
    /// </summary>
    private void EH_btn_GoBack()
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        cFC.m_cUIManager.RemovePopupUI();
    }

    /// <summary>
    /// Opens a fresh popup, links its buttons to this component and draws the current tab. The two
    /// tab buttons carry their section value as data, which EH_btn_FriendSection reads back.
    /// </summary>
    public void ShowKakaoFriendsPopup()
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;

        GameObject objPrefabs = (GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_kakao_friend");

        // After the removal, a new popup is created only when GetUI no longer finds one under the
        // clone name.
        cFC.m_cUIManager.RemoveDynamicUI("popup_kakao_friend(Clone)");
        if (cFC.m_cUIManager.GetUI("popup_kakao_friend(Clone)") == null)
        {
            GameObject objPopup = Instantiate(objPrefabs);
            cFC.m_cUIManager.AddDynamicUI(objPopup.transform, "Anchor", string.Empty);
        }

        cFC.m_cUIManager.AddPopupUI("popup_kakao_friend(Clone)");

        cFC.m_cUIManager.EditButtonLinkScript("Btt_tab_0", this, UIButtonMessage.Trigger.OnClick);
        cFC.m_cUIManager.SetUIData("Btt_tab_0", E_KAKAO_FRIEND_SECTION.GAME_FRIEND, UIButtonMessage.Trigger.OnClick);

        cFC.m_cUIManager.EditButtonLinkScript("Btt_tab_1", this, UIButtonMessage.Trigger.OnClick);
        cFC.m_cUIManager.SetUIData("Btt_tab_1", E_KAKAO_FRIEND_SECTION.FRIEND_INVITE, UIButtonMessage.Trigger.OnClick);

        cFC.m_cUIManager.EditButtonLinkScript("Btt_kakao_friend_close", this, UIButtonMessage.Trigger.OnClick);
        cFC.m_cUIManager.EditButtonLinkFunction("Btt_kakao_friend_close", "EH_btn_GoBack", UIButtonMessage.Trigger.OnClick);

        // The empty-list message stays hidden until InitScroll decides whether the current list is
        // empty.
        cFC.m_cUIManager.ActiveUI("empty_text_kakao_friend", false, true);

        SetTabSection();
        StartCoroutine(InitScroll(0f));
    }

    /// <summary>
    /// Highlights the tab that matches m_e_section; any other value leaves both highlights as they
    /// were.
    /// </summary>
    private void SetTabSection()
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (m_e_section == E_KAKAO_FRIEND_SECTION.GAME_FRIEND)
        {
            cFC.m_cUIManager.ActiveUI("select_tab_0", true, true);
            cFC.m_cUIManager.ActiveUI("select_tab_1", false, true);
        }
        else if (m_e_section == E_KAKAO_FRIEND_SECTION.FRIEND_INVITE)
        {
            cFC.m_cUIManager.ActiveUI("select_tab_0", false, true);
            cFC.m_cUIManager.ActiveUI("select_tab_1", true, true);
        }
    }

    /// <summary>
    /// Switches tabs. A button without data is ignored, and clicking the tab already shown does not
    /// redraw.
    /// </summary>
    private void EH_btn_FriendSection(object _object)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        // GetUIData returns the boxed enum stored by SetUIData; it is unboxed as int and cast back
        // to the section.
        E_KAKAO_FRIEND_SECTION eData = (E_KAKAO_FRIEND_SECTION)(int)cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick);
        if (m_e_section == eData)
        {
            return;
        }

        m_e_section = eData;
        SetTabSection();
        StartCoroutine(InitScroll(0f));
    }

    /// <summary>
    /// Waits fTime seconds, resets the scroll position and deletes every row from both lists, then
    /// builds rows for the current tab only. Each row's child objects are named with the member's
    /// UserID appended, and the later calls use those names to reach the right row.
    /// </summary>
    IEnumerator InitScroll(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        cFC.m_cUIManager.SetUIDraggablePanelLastPos("kakao_friend_list_Panel", cFC.m_cUIManager.GetOriginalUIPosition("kakao_friend_list_Panel"));

        GameObject objPrefabs = (GameObject)ResourceSwitcher.Load("Prefabs/UI/kakao_friend_item");

        cFC.m_cUIManager.EditUILabelText("empty_text_kakao_friend", null, "script_kakao_nofriend");

        foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrGameFriend)
        {
            if (member == null)
            {
                continue;
            }

            // Rows of both tabs are removed because the other tab may have been drawn last.
            cFC.m_cUIManager.RemoveDynamicUI("kakao_friend_item(Clone)" + member.UserID);
        }

        foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrMobileFriend)
        {
            if (member == null)
            {
                continue;
            }

            cFC.m_cUIManager.RemoveDynamicUI("kakao_friend_item(Clone)" + member.UserID);
        }

        if (m_e_section == E_KAKAO_FRIEND_SECTION.GAME_FRIEND)
        {
            // The count shows every entry in arrGameFriend, including null entries and friends
            // without a record, even though those get no row.
            string strText = CLocalization.Get("script_kakao_friendcount", false);
            strText = strText.Replace("%1", KakaoFriends.Instance.arrGameFriend.Count.ToString());
            cFC.m_cUIManager.EditUILabelText("popup_kakao_friend_count", strText, null);

            cFC.m_cUIManager.ActiveUI("empty_text_kakao_friend", KakaoFriends.Instance.arrGameFriend.Count == 0, true);

            foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrGameFriend)
            {
                if (member == null)
                {
                    continue;
                }

                CKakaoFriendInfo kinfo = GetKakaoFriendInfo(member.UserID);
                if (kinfo == null)
                {
                    continue;
                }
                GameObject objItem = Instantiate(objPrefabs);
                cFC.m_cUIManager.AddDynamicUI(objItem.transform, "kakao_friend_list_grid", member.UserID);

                cFC.m_cUIManager.EditUILabelText("txt_friend_name" + member.UserID, member.NickName, null);

                string strMessage = CLocalization.Get("script_kakao_lastconnect", false);
                // With iOnline at 90, the label shows the current time minus 1.5 hours, formatted
                // with "g" as a short date and time in the current culture.
                strMessage = strMessage.Replace("%1", string.Format("{0:g}", DateTime.Now.AddMinutes(-kinfo.iOnline)));
                cFC.m_cUIManager.EditUILabelText("txt_friend_explain" + member.UserID, strMessage, null);

                cFC.m_cUIManager.ActiveUI("Btt_invite" + member.UserID, false, true);

                if (kinfo.lCash != 0)
                {
                    cFC.m_cUIManager.ActiveUI("Btt_present" + member.UserID, true, true);
                    // The cooldown has ended, so the button opens the gift confirmation and
                    // carries the friend's id as data.
                    if (kinfo.tLastPresentTime.Ticks < DateTime.Now.Ticks)
                    {
                        cFC.m_cUIManager.EditButtonLinkScript("Btt_present" + member.UserID, this, UIButtonMessage.Trigger.OnClick);
                        cFC.m_cUIManager.EditButtonLinkFunction("Btt_present" + member.UserID, "EH_btn_arrow_sendcheck", UIButtonMessage.Trigger.OnClick);
                        cFC.m_cUIManager.SetUIData("Btt_present" + member.UserID, member.UserID, UIButtonMessage.Trigger.OnClick);
                    }
                    else
                    {
                        string strTime = string.Empty;

                        // Shows the remaining time in its largest whole unit. For 2 h 30 min the
                        // hours text gets "2"; for 45 min the minutes text gets "45". Under one
                        // second no branch matches and the label is empty.
                        TimeSpan tSpan = kinfo.tLastPresentTime - DateTime.Now;
                        if ((int)tSpan.TotalHours > 0)
                        {
                            strTime = CLocalization.Get("script_kakao_hours", false);
                            strTime = strTime.Replace("%1", ((int)tSpan.TotalHours).ToString());
                        }
                        else if ((int)tSpan.TotalMinutes > 0)
                        {
                            strTime = CLocalization.Get("script_kakao_minutes", false);
                            strTime = strTime.Replace("%1", ((int)tSpan.TotalMinutes).ToString());
                        }
                        else if ((int)tSpan.TotalSeconds > 0)
                        {
                            strTime = CLocalization.Get("script_kakao_seconds", false);
                            strTime = strTime.Replace("%1", ((int)tSpan.TotalSeconds).ToString());
                        }

                        cFC.m_cUIManager.EditButtonLinkScript("Btt_present" + member.UserID, this, UIButtonMessage.Trigger.OnClick);
                        // Here and in EH_btn_arrow_sendok the handler name is set empty. Only the
                        // cooldown branch above and onSendPresentLinkMessageError link the button
                        // to EH_btn_arrow_sendcheck.
                        cFC.m_cUIManager.EditButtonLinkFunction("Btt_present" + member.UserID, string.Empty, UIButtonMessage.Trigger.OnClick);
                        cFC.m_cUIManager.EditUILabelText("txt_present" + member.UserID, strTime, null);
                    }
                }
                else
                {
                    cFC.m_cUIManager.ActiveUI("Btt_present" + member.UserID, false, true);
                }
            }
            // The grid is repositioned once, after all rows exist.
            cFC.m_cUIManager.SetUIGridRepositionNow("kakao_friend_list_grid", true);
        }
        else if (m_e_section == E_KAKAO_FRIEND_SECTION.FRIEND_INVITE)
        {
            string strText = CLocalization.Get("script_kakao_friendcount", false);
            strText = strText.Replace("%1", KakaoFriends.Instance.arrMobileFriend.Count.ToString());
            cFC.m_cUIManager.EditUILabelText("popup_kakao_friend_count", strText, null);

            cFC.m_cUIManager.ActiveUI("empty_text_kakao_friend", KakaoFriends.Instance.arrMobileFriend.Count == 0, true);

            foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrMobileFriend)
            {
                if (member == null)
                {
                    continue;
                }

                GameObject objItem = Instantiate(objPrefabs);
                cFC.m_cUIManager.AddDynamicUI(objItem.transform, "kakao_friend_list_grid", member.UserID);

                cFC.m_cUIManager.EditUILabelText("txt_friend_name" + member.UserID, member.NickName, null);
                // The id is written into the explain label, which is then hidden.
                cFC.m_cUIManager.EditUILabelText("txt_friend_explain" + member.UserID, member.UserID, null);

                cFC.m_cUIManager.ActiveUI("txt_friend_explain" + member.UserID, false, true);
                cFC.m_cUIManager.ActiveUI("Btt_present" + member.UserID, false, true);

                // The invite button is linked only when all three checks pass: the contact is not
                // yet invited, not blocked, and has UserHasTalk. Otherwise it is hidden.
                if (lstKakaoInviteFriend.Contains(member.UserID) == false
                    && member.Blocked == false
                    && member.UserHasTalk)
                {
                    cFC.m_cUIManager.EditButtonLinkScript("Btt_invite" + member.UserID, this, UIButtonMessage.Trigger.OnClick);
                    cFC.m_cUIManager.EditButtonLinkFunction("Btt_invite" + member.UserID, "EH_btn_friend_sendcheck", UIButtonMessage.Trigger.OnClick);
                    cFC.m_cUIManager.ActiveUI("Btt_invite" + member.UserID, true, true);
                    cFC.m_cUIManager.SetUIData("Btt_invite" + member.UserID, member.UserID, UIButtonMessage.Trigger.OnClick);
                }
                else
                {
                    cFC.m_cUIManager.ActiveUI("Btt_invite" + member.UserID, false, true);
                }
            }

            cFC.m_cUIManager.SetUIGridRepositionNow("kakao_friend_list_grid", true);
        }

        // Picture loading runs separately, so building the rows does not wait for images.
        StartCoroutine(SetProfileImage());
    }

    /// <summary>
    /// After 0.1 seconds, asks DownloadEditUITexture for the picture of every non-null member of
    /// the current tab, using the same name suffix as the rows.
    /// </summary>
    IEnumerator SetProfileImage()
    {
        yield return new WaitForSeconds(0.1f);
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;

        if (m_e_section == E_KAKAO_FRIEND_SECTION.GAME_FRIEND)
        {
            foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrGameFriend)
            {
                if (member == null)
                {
                    continue;
                }

                DownloadEditUITexture("image_friend_pic" + member.UserID, member.ProfileImageURL, cFC.m_cUIManager);
            }
        }
        else if (m_e_section == E_KAKAO_FRIEND_SECTION.FRIEND_INVITE)
        {
            foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrMobileFriend)
            {
                if (member == null)
                {
                    continue;
                }

                DownloadEditUITexture("image_friend_pic" + member.UserID, member.ProfileImageURL, cFC.m_cUIManager);
            }
        }
    }

    /// <summary>
    /// Reads the friend id from the clicked button and stores it with the first matching nickname,
    /// then opens a confirmation popup whose data is that id.
    /// </summary>
    private void EH_btn_arrow_sendcheck(object _object)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        string strUserId = (string)cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick);
        m_strOtherplayID = strUserId;
        foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrGameFriend)
        {
            if (member.UserID.Equals(strUserId))
            {
                m_strSendNickName = member.NickName;
                break;
            }
        }

        string strMessage = CLocalization.Get("script_kakao_send_arrow", false);
        strMessage = strMessage.Replace("%1", m_strSendNickName);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(strMessage, strUserId, "EH_btn_arrow_sendok", "RemovePopupUI", cFC.m_cUIManager);
        // The OK button must be linked to this component so that the handler name
        // "EH_btn_arrow_sendok" resolves here.
        cFC.m_cUIManager.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.POST_BUTTON, this, UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// Blanks the present button's handler before sending; the error callback restores it along
    /// with the button's id data.
    /// </summary>
    private void EH_btn_arrow_sendok(object _object)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        cFC.m_cUIManager.EditButtonLinkScript("Btt_present" + m_strOtherplayID, this, UIButtonMessage.Trigger.OnClick);
        cFC.m_cUIManager.EditButtonLinkFunction("Btt_present" + m_strOtherplayID, string.Empty, UIButtonMessage.Trigger.OnClick);

        Dictionary<string, string> dicTemplateArgs = new Dictionary<string, string>();
        // The template receives the local player's nickname under the key "sender_nick".
        dicTemplateArgs.Add("sender_nick", KakaoLocalUser.Instance.NickName);

        KakaoNativeExtension.Instance.SendLinkMessage(
            "3330",
            m_strOtherplayID,
            null,
            "itemid=02",
            dicTemplateArgs,
            new KakaoResponseHandler.CompleteDelegate(onSendPresentLinkMessageComplete),
            new KakaoResponseHandler.ErrorDelegate(onSendPresentLinkMessageError));
    }

    /// <summary>
    /// The link message was sent, so the gift is reported to the server and a waiting popup is
    /// shown. The server's reply arrives through KakaoFriendUpdate, which closes that popup and
    /// redraws.
    /// </summary>
    private void onSendPresentLinkMessageComplete()
    {
        CGameClient gClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        gClient.SendC_GS_KAKAO_FRIEND_GIFT(m_strOtherplayID);

        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", cFC.m_cUIManager);
        cFC.m_cUIManager.StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Closes the waiting and confirmation popups, relinks the present button for the same friend,
    /// and shows the blocked-message notice.
    /// </summary>
    private void onSendPresentLinkMessageError(string strErrorCode, string strErrorDescription)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        
        cFC.m_cUIManager.EH_btn_popup_empty();
        cFC.m_cUIManager.RemovePopupUI();

        cFC.m_cUIManager.EditButtonLinkScript("Btt_present" + m_strOtherplayID, this, UIButtonMessage.Trigger.OnClick);
        cFC.m_cUIManager.EditButtonLinkFunction("Btt_present" + m_strOtherplayID, "EH_btn_arrow_sendcheck", UIButtonMessage.Trigger.OnClick);
        cFC.m_cUIManager.SetUIData("Btt_present" + m_strOtherplayID, m_strOtherplayID, UIButtonMessage.Trigger.OnClick);

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_message_block", false), null, "RemovePopupUI", cFC.m_cUIManager);
    }

    /// <summary>
    /// Checks the invite limit before asking for confirmation. If a packet set m_iInviteCount to
    /// 30, only the limit message appears and nothing is sent.
    /// </summary>
    private void EH_btn_friend_sendcheck(object _object)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        string strUserId = (string)cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick);
        m_strOtherplayID = strUserId;

        if (m_iInviteCount >= 30)
        {
            string strComment = CLocalization.Get("script_kakao_error_thirtytimes", false);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(strComment, null, "RemovePopupUI", cFC.m_cUIManager);
            return;
        }

        foreach (KakaoFriends.Friend member in KakaoFriends.Instance.arrMobileFriend)
        {
            if (member.UserID.Equals(strUserId))
            {
                m_strSendNickName = member.NickName;
                break;
            }
        }

        string strMessage = CLocalization.Get("script_kakao_invite_friend", false);
        strMessage = strMessage.Replace("%1", m_strSendNickName);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(strMessage, strUserId, "EH_btn_friend_sendmessage", "RemovePopupUI", cFC.m_cUIManager);
        cFC.m_cUIManager.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.POST_BUTTON, this, UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// The id comes from the OK button's data, which NGUIPopupSetOkNo received in
    /// EH_btn_friend_sendcheck. The invite button is disabled while the send is pending; the error
    /// callback enables it again.
    /// </summary>
    private void EH_btn_friend_sendmessage(object _object)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        if (cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        string strUserId = (string)cFC.m_cUIManager.GetUIData((_object as GameObject).name, UIButtonMessage.Trigger.OnClick);
        m_strOtherplayID = strUserId;

        cFC.m_cUIManager.RemovePopupUI();
        cFC.m_cUIManager.SetUIButtonEnabled("Btt_invite" + strUserId, false, true);

        Dictionary<string, string> dicTemplateArgs = new Dictionary<string, string>();
        // The template receives the nickname stored by EH_btn_friend_sendcheck under the key
        // "nickname".
        dicTemplateArgs.Add("nickname", m_strSendNickName);

        KakaoNativeExtension.Instance.SendLinkMessage(
            "3324",
            strUserId,
            null,
            "itemid=02",
            dicTemplateArgs,
            new KakaoResponseHandler.CompleteDelegate(onSendInviteLinkMessageComplete),
            new KakaoResponseHandler.ErrorDelegate(onSendInviteLinkMessageError));
    }

    /// <summary>
    /// Adds the "KAKAO" marker back, so the server id matches the form that KakaoInviteList strips.
    /// Adding the id and the count locally hides the button right away; the requested invite list
    /// later replaces both.
    /// </summary>
    private void onSendInviteLinkMessageComplete()
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;
        cFC.m_cUIManager.EH_btn_popup_empty();

        CGameClient gClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as CGameClient;
        gClient.SendC_GS_KAKAO_INVITE("KAKAO" + m_strOtherplayID);
        gClient.SendC_GS_KAKAO_INVITE_LIST();
        lstKakaoInviteFriend.Add(m_strOtherplayID);

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_sendmessage_invite", false), null, "RemovePopupUI", cFC.m_cUIManager);

        m_iInviteCount += 1;

        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", cFC.m_cUIManager);
        cFC.m_cUIManager.StartCoroutine("WaitForCloseEmpty", 10);
    }

    /// <summary>
    /// Enables the invite button again so the player can retry, and shows the blocked-message
    /// notice.
    /// </summary>
    private void onSendInviteLinkMessageError(string strErrorCode, string strErrorDescription)
    {
        CFileControl cFC = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL) as CFileControl;

        cFC.m_cUIManager.EH_btn_popup_empty();
        cFC.m_cUIManager.SetUIButtonEnabled("Btt_invite" + m_strOtherplayID, true, true);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(CLocalization.Get("script_kakao_message_block", false), null, "RemovePopupUI", cFC.m_cUIManager);
    }

    /// <summary>
    /// Does nothing if any argument is null or empty. Otherwise it uses the cached texture for the
    /// URL, then a file in m_strKakaoPath named after the URL's last path segment, and only then
    /// starts a download. For a URL ending in /a/pic.jpg, the file looked for is pic.jpg.
    /// </summary>
    public void DownloadEditUITexture(string strUIName, string strURL, CUI cCUI)
    {
        if (string.IsNullOrEmpty(strUIName))
        {
            return;
        }

        if (string.IsNullOrEmpty(strURL))
        {
            return;
        }

        if (cCUI == null)
        {
            return;
        }

        if (dicProfileTexture.ContainsKey(strURL))
        {
            cCUI.EditUITexture(strUIName, dicProfileTexture[strURL]);
            return;
        }

        if (string.IsNullOrEmpty(strURL))
        {
            return;
        }

        string filename = Path.GetFileName(strURL);

        if (File.Exists(m_strKakaoPath + filename))
        {
            byte[] bitmap = File.ReadAllBytes(m_strKakaoPath + filename);
            // The 48x48 size is only the starting size; LoadImage resizes the texture to the
            // decoded image.
            Texture2D profileTexture = new Texture2D(48, 48);
            profileTexture.LoadImage(bitmap);
            // The texture is cached under its URL, so later rows with this URL skip the disk read.
            dicProfileTexture.Add(strURL, profileTexture);
            cCUI.EditUITexture(strUIName, dicProfileTexture[strURL]);
            return;
        }

        // The download coroutine runs on cCUI, not on this component.
        cCUI.StartCoroutine(DownloadProfileImage(strUIName, cCUI, strURL));
    }

    /// <summary>
    /// Downloads the image, decodes it into a new texture, caches it if this is the first success
    /// for the URL, can save it to disk, and sets it on the named row.
    /// </summary>
    IEnumerator DownloadProfileImage(string strUIName, CUI cCUI, string strURL)
    {
        using (WWW www = new WWW(strURL))
        {
            yield return www;

            Texture2D imageReadFromURL = new Texture2D(48, 48);

            www.LoadImageIntoTexture(imageReadFromURL);

            // Several rows or redraws can start downloads of the same URL. Only the first finished
            // texture goes into the cache, but each caller's row still gets its own texture. A failed
            // download is neither cached nor kept on disk, so the next redraw asks again.
            if (string.IsNullOrEmpty(www.error) && !dicProfileTexture.ContainsKey(strURL))
            {
                dicProfileTexture.Add(strURL, imageReadFromURL);
            }

            // The file is saved only after a download without error and only when the response
            // names the file. For a header of attachment; filename="pic.png", the split gives
            // "pic.png\"", and the Substring drops the closing quote. The disk check in
            // DownloadEditUITexture uses the URL's file name, so a saved file is found later only
            // when the two names match.
            if (string.IsNullOrEmpty(www.error) && www.responseHeaders.ContainsKey("CONTENT-DISPOSITION"))
            {
                string[] disposition = www.responseHeaders["CONTENT-DISPOSITION"].Split(new string[] { "filename=\"" }, System.StringSplitOptions.RemoveEmptyEntries);

                if (disposition.Length >= 2)
                {
                    string filename = Path.GetFileName(disposition[1].Substring(0, disposition[1].Length - 1));

                    if (string.IsNullOrEmpty(filename) == false
                        && filename != "."
                        && filename != ".."
                        && File.Exists(m_strKakaoPath + filename) == false)
                    {
                        // Creates the folder if it is missing; this does nothing when it already
                        // exists.
                        Directory.CreateDirectory(m_strKakaoPath);
                        File.WriteAllBytes(m_strKakaoPath + filename, www.bytes);
                    }
                }
            }

            cCUI.EditUITexture(strUIName, imageReadFromURL);

            www.Dispose();
        }
    }
}
