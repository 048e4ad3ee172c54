/*
 * Holds global client UI state and turns server replies into player-data updates and popups. Each
 * NetworkMessageParser overload switches on a packet code and hands the cast packet to one
 * handler. Most handlers check sError, copy server-reported totals into
 * CSingleton<CClient>.instance.user.player, repaint the shared header labels with SetMainUI, and
 * show a fixed-serial popup built by the NGUIPopupSet helpers on the file control's CurrentUI.
 * State shared across calls includes the queued item announcements that UpdateGetItemMessage
 * drains, the last PVP invite that popup_invite_call reads, and NewItemList, to which several
 * handlers append new item ids before saving through the file control. Some flows span two
 * replies: the quest reward handler stores an index and requests the quest list, and the quest
 * list handler later shows the reward for that index and clears it. Static helpers near the end
 * build NPC, pet and player models for preview screens.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using CommonNet;

public partial class CGlobalUI
{
    /// <summary>
    /// One pending item-obtained announcement. ProcessGS_C_GET_ITEM_MESSAGE queues it in
    /// listGetItem, and UpdateGetItemMessage turns it into a system message once it is more than
    /// five seconds old.
    /// </summary>
    public struct stGetItemMessage
    {
        public string name;
        public int itemIndex;
        /// <summary>
        /// Time.time when the entry was queued. UpdateGetItemMessage fires once Time.time passes
        /// this value plus five seconds.
        /// </summary>
        public float message_time;

        public stGetItemMessage(string _name, int _itemIndex, float _message_time)
        {
            name = _name;
            itemIndex = _itemIndex;
            message_time = _message_time;
        }
    }

    public partial class cPVPInviteMsg
    {
        /// <summary>
        /// Filled from the request packet in ProcessGS_C_PVP_REQ_INVITE_FRIEND. The fields are
        /// overwritten only when neither the invite popup nor the PvE join popup is open, so an
        /// invite that arrives while one is showing leaves these fields as they were.
        /// </summary>
        public long SerialNo;
        public short sKind;
        public string RoomName;
        public string UserName;
        public int HonorIndex;
        /// <summary>
        /// This is the expiry time, not the receive time: the request handler stores Time.time +
        /// 13. popup_invite_call treats 0 as no invite and shows the popup only while Time.time is
        /// below this value.
        /// </summary>
        public float Time;
    }

    /// <summary>
    /// Entry type for the ParticleActive dictionary, which is keyed by string. Its color starts as
    /// white unless the creator sets another.
    /// </summary>
    public class cParticleColorActive
    {
        public string objName;
        public Color color = Color.white;
    }

    public enum E_POPUP_SET
    {
        POPUP_SET_NONE,
        POPUP_SET_QUIT,
    }    

    public enum E_HELP_STATE
    {
        help_on,
        help_off,
        help_onoff,
    }

    public enum E_REWARD_TYPE
    {
        NONE,
        REWARD_MISSION,
        REWARD_PVP,
        REWARD_GACHA,
    }
    
    /// <summary>
    /// Running counter used as the name suffix of each card-select effect in AddSelectCardEffect,
    /// so effects added one after another get distinct names. The counter only ever grows.
    /// </summary>
    int cardEffectCount = 0;

    public bool flag01;
    public bool flag02;
    public bool flag03;
    public bool flag04;
    public float value01;
    public byte value02;
    public bool flag05;
    public bool flag06;
    public bool flag07;
    public bool flag08;
    public bool flag09;
    public bool flag10;
    public bool flag11;
    public bool flag12;
    public int value03;
    public int value04;
    public float value05;

    public bool loading_iteam_popup = true;
    public E_HELP_STATE helpState = E_HELP_STATE.help_off;
    public bool inviteRoomAuto = true;
    public byte retry_window = 1;
    public bool alramSet = true;
    public bool alramSetLife = true;


    /// <summary>
    /// Backing field that the string_debug_message property reads and writes. No other code shown
    /// here touches it.
    /// </summary>
    string helpRoomPlayDesc = string.Empty;

    /// <summary>
    /// Queue of pending item announcements, appended in arrival order. UpdateGetItemMessage removes
    /// each entry once it is older than five seconds.
    /// </summary>
    List<stGetItemMessage> listGetItem = new List<stGetItemMessage>();

    /// <summary>
    /// New-item markers keyed by position, with item server ids as string values. Every append uses
    /// the current Count as the key, which works only while the keys stay exactly 0..Count-1,
    /// because Dictionary.Add throws on a key that already exists. ClearNewItem renumbers the
    /// entries after a removal to keep that rule.
    /// </summary>
    Dictionary<int, string> NewItemList = new Dictionary<int, string>();
    Dictionary<string, string> QuestRewardList = new Dictionary<string, string>();
    /// <summary>
    /// Per-scene scroll positions written by SetSceneScrollPos. GetSceneScrollPos reads them back
    /// and yields Vector3.zero for a key that was never stored.
    /// </summary>
    Dictionary<string, Vector3> SceneScrollPos = new Dictionary<string, Vector3>();
    /// <summary>
    /// Default maintenance text returned by GetServerCheckNotice. It is replaced when a server
    /// check packet carries a non-empty message.
    /// </summary>
    string serverCheckNotice = "현재 서버 점검중 입니다.\n잠시 후에 이용해 주세요.";

    ushort protocolVersion;
    public ushort ProtocolVersion
    {
        get { return protocolVersion; }
        set { protocolVersion = value; }
    }

    // swap mode
    public string login_swap_uid = string.Empty;
    public string login_swap_pw = string.Empty;
    public bool m_bNoticeCheck = true;

    // pvp
    public cPVPInviteMsg pvp_invite_msg = new cPVPInviteMsg();
    public string playingPvpBossName = string.Empty;
    /// <summary>
    /// Exposed unchanged through the ParticleActive property. Nothing in this class adds entries to
    /// it.
    /// </summary>
    Dictionary<string, cParticleColorActive> particleActive = new Dictionary<string, cParticleColorActive>();

    /// <summary>
    /// Set to eOverlap when the server reports that the same account logged in elsewhere. It is
    /// read back through GetVersionAgreement.
    /// </summary>
    CommonData.eCheckVersion versionAgreement;

    Dictionary<int, int> friendInvenSlotCount = new Dictionary<int, int>();
    
    /// <summary>
    /// Set to 600 seconds past Time.time by the friend-time reset method further down, which also
    /// clears bStartInvite in the same call.
    /// </summary>
    float CheckInviteFriendTime;
    public bool bStartInvite = true;

    public List<string> listConnectFriends = new List<string>();


	public CGlobalUI()
    {

    }

    /// <summary>
    /// Reads and writes helpRoomPlayDesc directly. The property and the field have different names
    /// but hold the same string.
    /// </summary>
    public string string_debug_message
    {
        get { return helpRoomPlayDesc; }
        set { helpRoomPlayDesc = value; }
    }

    /// <summary>
    /// Routes a game-server packet to its handler by sub code. Each case casts with 'as', so a
    /// packet object of a different type arrives at the handler as null. Codes that are not listed
    /// fall through the switch and are ignored.
    /// </summary>
    public void NetworkMessageParser(GameServer.CGamePacket.SUB sub, NetworkLibrary.Packet.PKS_PACKET packet)
    {
        switch (sub)
        {
            // 관리자 기능
            case GameServer.CGamePacket.SUB.GS_C_ADMIN_LIFE: ProcessGS_C_ADMIN_LIFE(packet as GameServer.CGamePacket.GS_C_ADMIN_LIFE); break;
            case GameServer.CGamePacket.SUB.GS_C_ADMIN_GOLD: ProcessGS_C_ADMIN_GOLD(packet as GameServer.CGamePacket.GS_C_ADMIN_GOLD); break;
            case GameServer.CGamePacket.SUB.GS_C_ADMIN_CASH: ProcessGS_C_ADMIN_CASH(packet as GameServer.CGamePacket.GS_C_ADMIN_CASH); break;
            case GameServer.CGamePacket.SUB.GS_C_TUTORIAL_REWARD: ProcessGS_C_TUTORIAL_REWARD(packet as GameServer.CGamePacket.GS_C_TUTORIAL_REWARD); break;
            case GameServer.CGamePacket.SUB.GS_C_ADMIN_RESET: ProcessGS_C_ADMIN_RESET(packet as GameServer.CGamePacket.GS_C_ADMIN_RESET); break;
            case GameServer.CGamePacket.SUB.GS_C_ADMIN_RESETALL: ProcessGS_C_ADMIN_RESETALL(packet as GameServer.CGamePacket.GS_C_ADMIN_RESETALL); break;
            case GameServer.CGamePacket.SUB.GS_C_SERVER_CHECK_INFO: ProcessGS_C_SERVER_CHECK_INFO(packet as GameServer.CGamePacket.GS_C_SERVER_CHECK_INFO); break;
            case GameServer.CGamePacket.SUB.GS_C_OVERLAP_USER: ProcessGS_C_OVERLAP_USER(packet as GameServer.CGamePacket.GS_C_OVERLAP_USER); break;

            // PVP
            case GameServer.CGamePacket.SUB.GS_C_PVP_REQ_INVITE_FRIEND: ProcessGS_C_PVP_REQ_INVITE_FRIEND(packet as GameServer.CGamePacket.GS_C_PVP_REQ_INVITE_FRIEND); break;
            case GameServer.CGamePacket.SUB.GS_C_PVP_RES_INVITE_FRIEND: ProcessGS_C_PVP_RES_INVITE_FRIEND(packet as GameServer.CGamePacket.GS_C_PVP_RES_INVITE_FRIEND); break;
            case GameServer.CGamePacket.SUB.GS_C_PVP_USER_LIST: ProcessGS_C_PVP_USER_LIST(packet as GameServer.CGamePacket.GS_C_PVP_USER_LIST); break;
            case GameServer.CGamePacket.SUB.GS_C_PVP_CREATE_ROOM: ProcessGS_C_PVP_CREATE_ROOM(packet as GameServer.CGamePacket.GS_C_PVP_CREATE_ROOM); break;

            // 기타
            case GameServer.CGamePacket.SUB.GS_C_GET_ITEM_MESSAGE: ProcessGS_C_GET_ITEM_MESSAGE(packet as GameServer.CGamePacket.GS_C_GET_ITEM_MESSAGE); break;
            case GameServer.CGamePacket.SUB.GS_C_SHOP_CASH: ProcessGS_C_SHOP_CASH(packet as GameServer.CGamePacket.GS_C_SHOP_CASH); break;
            case GameServer.CGamePacket.SUB.GS_C_EVENT_CONTINUE: ProcessGS_C_EVENT_CONTINUE(packet as GameServer.CGamePacket.GS_C_EVENT_CONTINUE); break;
            case GameServer.CGamePacket.SUB.GS_C_SHOP_GOLD: ProcessGS_C_SHOP_GOLD(packet as GameServer.CGamePacket.GS_C_SHOP_GOLD); break;
            case GameServer.CGamePacket.SUB.GS_C_SHOP_LIFE: ProcessGS_C_SHOP_LIFE(packet as GameServer.CGamePacket.GS_C_SHOP_LIFE); break;
            case GameServer.CGamePacket.SUB.GS_C_SHOP_PURCHASE: ProcessGS_C_SHOP_PURCHASE(packet as GameServer.CGamePacket.GS_C_SHOP_PURCHASE); break;
            case GameServer.CGamePacket.SUB.GS_C_QUEST_REWARD: ProcessGS_C_QUEST_REWARD(packet as GameServer.CGamePacket.GS_C_QUEST_REWARD); break;
            case GameServer.CGamePacket.SUB.GS_C_OPTION_REVIEW: ProcessGS_C_OPTION_REVIEW(packet as GameServer.CGamePacket.GS_C_OPTION_REVIEW); break;
            case GameServer.CGamePacket.SUB.GS_C_SHARE_REWARD: ProcessGS_C_SHARE_REWARD(packet as GameServer.CGamePacket.GS_C_SHARE_REWARD); break;
            case GameServer.CGamePacket.SUB.GS_C_EVENT_ADC_REWARD: ProcessGS_C_EVENT_ADC_REWARD(packet as GameServer.CGamePacket.GS_C_EVENT_ADC_REWARD); break;
            case GameServer.CGamePacket.SUB.GS_C_OPTION_REVIEW_CONFORM: ProcessGS_C_OPTION_REVIEW_CONFORM(packet as GameServer.CGamePacket.GS_C_OPTION_REVIEW_CONFORM); break;
            case GameServer.CGamePacket.SUB.GS_C_SHOP_ITEM: ProcessGS_C_SHOP_ITEM(packet as GameServer.CGamePacket.GS_C_SHOP_ITEM); break;
            case GameServer.CGamePacket.SUB.GS_C_QUEST_LIST: ProcessGS_C_QUEST_LIST(packet as GameServer.CGamePacket.GS_C_QUEST_LIST); break;

            // KAKAO
            case GameServer.CGamePacket.SUB.GS_C_KAKAO_INVITE_LIST: ProcessGS_C_KAKAO_INVITE_LIST(packet as GameServer.CGamePacket.GS_C_KAKAO_INVITE_LIST); break;
            case GameServer.CGamePacket.SUB.GS_C_KAKAO_FRIEND_LIST: ProcessGS_C_KAKAO_FRIEND_LIST(packet as GameServer.CGamePacket.GS_C_KAKAO_FRIEND_LIST); break;
            case GameServer.CGamePacket.SUB.GS_C_KAKAO_FRIEND_GIFT: ProcessGS_C_KAKAO_FRIEND_GIFT(packet as GameServer.CGamePacket.GS_C_KAKAO_FRIEND_GIFT); break;
            case GameServer.CGamePacket.SUB.GS_C_KAKAO_INVITE: ProcessGS_C_KAKAO_INVITE(packet as GameServer.CGamePacket.GS_C_KAKAO_INVITE); break;
            case GameServer.CGamePacket.SUB.GS_C_KAKAO_GIFT_COUPON: ProcessGS_C_KAKAO_GIFT_COUPON(packet as GameServer.CGamePacket.GS_C_KAKAO_GIFT_COUPON); break;

            // Package
            case GameServer.CGamePacket.SUB.GS_C_MONTHLY_PACKAGE_LIST: ProcessGS_C_MONTHLY_PACKAGE_LIST(packet as GameServer.CGamePacket.GS_C_MONTHLY_PACKAGE_LIST); break;
            case GameServer.CGamePacket.SUB.GS_C_PURCHASE_PACKAGE: ProcessGS_C_PURCHASE_PACKAGE(packet as GameServer.CGamePacket.GS_C_PURCHASE_PACKAGE); break;
        }
    }

    /// <summary>
    /// PVP-server counterpart of the dispatcher above. Only the login reply is handled, and every
    /// other PVP code is ignored here.
    /// </summary>
    public void NetworkMessageParser(PVPServer.CPVPPacket.SUB sub, NetworkLibrary.Packet.PKS_PACKET packet)
    {
        switch (sub)
        {
            // Misc
            case PVPServer.CPVPPacket.SUB.PVP_C_RES_LOGIN: ProcessPVP_C_RES_LOGIN(packet as PVPServer.CPVPPacket.PVP_C_RES_LOGIN); break;
        }
    }

    /// <summary>
    /// Announcements go out only when this method runs, so it has to be called repeatedly. Each
    /// call announces every entry older than five seconds and leaves newer ones queued. For
    /// example, an entry queued at Time.time 10 is announced by the first call made after Time.time
    /// passes 15.
    /// </summary>
    public void UpdateGetItemMessage()
    {
        CSystemMessageControl s_ctl = (CSystemMessageControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
        CItemControl i_ctl = (CItemControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_START_INIT);
        CItemInfo itemInfo = null;
        // The index advances only when an entry is kept. RemoveAt shifts later entries down one
        // slot, so incrementing after a removal would skip the next entry.
        for ( int i = 0; i < listGetItem.Count; )
        {
            if ( listGetItem[i].message_time + 5f < Time.time )
            {
                itemInfo = i_ctl.GetItemInfo(listGetItem[i].itemIndex);
                // An index with no item info is still removed below, just without a message, so
                // unknown items do not stay queued.
                if ( itemInfo != null )
                {
                    string message = "#y" + listGetItem[i].name + "#w님이 " + CLocalization.Get(itemInfo.name) + "(#r" + itemInfo.Tier + "성급#w) 을(를) 획득했습니다!!";
                    s_ctl.Add(E_SYS_MESSAGE.getItem,5f,message);
                }
                listGetItem.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// The three admin handlers share one shape. On success, the server's new total overwrites the
    /// local value and SetMainUI repaints the labels. Any error reaches only the debug log.
    /// </summary>
    void ProcessGS_C_ADMIN_LIFE(GameServer.CGamePacket.GS_C_ADMIN_LIFE revMsg)
    {
        CDefine.DebugLog("GS_C_ADMIN_LIFE error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.life = revMsg.life.n;

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    SetMainUI(p_ctl.CurrentUI);
                }
                break;
            default: break;
        }
    }

    void ProcessGS_C_ADMIN_GOLD(GameServer.CGamePacket.GS_C_ADMIN_GOLD revMsg)
    {
        CDefine.DebugLog("GS_C_ADMIN_GOLD error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.gold = revMsg.gold.n;

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    SetMainUI(p_ctl.CurrentUI);
                }
                break;
            default: break;
        }
    }

    void ProcessGS_C_ADMIN_CASH(GameServer.CGamePacket.GS_C_ADMIN_CASH revMsg)
    {
        CDefine.DebugLog("GS_C_ADMIN_CASH error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    SetMainUI(p_ctl.CurrentUI);
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// The tutorial reward replaces four totals at once and repaints the labels. It then adds each
    /// rewarded item to the inventory and records it in NewItemList as new.
    /// </summary>
    void ProcessGS_C_TUTORIAL_REWARD(GameServer.CGamePacket.GS_C_TUTORIAL_REWARD revMsg)
    {
        CDefine.DebugLog("GS_C_TUTORIAL_REWARD");

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.gold = revMsg.player_gold.n;
                    CSingleton<CClient>.instance.user.player.cash = revMsg.player_cash.n;
                    CSingleton<CClient>.instance.user.player.life = revMsg.player_life.n;
                    CSingleton<CClient>.instance.user.player.honor = revMsg.player_honor.n;

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    SetMainUI(p_ctl.CurrentUI);

                    // Each of the three checks guards a level of the packet that may be absent. An
                    // empty array skips item handling, but the currency update above still stands.
                    if ( revMsg.item_list != null && revMsg.item_list.array != null && 0 < revMsg.item_list.array.Length )
                    {
                        CItem item = null;
                        for ( int i = 0; i < revMsg.item_list.array.Length; i++ )
                        {
                            item = new CItem(revMsg.item_list.array[i]);
                            if ( item != null )
                            {
                                CSingleton<CClient>.instance.user.player.AddItem(item);

                                // The key is the current count, which keeps the 0..Count-1 key
                                // rule. The file is saved after every item, so a reward of three
                                // items writes the file three times.
                                CSingleton<CGlobalUI>.instance.NewItemList.Add(CSingleton<CGlobalUI>.instance.NewItemList.Count, item.serverId.ToString());
                                p_ctl.SaveFile();
                            }
                        }
                    }
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// On success, the local player is reset through AdminReset, and an OK popup appears whose
    /// button calls ReStartGame on the current UI. The RESETALL handler below performs the same
    /// steps.
    /// </summary>
    void ProcessGS_C_ADMIN_RESET(GameServer.CGamePacket.GS_C_ADMIN_RESET revMsg)
    {
        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    CSingleton<CClient>.instance.user.player.AdminReset();

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    NGUIPopupSetOk("게임을 재시작 합니다.", null, "ReStartGame", p_ctl.CurrentUI);
                }

                break;
            default:
                break;
        }
    }

    void ProcessGS_C_ADMIN_RESETALL(GameServer.CGamePacket.GS_C_ADMIN_RESETALL revMsg)
    {
        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    CSingleton<CClient>.instance.user.player.AdminReset();

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    NGUIPopupSetOk("게임을 재시작 합니다.", null, "ReStartGame", p_ctl.CurrentUI);
                }

                break;
            default:
                break;
        }
    }

    void ProcessGS_C_SERVER_CHECK_INFO(GameServer.CGamePacket.GS_C_SERVER_CHECK_INFO revMsg)
    {
        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // A nonzero server_check_stime turns the maintenance state on and passes that
                    // time along; zero turns it off. A non-empty message replaces the text kept in
                    // serverCheckNotice, while an empty one keeps the previous text.
                    CSystemMessageControl c_ctl = (CSystemMessageControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);

                    // 0이 아니면 점검중 표시.
                    c_ctl.SetServerCheckTime(0 != revMsg.server_check_stime.n,revMsg.server_check_stime.n);

                    // 약속되지 않은 공지도 출력한다.
                    if(false == string.IsNullOrEmpty(revMsg.message.str))
                        SetServerCheckNotice(revMsg.message.str);
                    
                }
                break;

            default: break;
        }
    }

    /// <summary>
    /// Handles a login on the same account from elsewhere. The game connection is dropped first,
    /// then the overlap state is recorded for GetVersionAgreement. The popup's only button quits
    /// the application.
    /// </summary>
    void ProcessGS_C_OVERLAP_USER(GameServer.CGamePacket.GS_C_OVERLAP_USER revMsg)
    {
        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    GameServer.CGameClient gameClient = (GameServer.CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                    gameClient.Disconnect();

                    SetVersionAgreement(CommonData.eCheckVersion.eOverlap);

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    NGUIPopupSetOk("동일한 계정으로 다른 기기에서 접속 하여\n연결이 끊어 졌습니다.\n계정정보를 확인 해보시길 바랍니다.", null, "ApplicationQuit", p_ctl.CurrentUI);
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// An invite is accepted only when neither an invite popup nor a PvE join popup is on screen.
    /// Otherwise the packet is dropped and the stored invite keeps its old values.
    /// </summary>
    void ProcessGS_C_PVP_REQ_INVITE_FRIEND(GameServer.CGamePacket.GS_C_PVP_REQ_INVITE_FRIEND revMsg)
    {
        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    if ( !p_ctl.CurrentUI.GetUI("popup_invite_call(Clone)") && !p_ctl.CurrentUI.GetUI("popup_PvE_join(Clone)") )
                    {
                        pvp_invite_msg.SerialNo = revMsg.SerialNo.n;
                        pvp_invite_msg.sKind = revMsg.sKind.n;
                        pvp_invite_msg.RoomName = revMsg.RoomName.str;
                        pvp_invite_msg.UserName = revMsg.UserName.str;
                        pvp_invite_msg.HonorIndex = revMsg.HonorIndex.n;
                        // The invite expires 13 seconds from now. popup_invite_call uses the
                        // remaining time both to decide whether to show the popup and to decide
                        // how long to keep it.
                        pvp_invite_msg.Time = Time.time + 13f;

                        CSystemMessageControl s_ctl = (CSystemMessageControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
                        s_ctl.Add(E_SYS_MESSAGE.dropitem, 5f, "#y" + pvp_invite_msg.UserName.Trim() + "#w님에게 게임 초대 메세지가 왔습니다.");

                        // The popup is shown immediately if the current scene allows it. On the
                        // scenes that popup_invite_call rejects, this call shows nothing beyond
                        // the system message above.
                        popup_invite_call();
                    }
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// The waiting popup is closed before the error check, so it also closes on failure. A result
    /// of 0 shows nothing. Results 1 to 3 each show one OK popup with data 0 whose button runs
    /// RemovePopupUI. Any other value shows nothing.
    /// </summary>
    void ProcessGS_C_PVP_RES_INVITE_FRIEND(GameServer.CGamePacket.GS_C_PVP_RES_INVITE_FRIEND revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        CDefine.DebugLog("GS_C_PVP_RES_INVITE_FRIEND error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    switch ( revMsg.sResult.n )
                    {
                        case 0: break;
                        case 1:
                            {
                                NGUIPopupSetOk("상대방이 게임 중이 아닙니다.", 0, "RemovePopupUI", p_ctl.CurrentUI);
                            }
                            break;
                        case 2:
                            {
                                NGUIPopupSetOk("상대방이 이미 게임 중 입니다.", 0, "RemovePopupUI", p_ctl.CurrentUI);
                            }
                            break;

                        case 3:
                            {
                                NGUIPopupSetOk("상대방이 신청을 취소 하였습니다.", 0, "RemovePopupUI", p_ctl.CurrentUI);
                            }
                            break;
                    }
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// Replaces the local PVP score, then builds one CUser per packed entry and registers it with
    /// the user control. An absent or empty user array adds no users, but the score update still
    /// happens.
    /// </summary>
    void ProcessGS_C_PVP_USER_LIST(GameServer.CGamePacket.GS_C_PVP_USER_LIST revMsg)
    {
        CDefine.DebugLog("GS_C_PVP_USER_LIST error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.pvp_score = revMsg.pvp_score.n;

                    if ( revMsg.user_list.array != null && 0 < revMsg.user_list.array.Length )
                    {
                        foreach ( GameServer.CGamePacket.PackPVPUser p in revMsg.user_list.array )
                        {
                            // A fresh CUser is created for each entry and filled field by field
                            // from the packet. Nothing is copied from the local player.
                            CUser user = new CUser();
                            user.name = p.name.str;
                            user.userClass = p.kind.n;
                            user.player.pc_name = p.pc_name.str;
                            user.player.exp = p.exp.n;
                            user.player.gender = p.gender.n;
                            user.player.job = p.job.n;
                            user.player.StatsStrength = p.StatsStrength.n;
                            user.player.StatsDex = p.StatsDex.n;
                            user.player.StatsHp = p.StatsHp.n;
                            user.player.StatsLuk = p.StatsLuk.n;
                            user.player.compose_code = p.compose_code.str;
                            user.player.pvp_score = p.pvp_score.n;
                            user.player.player_gold = p.player_gold.n;
                            user.player.player_cash = p.player_cash.n;
                            user.player.player_honor = p.honor_index.n;

                            if ( p.item_list.array != null && 0 < p.item_list.array.Length )
                            {
                                for ( int i = 0; i < p.item_list.array.Length; i++ )
                                {
                                    user.player.AddItem(new CItem(p.item_list.array[i]));
                                }
                            }
                            if ( p.equip_list.array != null && 0 < p.equip_list.array.Length )
                            {
                                for ( int i = 0; i < p.equip_list.array.Length; i++ )
                                {
                                    user.player.equipItemList.Add(p.equip_list.array[i].n);
                                }
                            }
                            // Runs after the item and equip lists are filled in, so the
                            // recalculation includes them.
                            user.player.ResetStatsPoint();

                            // PVP 유저 등록...
                            CUserControl c_ctl = (CUserControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_USER_CONTROL);
                            c_ctl.AddUser(user);
                        }
                    }
                }

                break;
            default: break;
        }
    }

    /// <summary>
    /// Handles the room creation reply. On success, the local totals, bet, room title and equip
    /// list are replaced from the packet and the labels repainted. In bot mode a local game starts
    /// against a generated bot; otherwise the client reconnects to the PVP server named in the
    /// packet.
    /// </summary>
    void ProcessGS_C_PVP_CREATE_ROOM(GameServer.CGamePacket.GS_C_PVP_CREATE_ROOM revMsg)
    {
        CDefine.DebugLog("GS_C_PVP_CREATE_ROOM error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.pvp_point = revMsg.pvp_point.n;
                    CSingleton<CClient>.instance.user.player.life = revMsg.life.n;
                    CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;
                    CSingleton<CClient>.instance.user.player.gold = revMsg.gold.n;
                    CSingleton<CClient>.instance.user.player.pvp_bet = revMsg.pvp_bet.n;
                    CSingleton<CClient>.instance.user.player.room_title_name = revMsg.room_title_name.str;
                    CSingleton<CClient>.instance.user.player.player_life_time = revMsg.player_life_time.n;
                    // Restarts the energy countdown base at the current clock value.
                    // SetMainLifeTime measures elapsed time from this value.
                    CSingleton<CClient>.instance.user.player.cur_energy_time = CSingleton<CClock>.instance.ProcessTime();
                    // The equip list is cleared before refilling so that it mirrors the packet
                    // exactly. An absent array leaves it empty.
                    CSingleton<CClient>.instance.user.player.equipItemList.Clear();
                    if ( revMsg.equip_list.array != null && 0 < revMsg.equip_list.array.Length )
                    {
                        for ( int i = 0; i < revMsg.equip_list.array.Length; i++ )
                        {
                            CSingleton<CClient>.instance.user.player.equipItemList.Add(revMsg.equip_list.array[i].n);
                        }
                    }

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    // The labels are repainted before the mode branch, so both paths start with
                    // the new totals on screen.
                    SetMainUI(p_ctl.CurrentUI);

                    // 보트 모드!!!!
                    if ( revMsg.bot_mode.b )
                    {
                        CMapControl m_ctl = (CMapControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_MAP_CONTROL);
                        stMapInfo mapInfo = m_ctl.GetMapInfo(CSingleton<CClient>.instance.roomInfo.roomIndex);
                        // A mapIndex of 0 marks a lookup that found no map. The handler returns
                        // here, after the totals and labels above have already been updated.
                        if ( mapInfo.mapIndex == 0 )
                            return;

                        CDefine.moneyKind = mapInfo.moneyKind;
                        CSingleton<CClient>.instance.roomInfo.roomIndex = mapInfo.mapIndex;
                        CSingleton<CClient>.instance.roomInfo.SetMapType(mapInfo.type, 0, true);

                        CSingleton<CClient>.instance.user.continueTrainingMode = false;
                        CSingleton<CClient>.instance.user.itemTouchEnable = false;
                        // The user moves first if forceUserTurn is set. Otherwise Next(2) yields 0
                        // or 1, and only 0 passes the '< 1' test, so each side starts half the
                        // time.
                        CSingleton<CClient>.instance.roomInfo.turnType = ( CSingleton<CClient>.instance.roomInfo.forceUserTurn || CDefine.random.Next(2) < 1 ) ? CGameMode.e_TurnType.eUser : CGameMode.e_TurnType.eBoss;
                        CSingleton<CClient>.instance.roomInfo.turnCount = 0;
                        CSingleton<CClient>.instance.user.player.pvp_score = 0;

                        CUnitControl u_ctl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
                        CUserControl c_ctl = (CUserControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_USER_CONTROL);
                        // The bot is built from the local player's data and the name from the
                        // packet. It is registered like any other user before the game scene
                        // loads.
                        c_ctl.AddUser(u_ctl.CreateBotUser(CSingleton<CClient>.instance.user.player, revMsg.botPlayerName.str));

                        p_ctl.CurrentUI.StartCoroutine(p_ctl.CurrentUI.LoadScene(CDefine.sceneGame));
                    }
                    else
                    {
                        // 방을 생성했다면, PVP Server에 접속한다.
                        PVPServer.CPVPClient pvpClient = (PVPServer.CPVPClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
                        // The old session is closed before its connection info is overwritten.
                        // ConnectPVPServer below then uses the new name, address and port.
                        pvpClient.Disconnect();
                        pvpClient.pConnectInfo.strName = revMsg.pvp_ip_name.str;
                        pvpClient.pConnectInfo.strIP = revMsg.pvp_ip_address.str;
                        pvpClient.pConnectInfo.iPort = revMsg.pvp_port.n;

                        CDefine.DebugLog(pvpClient.pConnectInfo.strName);
                        CDefine.DebugLog(pvpClient.pConnectInfo.strIP);
                        CDefine.DebugLog(pvpClient.pConnectInfo.iPort.ToString());

                        // 게임서버에서 입력 받은 PVP서버에 접속.
                        CSingleton<CNetClient>.instance.ConnectPVPServer();
                    }
                }
                break;

            default: break;
        }
    }

    void ProcessGS_C_GET_ITEM_MESSAGE(GameServer.CGamePacket.GS_C_GET_ITEM_MESSAGE revMsg)
    {
        CDefine.DebugLog("GS_C_GET_ITEM_MESSAGE error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    // Only queues the announcement with the current time. UpdateGetItemMessage
                    // shows it once it is more than five seconds old.
                    listGetItem.Add(new stGetItemMessage(revMsg.name.str, revMsg.itemIndex.n, Time.time));
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// On PVP login success, the room index from the packet is resolved to a map. The handler then
    /// sets money kind, room index and map type, turns off training mode and item touch, and loads
    /// the game scene. Unlike the bot path in room creation, the map type uses the map's own
    /// alignment and false as its last argument.
    /// </summary>
    void ProcessPVP_C_RES_LOGIN(PVPServer.CPVPPacket.PVP_C_RES_LOGIN revMsg)
    {
        CDefine.DebugLog("PVP_C_RES_LOGIN error:----------------------------------------" + (CommonNet.ErrorNum)revMsg.sError);

        switch ( (CommonNet.ErrorNum)revMsg.sError )
        {
            case CommonNet.ErrorNum.NONE:
                {
                    // 로그인 성공
                    CMapControl m_ctl = (CMapControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_MAP_CONTROL);
                    stMapInfo mapInfo = m_ctl.GetMapInfo(revMsg.roomIndex.n);
                    // An unknown room index (mapIndex 0) ends the handler without a scene change.
                    if ( mapInfo.mapIndex == 0 )
                        return;

                    CDefine.moneyKind = mapInfo.moneyKind;
                    CSingleton<CClient>.instance.roomInfo.roomIndex = mapInfo.mapIndex;
                    CSingleton<CClient>.instance.roomInfo.SetMapType(mapInfo.type, mapInfo.roomAlligment, false);

                    CSingleton<CClient>.instance.user.continueTrainingMode = false;
                    CSingleton<CClient>.instance.user.itemTouchEnable = false;

                    CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                    p_ctl.CurrentUI.StartCoroutine(p_ctl.CurrentUI.LoadScene(CDefine.sceneGame));
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// Handles the cash store result. Both popups are cleared first, whatever the outcome. DB and
    /// timeout errors keep the receipt file and offer a retry. Any other result deletes the
    /// receipt, and only sError 0 goes on to credit the purchase.
    /// </summary>
    void ProcessGS_C_SHOP_CASH(GameServer.CGamePacket.GS_C_SHOP_CASH revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        p_ctl.CurrentUI.EH_btn_popup_empty();
        p_ctl.CurrentUI.RemovePopupUI();

        CDefine.DebugLog("GS_C_SHOP_CASH error:----------------------------------------" + (ErrorNum)revMsg.sError);

        switch ( (ErrorNum)revMsg.sError )
        {
            // The receipt string is passed as the popup data so that the OK button's
            // TryAgainReceiptData receives it. The receipt file is not deleted on this path.
            case ErrorNum.FAIL_DB_CONNECTION_GAME:
            case ErrorNum.FAIL_SHOP_CASH_TIMEOUT:
                {
                    string strBuf = CLocalization.Get("script_shop_cash_timeout");
                    NGUIPopupSetOkNo(strBuf, revMsg.receipt.str, "TryAgainReceiptData", "RemovePopupUI", p_ctl.CurrentUI);
                }
                break;
            default:
                {
                    // Because the receipt is deleted before the error check, a definite failure
                    // also discards it, unlike the retryable errors above.
                    ReceiptFile.Delete(revMsg.receipt.str);

                    // 결제 에러
                    if ( revMsg.sError != 0 )
                    {
                        // 결제 에러
                        string strError = CLocalization.Get("script_shop_cash_completed");
                        NGUIPopupSetOk(strError, null, "CheckReceiptFile", p_ctl.CurrentUI);
                        return;
                    }

                    // 결제 성공 및 신뢰 할 수 있는 영수증에 대해서 아이템 지급.
                    CShopControl s_ctl = (CShopControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
                    stShopPrice price_item = s_ctl.GetShopCash(revMsg.shopCashIndex.n);
                    // An unknown store index (shopPriceIndex 0) returns silently. By then the
                    // receipt is already deleted and no totals have changed.
                    if ( price_item.shopPriceIndex == 0 )
                        return;

                    CQuestControl q_ctl = (CQuestControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
                    // Reports the total cash bought to quest tracking. For example, a pack of 100
                    // with a bonus of 10 reports 110.
                    q_ctl.CheckQuestMessage(E_QUEST_TYPE.buy_cash, 0, 0, price_item.cashEA + price_item.bonusCashEA);

                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.honor = revMsg.honor.n;
                    CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;

                    SetMainUI(p_ctl.CurrentUI);

                    CEventControl e_ctl = (CEventControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
                    string strBuf = CLocalization.Get("script_format_buy_item_success");
                    string CheckFunc = "CheckReceiptFile";
                    object CheckData = null;
                    strBuf = strBuf.Replace("%1", CLocalization.Get(price_item.name));
                    // When a cash-buy event is active and yields a valid event item, the OK button
                    // switches from CheckReceiptFile to PopupEventContinue and carries the event
                    // item as its data.
                    if ( e_ctl.CheckEventEnable(E_EVENT_TYPE.cash_buy) )
                    {
                        CEventProcess eventItem = e_ctl.GetEventItem(revMsg.shopCashIndex.n, 0, 0);
                        if ( false == eventItem.isError )
                        {
                            CheckFunc = "PopupEventContinue";
                            CheckData = eventItem;
                        }
                    }

                    NGUIPopupSetOk(strBuf, CheckData, CheckFunc, p_ctl.CurrentUI);
                    // Finds the OK popup by the fixed name that NGUIPopupSetOk builds from serial
                    // 9999, and anchors a card-select effect on it.
                    AddSelectCardEffect(p_ctl.CurrentUI, p_ctl.CurrentUI.GetUI("popup_set_ok(Clone)9999").gameObject);
                }
                break;
        }
    }

    /// <summary>
    /// Handles the event follow-up result. The event item is looked up before its event type may be
    /// cleared, so its name is still available for the message when eventFinish is set. If no item
    /// is found, a generic message is used instead.
    /// </summary>
    void ProcessGS_C_EVENT_CONTINUE(GameServer.CGamePacket.GS_C_EVENT_CONTINUE revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        p_ctl.CurrentUI.EH_btn_popup_empty();

        if ( revMsg.sError != 0 )
        {
            // 결제 에러
            return;
        }

        CEventControl event_ctl = (CEventControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
        // Must come before ClearEventItem below; after the clear, this lookup by parent type and
        // index would run against the cleared state.
        CEventProcess eventItem = event_ctl.FindEventItem(revMsg.parentType.n, revMsg.shopCashIndex.n);

        string strBuf = null;

        if ( revMsg.eventFinish.b )
            event_ctl.ClearEventItem(revMsg.parentType.n);

        if ( eventItem != null )
            strBuf = "[" + eventItem.name + "] 이벤트 처리가 완료 되었습니다.\r\n편지함을 확인하여 주십시오.";
        else
            strBuf = "이벤트 처리가 완료 되었습니다.\r\n편지함을 확인하여 주십시오.";

        NGUIPopupSetOk(strBuf, null, "CheckReceiptFile", p_ctl.CurrentUI);
    }

    /// <summary>
    /// Handles the gold store result. No receipt is involved, so errors only close the popups and
    /// return. On success, totals are replaced from the packet, an active gold-buy event triggers a
    /// follow-up request, and a success popup is shown.
    /// </summary>
    void ProcessGS_C_SHOP_GOLD(GameServer.CGamePacket.GS_C_SHOP_GOLD revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();
        p_ctl.CurrentUI.RemovePopupUI();

        if ( revMsg.sError != 0 )
        {
            // 결제 에러
            return;
        }

        CShopControl s_ctl = (CShopControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        stShopPrice price_item = s_ctl.GetShopGold(revMsg.shopGoldIndex.n);
        if ( price_item.shopPriceIndex == 0 )
            return;

        // 메모리 갱신.
        CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;
        CSingleton<CClient>.instance.user.player.gold = revMsg.gold.n;
        CSingleton<CClient>.instance.user.player.honor = revMsg.honor.n;
        CSingleton<CGlobalUI>.instance.SetMainUI(p_ctl.CurrentUI);

        CEventControl e_ctl = (CEventControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
        if ( e_ctl.CheckEventEnable(E_EVENT_TYPE.gold_buy) )
        {
            CEventProcess eventItem = e_ctl.GetEventItem(revMsg.shopGoldIndex.n, 0, 0);
            if ( false == eventItem.isError )
            {
                GameServer.CGameClient gameClient = (GameServer.CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                gameClient.SendC_GS_EVENT_CONTINUE(eventItem);

                // The waiting popup and the success popup use different prefab names, so both are
                // shown together. WaitForCloseEmpty is started with 10 as its argument.
                CSingleton<CGlobalUI>.instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", p_ctl.CurrentUI);
                p_ctl.CurrentUI.StartCoroutine("WaitForCloseEmpty", 10);
            }
        }

        string StrBuf = CLocalization.Get("script_format_buy_item_success");
        StrBuf = StrBuf.Replace("%1", CLocalization.Get(price_item.name));
        NGUIPopupSetOk(StrBuf, null, "RemovePopupUI", p_ctl.CurrentUI);
        AddSelectCardEffect(p_ctl.CurrentUI, p_ctl.CurrentUI.GetUI("popup_set_ok(Clone)9999").gameObject);
    }

    /// <summary>
    /// Follows the same flow as the gold store result, with the life total added. The event type
    /// checked here is life_buy.
    /// </summary>
    void ProcessGS_C_SHOP_LIFE(GameServer.CGamePacket.GS_C_SHOP_LIFE revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();
        p_ctl.CurrentUI.RemovePopupUI();

        if ( revMsg.sError != 0 )
        {
            // 결제 에러
            return;
        }

        CShopControl s_ctl = (CShopControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        stShopPrice price_item = s_ctl.GetShopLife(revMsg.shopLifeIndex.n);
        if ( price_item.shopPriceIndex == 0 )
            return;

        // 메모리 갱신.
        CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;
        CSingleton<CClient>.instance.user.player.gold = revMsg.gold.n;
        CSingleton<CClient>.instance.user.player.life = revMsg.life.n;
        CSingleton<CClient>.instance.user.player.honor = revMsg.honor.n;
        CSingleton<CGlobalUI>.instance.SetMainUI(p_ctl.CurrentUI);

        CEventControl e_ctl = (CEventControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
        if ( e_ctl.CheckEventEnable(E_EVENT_TYPE.life_buy) )
        {
            CEventProcess eventItem = e_ctl.GetEventItem(revMsg.shopLifeIndex.n, 0, 0);
            if ( false == eventItem.isError )
            {
                GameServer.CGameClient gameClient = (GameServer.CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                gameClient.SendC_GS_EVENT_CONTINUE(eventItem);

                CSingleton<CGlobalUI>.instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", p_ctl.CurrentUI);
                p_ctl.CurrentUI.StartCoroutine("WaitForCloseEmpty", 10);
            }
        }

        string StrBuf = CLocalization.Get("script_format_buy_item_success");
        StrBuf = StrBuf.Replace("%1", CLocalization.Get(price_item.name));
        NGUIPopupSetOk(StrBuf, null, "RemovePopupUI", p_ctl.CurrentUI);

        AddSelectCardEffect(p_ctl.CurrentUI, p_ctl.CurrentUI.GetUI("popup_set_ok(Clone)9999").gameObject);
    }

    /// <summary>
    /// Hands a cash purchase to the billing manager. The waiting popup opens, and its delayed close
    /// starts, before the error check, so it appears even when the server refuses. On success, the
    /// payload pieces are joined and the billing manager is called with PurchaseCallback.
    /// </summary>
    void ProcessGS_C_SHOP_PURCHASE(GameServer.CGamePacket.GS_C_SHOP_PURCHASE revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        NGUIPopupSetEmpty("script_const_waitting_for_reply", p_ctl.CurrentUI);
        p_ctl.CurrentUI.StartCoroutine("DelayEH_btn_popup_empty", 20);

        if ( revMsg.sError != 0 )
        {
            // 결제 에러
            return;
        }

        CShopControl s_ctl = (CShopControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        stShopPrice price_item = s_ctl.GetShopCash(revMsg.shopCashIndex.n);
        if ( price_item.shopPriceIndex == 0 )
            return;

        GameServer.CGameClient gameClient = (GameServer.CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        string payload = string.Empty;
        // The pieces are joined in order with no separator, so ["ab", "cd"] becomes "abcd". An
        // absent array leaves the payload empty.
        if ( revMsg.payload.array != null && revMsg.payload.array.Length > 0 )
        {
            for ( int i = 0; i < revMsg.payload.array.Length; i++ )
            {
                payload += revMsg.payload.array[i].str;
            }
        }

        BillingManager.instance.Purchase(revMsg.shopCashIndex.n, payload, revMsg.uid.guid.ToString(), PurchaseCallback);
    }

    /// <summary>
    /// Replaces the top popup with the review prompt. The packet's contents are not read.
    /// </summary>
    void ProcessGS_C_OPTION_REVIEW(GameServer.CGamePacket.GS_C_OPTION_REVIEW revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.RemovePopupUI();

        NGUIPopupSetReview(p_ctl.CurrentUI);

    }

    /// <summary>
    /// Handles the review reward. Cash is set from the packet, but the amount shown is the local
    /// constant 10, not the difference between the old and new cash.
    /// </summary>
    void ProcessGS_C_OPTION_REVIEW_CONFORM(GameServer.CGamePacket.GS_C_OPTION_REVIEW_CONFORM revMsg)
    {
        CDefine.DebugLog("GS_C_OPTION_REVIEW_CONFORM");

        if ( revMsg.sError != 0 )
            return;

        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        int Share_reward_Odin = 10;

        // 메모리 갱신.
        CSingleton<CClient>.instance.user.player.cash = revMsg.player_cash.n;

        // 서버로부터 갱신된 수치로 UI 갱신.
        SetMainUI(p_ctl.CurrentUI);

        string strBuf = CLocalization.Get("script_const_get_reward_item");
        // The %1 in the localized template is replaced with the currency name plus " +10". The OK
        // button then calls onProcessGS_C_SHARE_REWARD.
        strBuf = strBuf.Replace("%1", CLocalization.Get("script_const_odin") + " +" + Share_reward_Odin.ToString());
        NGUIPopupSetOk(strBuf, null, "onProcessGS_C_SHARE_REWARD", p_ctl.CurrentUI);
    }

    /// <summary>
    /// Handles the quest reward: marks the quest cleared, replaces cash, gold and life, stores the
    /// quest index on the quest popup, and requests a fresh quest list. ProcessGS_C_QUEST_LIST
    /// later shows the reward for that stored index and resets it to 0.
    /// </summary>
    void ProcessGS_C_QUEST_REWARD(GameServer.CGamePacket.GS_C_QUEST_REWARD revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        p_ctl.CurrentUI.EH_btn_popup_empty();

        if ( revMsg.sError != 0 )
            return;

        CQuestControl q_ctl = (CQuestControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
        q_ctl.SetQuestClear(revMsg.questIndex.n, revMsg.questKind.n, revMsg.questValue.n, revMsg.is_era.b, revMsg.select_imgIndex.n);

        // 메모리 갱신.
        CSingleton<CClient>.instance.user.player.cash = revMsg.player_cash.n;
        CSingleton<CClient>.instance.user.player.gold = revMsg.player_gold.n;
        CSingleton<CClient>.instance.user.player.life = revMsg.player_life.n;

        // 서버로부터 갱신된 수치로 UI 갱신.
        SetMainUI(p_ctl.CurrentUI);

        CQuestPopup.instance.m_iQuestRewardIndex = revMsg.questIndex.n;

        GameServer.CGameClient gameClient = (GameServer.CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
        gameClient.SendC_GS_QUEST_LIST();
    }

    /// <summary>
    /// Handles the share reward. It closes both share popups, records the tutorial incentive when
    /// that share type applies, then sets cash and reports the gain. Both outcomes end in
    /// onProcessGS_C_SHARE_REWARD, either through the popup's OK button or by a direct call.
    /// </summary>
    void ProcessGS_C_SHARE_REWARD(GameServer.CGamePacket.GS_C_SHARE_REWARD revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();
        p_ctl.CurrentUI.RemovePopupUI("popup_share_result(Clone)");
        p_ctl.CurrentUI.RemovePopupUI("popup_share_reward(Clone)");

        if ( revMsg.sError != 0 )
        {
            return;
        }

        // The share type is read from a manager singleton's field, not from the packet. Only the
        // tutorial-clear type changes extra state: it sets the incentive flag and turns off
        // m_bFreeOdin on the current UI.
        CUnitControl.E_SHARE_REWARD_TYPE share_type = (CUnitControl.E_SHARE_REWARD_TYPE)CSoomlaManager.Instance.m_iShareFacebookType;
        switch ( share_type )
        {
            case CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_TUTORIALCLEAR:
                CSingleton<CClient>.instance.user.player.m_bIsPrevTutorialIncentive = true;
                p_ctl.CurrentUI.m_bFreeOdin = false;
                break;
        }

        // The old cash must be read before the overwrite. With 50 before and 60 from the packet,
        // the gain is 10 and the popup shows "+10". A gain of 0 or less skips the popup.
        int nPrevOdin = CSingleton<CClient>.instance.user.player.cash;

        CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;
        SetMainUI(p_ctl.CurrentUI);

        nPrevOdin = revMsg.cash.n - nPrevOdin;
        if ( nPrevOdin > 0 )
        {
            string sOdinArrired = CLocalization.Get("script_const_get_reward_item");
            sOdinArrired = sOdinArrired.Replace("%1", CLocalization.Get("script_const_odin") + " +" + nPrevOdin.ToString());
            NGUIPopupSetOk(sOdinArrired, null, "onProcessGS_C_SHARE_REWARD", p_ctl.CurrentUI);
        }
        else
        {
            p_ctl.CurrentUI.onProcessGS_C_SHARE_REWARD();
        }
    }

    /// <summary>
    /// Unlike most handlers, this one adds to the local cash instead of replacing it with a server
    /// total. A reward of 0 or less changes nothing and shows nothing.
    /// </summary>
    void ProcessGS_C_EVENT_ADC_REWARD(GameServer.CGamePacket.GS_C_EVENT_ADC_REWARD revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        if ( revMsg.sError != 0 )
            return;

        if ( revMsg.add_seller_cash_reward.n > 0 )
        {
            // 메모리 갱신.
            CSingleton<CClient>.instance.user.player.cash += revMsg.add_seller_cash_reward.n;

            // 서버로부터 갱신된 수치로 UI 갱신.
            SetMainUI(p_ctl.CurrentUI);

            string strBuf = CLocalization.Get("script_const_get_reward_item");
            strBuf = strBuf.Replace("%1", CLocalization.Get("script_const_odin") + " +" + revMsg.add_seller_cash_reward.n.ToString());
            NGUIPopupSetOk(strBuf, null, "RemovePopupUI", p_ctl.CurrentUI);
        }
    }

    /// <summary>
    /// Handles an equipment purchase. It adds the bought item, replaces totals, rank, score and
    /// premium fields, shows a success popup, and marks the item as new. In the inventory scene it
    /// also refreshes the list and, if the item is not equipped, asks the server to equip it.
    /// </summary>
    void ProcessGS_C_SHOP_ITEM(GameServer.CGamePacket.GS_C_SHOP_ITEM revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        if ( revMsg.sError != 0 )
        {
            return;
        }

        // The item is built from the packet's single item_list entry, not from an array.
        CItem item = new CItem(revMsg.item_list);
        if ( item == null )
            return;

        // 아이템 추가 및 메모리 갱신.
        CSingleton<CClient>.instance.user.player.AddItem(item);
        CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;
        CSingleton<CClient>.instance.user.player.gold = revMsg.gold.n;
        CSingleton<CClient>.instance.user.player.honor = revMsg.honor.n;
        CSingleton<CClient>.instance.user.player.player_score = revMsg.player_score.n;
        CSingleton<CClient>.instance.user.player.player_rank = revMsg.player_rank.n;
        CSingleton<CClient>.instance.user.player.player_pm_premium = revMsg.player_pm_pri.b;
        CSingleton<CClient>.instance.user.player.player_pm_secret = revMsg.player_pm_sec.b;
        CSingleton<CClient>.instance.user.player.player_pm_sync_time = revMsg.player_pm_time.time;
        CSingleton<CGlobalUI>.instance.SetMainUI(p_ctl.CurrentUI);

        string strBuf = CLocalization.Get("script_format_buy_item_success");
        strBuf = strBuf.Replace("%1", CLocalization.Get(item.name));

        // The buy panel is removed before the OK popup opens, which leaves the success popup on
        // top.
        p_ctl.CurrentUI.RemovePopupUI("popup_buy_equip_item_Panel(Clone)");
        CSingleton<CGlobalUI>.instance.NGUIPopupSetOk(strBuf, null, "RemovePopupUI", p_ctl.CurrentUI);

        // Appended with the current count as the key and then saved, the same as the other
        // new-item paths.
        CSingleton<CGlobalUI>.instance.NewItemList.Add(CSingleton<CGlobalUI>.instance.NewItemList.Count, item.serverId.ToString());
        p_ctl.SaveFile();

        // 프리뷰 아이템 화면이면 프리뷰 화면 갱신.
        if ( p_ctl.CurrentUI.sceneName == CDefine.sceneInven )
        {
            // The scene name check above is the only guard before this cast to CInvenPartUI.
            CInvenPartUI submenu = (CInvenPartUI)p_ctl.CurrentUI;
            submenu.StartCoroutine(submenu.InitScroll());
            submenu.ExistNewItem();

            long newId = item.serverId;
            if ( false == CSingleton<CClient>.instance.user.player.IsEquipItem(newId) )
            {
                GameServer.CGameClient gameClient = (GameServer.CGameClient)CSingleton<CNetClient>.instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME);
                // Sends the equip request for the new item's server id with 1 as the second
                // argument. A waiting popup is shown while the reply is pending.
                gameClient.SendC_GS_EQUIP_ITEM(newId, 1);
            
                CSingleton<CGlobalUI>.instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", p_ctl.CurrentUI);
                p_ctl.CurrentUI.StartCoroutine("WaitForCloseEmpty", 10);
            }
        }
    }

    /// <summary>
    /// Handles the quest list reply. It stores progress and shows the new-quest marker exactly when
    /// QuestClearCount is above zero. If the quest popup is open, it finishes the reward display
    /// that ProcessGS_C_QUEST_REWARD started.
    /// </summary>
    void ProcessGS_C_QUEST_LIST(GameServer.CGamePacket.GS_C_QUEST_LIST revMsg)
    {
        if ( revMsg.sError != 0 )
            return;

        CQuestControl q_ctl = (CQuestControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
        q_ctl.SetQuestProcess(revMsg);

        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        int n_QuestCount = q_ctl.QuestClearCount();
        p_ctl.CurrentUI.ActiveUI("new_quest", n_QuestCount > 0 && true);

        if ( p_ctl.CurrentUI.IsExistPopUIName("popup_quest(Clone)") )
        {
            // Uses the index saved by the reward handler, then sets it to zero so that a later
            // list reply does not show the same reward again.
            CQuestPopup.instance.ShowQuestRewardPopup(CQuestPopup.instance.m_iQuestRewardIndex);
            CQuestPopup.instance.ResetPopup();
            CQuestPopup.instance.m_iQuestRewardIndex = 0;
        }
    }

    /// <summary>
    /// The two list handlers and the gift handler each close the waiting popup. On success they
    /// pass the whole packet to the friend singleton; errors are dropped.
    /// </summary>
    void ProcessGS_C_KAKAO_INVITE_LIST(GameServer.CGamePacket.GS_C_KAKAO_INVITE_LIST revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                CFriendKakao.Instance.KakaoInviteList(revMsg);
                break;
            default: break;
        }
    }

    void ProcessGS_C_KAKAO_FRIEND_LIST(GameServer.CGamePacket.GS_C_KAKAO_FRIEND_LIST revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                CFriendKakao.Instance.KakaoFriendList(revMsg);
                break;
            default: break;
        }
    }

    void ProcessGS_C_KAKAO_FRIEND_GIFT(GameServer.CGamePacket.GS_C_KAKAO_FRIEND_GIFT revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                CFriendKakao.Instance.KakaoFriendUpdate(revMsg);
                break;
            default: break;
        }
    }

    void ProcessGS_C_KAKAO_INVITE(GameServer.CGamePacket.GS_C_KAKAO_INVITE revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:

                // The gain is computed from the old local cash before that value is overwritten
                // below. For example, new cash of 120 against 100 locally shows "+20".
                int nGainOdin = revMsg.ps_cash.n - CSingleton<CClient>.instance.user.player.cash;

                string sOdinArrired = CLocalization.Get("script_const_get_reward_item");
                sOdinArrired = sOdinArrired.Replace("%1", CLocalization.Get("script_const_odin") + " +" + nGainOdin.ToString());
                NGUIPopupSetOk(sOdinArrired, null, "RemovePopupUI", p_ctl.CurrentUI);

                // 서버로부터 갱신된 수치로 UI 갱신.
                CSingleton<CClient>.instance.user.player.cash = revMsg.ps_cash.n;
                SetMainUI(p_ctl.CurrentUI);

                break;
            default: break;
        }
    }

    /// <summary>
    /// Handles the coupon result. A ps_result of 1 or 2 shows the matching error popup, and other
    /// positive values show nothing. A result of 0 credits the cash and shows the gain, and
    /// negative values show nothing.
    /// </summary>
    void ProcessGS_C_KAKAO_GIFT_COUPON(GameServer.CGamePacket.GS_C_KAKAO_GIFT_COUPON revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                {
                    if ( revMsg.ps_result.n > 0 )
                    {
                        string strCouponErr;
                        switch ( revMsg.ps_result.n )
                        {
                            case 1:
                                strCouponErr = CLocalization.Get("script_kakao_coupon_error_notmatch");
                                NGUIPopupSetOk(strCouponErr, null, "RemovePopupUI", p_ctl.CurrentUI);
                                break;
                            case 2:
                                strCouponErr = CLocalization.Get("script_kakao_coupon_error_alreadyget");
                                NGUIPopupSetOk(strCouponErr, null, "RemovePopupUI", p_ctl.CurrentUI);
                                break;
                        }
                    }
                    else if ( revMsg.ps_result.n == 0 )
                    {
                        // Same order as the invite reward: the gain is taken from the old cash
                        // first, then the cash is overwritten and the labels repainted.
                        int nGainOdin = revMsg.ps_cash.n - CSingleton<CClient>.instance.user.player.cash;

                        string sOdinArrived = CLocalization.Get("script_const_get_reward_item");
                        sOdinArrived = sOdinArrived.Replace("%1", CLocalization.Get("script_const_odin") + " +" + nGainOdin.ToString());
                        NGUIPopupSetOk(sOdinArrived, null, "RemovePopupUI", p_ctl.CurrentUI);

                        // 서버로부터 갱신된 수치로 UI 갱신.
                        CSingleton<CClient>.instance.user.player.cash = revMsg.ps_cash.n;
                        SetMainUI(p_ctl.CurrentUI);
                    }
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// On success, the whole packet goes to the current UI, which builds the monthly package popup
    /// from it.
    /// </summary>
    void ProcessGS_C_MONTHLY_PACKAGE_LIST(GameServer.CGamePacket.GS_C_MONTHLY_PACKAGE_LIST revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.NONE:
                p_ctl.CurrentUI.ShowMonthlyPackagePopup(revMsg);
                break;

            default: break;
        }
    }

    /// <summary>
    /// Handles the package purchase result, with the same receipt handling as
    /// ProcessGS_C_SHOP_CASH. DB or timeout errors keep the receipt and offer a retry. Other
    /// results delete it, and only sError 0 credits gold and cash.
    /// </summary>
    void ProcessGS_C_PURCHASE_PACKAGE(GameServer.CGamePacket.GS_C_PURCHASE_PACKAGE revMsg)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
        p_ctl.CurrentUI.EH_btn_popup_empty();

        p_ctl.CurrentUI.RemovePopupUI();


        switch ( (ErrorNum)revMsg.sError )
        {
            case ErrorNum.FAIL_DB_CONNECTION_GAME:
            case ErrorNum.FAIL_SHOP_CASH_TIMEOUT:
                {
                    string strBuf = CLocalization.Get("script_shop_cash_timeout");
                    // The receipt field here is named sRecepit. It is the value that
                    // TryAgainReceiptData receives as the popup data.
                    NGUIPopupSetOkNo(strBuf, revMsg.sRecepit.str, "TryAgainReceiptData", "RemovePopupUI", p_ctl.CurrentUI);
                }
                break;
            default:
                {
                    // The receipt is deleted before the error check, as in the cash store handler,
                    // so any non-retryable result discards it.
                    ReceiptFile.Delete(revMsg.sRecepit.str);

                    if ( revMsg.sError != 0 )
                    {
                        string strBuf = CLocalization.Get("script_shop_cash_completed");
                        NGUIPopupSetOk(strBuf, null, "CheckReceiptFile", p_ctl.CurrentUI);
                        return;
                    }

                    // 메모리 갱신.
                    CSingleton<CClient>.instance.user.player.gold = revMsg.gold.n;
                    CSingleton<CClient>.instance.user.player.cash = revMsg.cash.n;
                    SetMainUI(p_ctl.CurrentUI);

                    string strSuccess = CLocalization.Get("script_format_buy_item_success");
                    string CheckFunc = "CheckReceiptFile";
                    object CheckData = null;
                    // Two exact store indices decide which package title fills %1 and which
                    // ownership flag is set. The second index also hides the rookie package
                    // button.
                    if ( revMsg.shopCashIndex.n == 65537 )
                    {
                        strSuccess = strSuccess.Replace("%1", CLocalization.Get("script_monthly_package_title"));
                        CSingleton<CClient>.instance.user.player.player_monthly_package = true;
                    }
                    if ( revMsg.shopCashIndex.n == 65538 )
                    {
                        strSuccess = strSuccess.Replace("%1", CLocalization.Get("script_rookie_package_title"));
                        CSingleton<CClient>.instance.user.player.player_rookie_package = true;
                        
                        p_ctl.CurrentUI.ActiveUI("Btt_rookie_package", false, false);
                    }

                    NGUIPopupSetOk(strSuccess, CheckData, CheckFunc, p_ctl.CurrentUI);

                    AddSelectCardEffect(p_ctl.CurrentUI, p_ctl.CurrentUI.GetUI("popup_set_ok(Clone)9999").gameObject);

                    // The ToString result of each list element is appended as a new-item marker,
                    // and the file is saved once per element.
                    if ( revMsg.list.array != null )
                    {
                        for ( int i = 0; i < revMsg.list.array.Length; i++ )
                        {
                            CSingleton<CGlobalUI>.instance.NewItemList.Add(CSingleton<CGlobalUI>.instance.NewItemList.Count, revMsg.list.array[i].ToString());
                            p_ctl.SaveFile();
                        }
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// Completion callback given to the billing manager. It passes the receipt on to the shop popup
    /// manager.
    /// </summary>
    void PurchaseCallback(string receipt)
    {
        CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);

        CShopPopupManager.instance.PurchaseCallback(receipt);
    }

    /// <summary>
    /// Shows the popup for the stored invite when the scene and timing allow it. It returns early
    /// when there is no current UI, and on the title, game, loading, result and tutorial scenes.
    /// </summary>
    public void popup_invite_call()
    {
        // noti
        {
            {
                CFileControl p_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                if ( false == p_ctl.CurrentUI )
                    return;

                CUI current = p_ctl.CurrentUI;

                if ( current.sceneName == CDefine.sceneTitle )
                    return;

                if ( current.sceneName == CDefine.sceneGame )
                    return;

                if ( current.sceneName == CDefine.sceneLoading )
                    return;

                if ( current.sceneName == CDefine.sceneResult )
                    return;

                if ( current.sceneName == CDefine.sceneTutorial )
                    return;

                // 초대....
                if ( pvp_invite_msg.Time != 0 && Time.time < pvp_invite_msg.Time && false == current.GetUI("popup_invite_call(Clone)") && false == current.GetUI("popup_PvE_join(Clone)") )
                {
                    // Reached only when an invite is stored, has not expired, and no invite or PvE
                    // join popup is already open, so repeated calls cannot stack popups.
                    GameObject game_popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_invite_call"));
                    current.AddDynamicUI(game_popup.transform, "Anchor", string.Empty);
                    current.EditUILabelText("txt_invite_call_name", pvp_invite_msg.UserName.Trim() + " 님의\n함께하기 초대", null);
                    current.EditButtonLinkScript("Btt_invite_call_ok", current, UIButtonMessage.Trigger.OnClick);
                    current.EditButtonLinkFunction("Btt_invite_call_ok", "EH_btn_InvitCallExpand", UIButtonMessage.Trigger.OnClick);

                    // Removal is scheduled for the invite's remaining lifetime. For example, an
                    // expiry of 113 at Time.time 105 removes the popup after 8 seconds.
                    current.StartCoroutine(current.DelayRemoveDynamicUI(pvp_invite_msg.Time - Time.time, "popup_invite_call(Clone)"));
                }
            }
        }
    }

    /// <summary>
    /// Builds the review prompt only once; if it is already on the given UI, nothing changes. Its
    /// three buttons call EH_btn_review_later, EH_btn_review_no and EH_btn_review_ok on that same
    /// UI.
    /// </summary>
    public void NGUIPopupSetReview(CUI p_ui)
    {
        string strPopupUIName = "popup_set_review(Clone)";
        if ( p_ui.GetUI(strPopupUIName) == null )
        {
            GameObject game_popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_review"));
            p_ui.AddDynamicUI(game_popup.transform, "Anchor", string.Empty);
            p_ui.EditUILabelText("txt_popup_set_ok_no_contents", null, "script_review_please");

            p_ui.EditButtonLinkScript("Btt_popup_set_review_later", p_ui, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkFunction("Btt_popup_set_review_later", "EH_btn_review_later", UIButtonMessage.Trigger.OnClick);
            p_ui.EditUILabelText("txt_later_popup_x", null, "script_review_later");

            p_ui.EditButtonLinkScript("Btt_popup_set_review_no", p_ui, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkFunction("Btt_popup_set_review_no", "EH_btn_review_no", UIButtonMessage.Trigger.OnClick);

            p_ui.EditButtonLinkScript("Btt_popup_set_review_ok", p_ui, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkFunction("Btt_popup_set_review_ok", "EH_btn_review_ok", UIButtonMessage.Trigger.OnClick);

            p_ui.AddPopupUI(strPopupUIName);
            p_ui.ActiveUI(strPopupUIName);
        }
    }

    /// <summary>
    /// Builds a waiting popup with no buttons. The contents argument is a localization key and goes
    /// in the third slot of EditUILabelText, whereas NGUIPopupSetOk passes finished text in the
    /// second slot.
    /// </summary>
    public void NGUIPopupSetEmpty(string contents, CUI p_ui)
    {
        // The empty, OK and OK/No builders all set the shared serial to 9999. Each popup kind
        // therefore has one fixed name, and these builders never create a second instance of it.
        CDefine.popupSerial = 9999;
        string popupName = "popup_set_empty(Clone)" + CDefine.popupSerial;

        if ( p_ui.GetUI(popupName) == null )
        {
            GameObject game_popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_empty"));
            p_ui.AddDynamicUI(game_popup.transform, "Anchor", CDefine.popupSerial.ToString());
            // The child names carry the same serial suffix that was given to AddDynamicUI, so the
            // label is found as txt_popup_set_empty_contents9999.
            p_ui.EditUILabelText("txt_popup_set_empty_contents" + CDefine.popupSerial, null, contents);
           
            p_ui.AddPopupUI(popupName);

            p_ui.ActiveUI(popupName);
        }
    }

    /// <summary>
    /// Builds the single OK popup and returns its name. If one is already open, nothing changes:
    /// the earlier text, data and button function stay, and the same name is still returned.
    /// </summary>
    public string NGUIPopupSetOk(string label_contents, object data, string func, CUI p_ui)
    {
        CDefine.popupSerial = 9999;
        string popupName = "popup_set_ok(Clone)" + CDefine.popupSerial;

        if ( p_ui.GetUI(popupName) == null )
        {
            GameObject game_popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
            p_ui.AddDynamicUI(game_popup.transform, "Anchor", CDefine.popupSerial.ToString());
            p_ui.EditUILabelText("txt_popup_set_ok_contents" + CDefine.popupSerial, label_contents, null);
            // The data object is attached to the button, and func names the method on p_ui that a
            // click calls. Callers pass values such as an event item here.
            p_ui.SetUIData("Btt_popup_set_ok" + CDefine.popupSerial, data, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkScript("Btt_popup_set_ok" + CDefine.popupSerial, p_ui, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkFunction("Btt_popup_set_ok" + CDefine.popupSerial, func, UIButtonMessage.Trigger.OnClick);

            p_ui.AddPopupUI(popupName);

            p_ui.ActiveUI(popupName);
        }

        return popupName;
    }

    /// <summary>
    /// Two-button variant of NGUIPopupSetOk with the same one-instance rule. The same data object
    /// is attached to both buttons, and each button calls its own function on p_ui.
    /// </summary>
    public string NGUIPopupSetOkNo(string label_contents, object data, string ok_func, string no_func, CUI p_ui)
    {
        CDefine.popupSerial = 9999;
        string popupName = "popup_set_ok_no(Clone)" + CDefine.popupSerial;

        if ( p_ui.GetUI(popupName) == null )
        {
            GameObject game_popup = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok_no"));
            p_ui.AddDynamicUI(game_popup.transform, "Anchor", CDefine.popupSerial.ToString());
            p_ui.EditUILabelText("txt_popup_set_ok_no_contents" + CDefine.popupSerial, label_contents, null);
            p_ui.SetUIData("Btt_popup_set_ok_no_ok" + CDefine.popupSerial, data, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkScript("Btt_popup_set_ok_no_ok" + CDefine.popupSerial, p_ui, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkFunction("Btt_popup_set_ok_no_ok" + CDefine.popupSerial, ok_func, UIButtonMessage.Trigger.OnClick);
            p_ui.SetUIData("Btt_popup_set_ok_no_no" + CDefine.popupSerial, data, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkScript("Btt_popup_set_ok_no_no" + CDefine.popupSerial, p_ui, UIButtonMessage.Trigger.OnClick);
            p_ui.EditButtonLinkFunction("Btt_popup_set_ok_no_no" + CDefine.popupSerial, no_func, UIButtonMessage.Trigger.OnClick);

            p_ui.AddPopupUI(popupName);

            p_ui.ActiveUI(popupName);
        }

        return popupName;
    }

    public void LoadingNumber(CUI p_ui)
    {
    }

    /// <summary>
    /// Repaints the shared header labels from the local player. The life label reads "x life/max",
    /// where max is the arrow number for the level derived from exp; 3 lives with a maximum of 5
    /// shows "x 3/5". Gold, cash and honor are formatted with InsertComma.
    /// </summary>
    public void SetMainUI(CUI p_ui)
    {
        CUnitControl u_ctl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        p_ui.EditUILabelText("life_count", "x " + CSingleton<CClient>.instance.user.player.life + "/" + u_ctl.GetArrowNumber(u_ctl.ExpToLevel(CSingleton<CClient>.instance.user.player.exp)), null);
        p_ui.EditUILabelText("gold_count", p_ui.InsertComma(CSingleton<CClient>.instance.user.player.gold.ToString()), null);
        p_ui.EditUILabelText("cash_count", p_ui.InsertComma(CSingleton<CClient>.instance.user.player.cash.ToString()), null);
        p_ui.EditUILabelText("honor_count", p_ui.InsertComma(CSingleton<CClient>.instance.user.player.honor.ToString()), null);

        // Stats are recalculated before ATT and DEF are read, so the two labels below show current
        // values rather than stale ones.
        CSingleton<CClient>.instance.user.player.ResetStatsPoint();

        // FloorPoint is applied with 0.0f before formatting, and the result goes through
        // InsertComma like the currency labels.
        p_ui.EditUILabelText("txt_player_ATT_num", p_ui.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.instance.user.player.GetMainPlayer().ATT, 0.0f).ToString()), null);
        p_ui.EditUILabelText("txt_player_DEF_num", p_ui.InsertComma(CDefine.FloorPoint(CSingleton<CClient>.instance.user.player.GetMainPlayer().DEF, 0.0f).ToString()), null);
    }

    /// <summary>
    /// Adds a card-select effect at a UI element. Without addui_name, the effect goes to p_addUI's
    /// world position, so p_addUI must then be a GameObject. With addui_name, it goes to that
    /// element's global position, and p_addUI is only checked for null.
    /// </summary>
    public void AddSelectCardEffect(CUI p_ui, object p_addUI, string addui_name = null)
    {
        if ( p_addUI == null )
            return;

        GameObject FX_card_select_effect = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load("Prefabs/FX/Fx_card_select", typeof(GameObject)));
        COptionControl o_ctl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // With effects turned off, the effect is still created and placed, but every AudioSource
        // in it is muted, including those on inactive children.
        if ( o_ctl.fxState == COptionControl.E_FX.FX_OFF )
        {
            Component[] audio_sources = FX_card_select_effect.GetComponentsInChildren(typeof(AudioSource), true);
            if ( audio_sources.Length > 0 )
            {
                for ( int i = 0; i < audio_sources.Length; i++ )
                {
                    AudioSource audio_source = (AudioSource)audio_sources[i];
                    audio_source.mute = true;
                }
            }
        }

        // The name suffix comes from cardEffectCount, so effects added one after another get
        // different names.
        p_ui.AddDynamicUI(FX_card_select_effect.transform, "Anchor", cardEffectCount.ToString());
        if ( addui_name != null )
        {
            Vector3 p_ui_select_card_localPosition = p_ui.GetGlobalPosition(addui_name);
            FX_card_select_effect.transform.position = p_ui_select_card_localPosition;
            p_ui_select_card_localPosition = FX_card_select_effect.transform.localPosition;
            // The position is copied in world space first. Local z is then forced to -400, keeping
            // the local x and y that result from the copy.
            p_ui_select_card_localPosition.z = -400f;
            FX_card_select_effect.transform.localPosition = p_ui_select_card_localPosition;
        }
        else
        {
            Vector3 p_ui_select_card_localPosition = ((GameObject)p_addUI).transform.position;
            FX_card_select_effect.transform.position = p_ui_select_card_localPosition;
            p_ui_select_card_localPosition = FX_card_select_effect.transform.localPosition;
            p_ui_select_card_localPosition.z = -400f;
            FX_card_select_effect.transform.localPosition = p_ui_select_card_localPosition;
        }

        // CDelayDestroy is attached and the counter advanced. No reference to the effect is kept
        // here.
        FX_card_select_effect.AddComponent(typeof(CDelayDestroy));
        cardEffectCount++;
    }

    /// <summary>
    /// Updates the life refill countdown label and grants a point when the countdown runs out. When
    /// life is at or above the maximum, the text stays empty, which clears the label.
    /// </summary>
    public void SetMainLifeTime(CUI p_ui)
    {
        CUnitControl u_ctl = (CUnitControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        int maxLife = u_ctl.GetArrowNumber(u_ctl.ExpToLevel(CSingleton<CClient>.instance.user.player.exp));
        int nowLife = CSingleton<CClient>.instance.user.player.life;

        string strText = string.Empty;
        if ( (maxLife - nowLife) > 0 )
        {
            int defaultStartTime = CSingleton<CClient>.instance.user.player.player_life_time;

            long affterTime = CSingleton<CClock>.instance.ProcessTime();
            float oldTime = CSingleton<CClient>.instance.user.player.cur_energy_time;

            // Remaining seconds = charge time - stored start offset - seconds elapsed since
            // cur_energy_time. With a charge time of 300, an offset of 20 and 100 seconds elapsed,
            // the result is 300 - 20 - 100 = 180.
            int nowTime = CDefine.lifeChargeTime - defaultStartTime - (int)(affterTime - oldTime);

            // One point is added when the countdown hits zero, and the timer restarts, so the label
            // shows the full charge time. Only one point is added per call, however far below zero
            // it went.
            if ( nowTime <= 0 )
            {
                CSingleton<CClient>.instance.user.player.player_life_time = 0;
                CSingleton<CClient>.instance.user.player.life++;
                CSingleton<CClient>.instance.user.player.cur_energy_time = CSingleton<CClock>.instance.ProcessTime();
                nowTime = CDefine.lifeChargeTime;

                p_ui.EditUILabelText("life_count", "x " + CSingleton<CClient>.instance.user.player.life + "/" + maxLife, null);
            }

            // 180 seconds gives 3 minutes and 0 seconds, padded below to "03:00"; 65 seconds gives
            // "01:05".
            int nowTime_min = nowTime / 60;
            int nowTime_sec = nowTime % 60;

            string strMin = nowTime_min.ToString();
            string strSec = nowTime_sec.ToString();

            // Padding only adds a leading zero to single digits, so 100 or more minutes show three
            // digits.
            if ( strMin.Length == 1 )
                strMin = '0' + strMin;

            if ( strSec.Length == 1 )
                strSec = '0' + strSec;

            strText = strMin + ":" + strSec;
        }

        p_ui.EditUILabelText("time_count", strText, null);
    }

    /// <summary>
    /// Creates an NPC model and positions it on p_ui. Types 1 and 2 select their own prefabs, and
    /// any other value falls back to the third prefab.
    /// </summary>
    public static GameObject MakeNpcUnit(CUI p_ui, int type, Vector3 pos, float scale = 1.0f, bool shadow = true, bool visible = false)
    {
        GameObject npcRenderGameObj = null;

        string strPath = string.Empty;

        switch ( type )
        {
            case 1: strPath = "Prefabs/Npc/npc_loki"; npcRenderGameObj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPath, typeof(GameObject)), Vector3.zero, Quaternion.identity); break;
            case 2: strPath = "Prefabs/Npc/npc_odin"; npcRenderGameObj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPath, typeof(GameObject)), Vector3.zero, Quaternion.identity); break;
            default: strPath = "Prefabs/Npc/npc_frayja"; npcRenderGameObj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPath, typeof(GameObject)), Vector3.zero, Quaternion.identity); break;
        }

        p_ui.SetLocalPosition(npcRenderGameObj.name, pos, npcRenderGameObj);
        p_ui.SetLocalScale(npcRenderGameObj.name, new Vector3(scale, scale, scale), npcRenderGameObj);
        // All NPCs share this rotation and get a uniform scale taken from the scale parameter.
        p_ui.SetLocalRotation(npcRenderGameObj.name, new Vector3(7, -180, 0), npcRenderGameObj);
        p_ui.RendererEnableUI(string.Empty, true, npcRenderGameObj);

        return npcRenderGameObj;
    }

    /// <summary>
    /// Creates a pet model and wraps it in a CPetInfo with its visual and animator set up. With
    /// shadow set, the object and its children move to layer 8, the same layer MakeUserUnit uses.
    /// </summary>
    public static CPetInfo MakeUserPet(CUI p_ui, CItemInfoPet item, Vector3 pos, float scale = 1.0f, bool shadow = true, bool visible = false, string name = "")
    {
        GameObject petRenderGameObj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(item.pathName, typeof(GameObject)), Vector3.zero, Quaternion.identity);
        // An empty name falls back to "pet" plus the item index, so index 12 gives "pet12".
        if ( !string.IsNullOrEmpty(name) ) { petRenderGameObj.name = name; } else { petRenderGameObj.name = "pet" + item.index; }

        p_ui.SetLocalPosition(petRenderGameObj.name, pos, petRenderGameObj);
        p_ui.SetLocalScale(petRenderGameObj.name, new Vector3(scale, scale, scale), petRenderGameObj);
        p_ui.SetLocalRotation(petRenderGameObj.name, new Vector3(0.5f, 235, 0), petRenderGameObj);
        p_ui.RendererEnableUI(string.Empty, true, petRenderGameObj);

        CPetInfo petInfo = new CPetInfo();

        petInfo.visual = new CVisual();
        petInfo.visual.objVisual = petRenderGameObj;
        petInfo.visual.Init(item.pathName);

        petInfo.animator = petRenderGameObj.GetComponentInChildren<CAnimatorPet>();
        petInfo.animator.SetPetInfo(petInfo, CAnimatorController.e_State.mon_crying);

        if ( shadow )
        {
            p_ui.SetLayer(petRenderGameObj.name, 8, true, petRenderGameObj);
        }

        return petInfo;
    }

    /// <summary>
    /// Previews the local user at a fixed position and scale 0.8. Shadow is on, so an existing
    /// preview object is reused.
    /// </summary>
    public static CUnit MakePreviewUnit(CUI p_ui, bool force_create = false)
    {
        return MakeUserUnit(p_ui, CSingleton<CClient>.instance.user, new Vector3(-0.8f, -0.76f, 0.7f), 0.8f, true, force_create);
    }

    /// <summary>
    /// Builds or reuses a player model for the user and wraps it in a CUnit. Names shorter than 3
    /// characters return null. Objects are named name + "c" + gender (for example, "Hero" with
    /// gender 1 becomes "Heroc1"), and that name is how they are found again.
    /// </summary>
    public static CUnit MakeUserUnit(CUI p_ui, CUser user, Vector3 pos, float scale = 1.0f, bool shadow = true, bool force_create = false)
    {
        if ( user.name.ToString().Length < 3 )
            return null;

        GameObject unitRenderGameObj = null;

        bool exist = false;
        // Reuse is attempted only with shadow set. Without shadow, a new object is always created.
        if ( shadow )
        {
            unitRenderGameObj = GameObject.Find(user.name.ToString() + "c" + user.player.gender);
            if ( unitRenderGameObj != null )
                exist = true;
        }

        string strPath = string.Empty;

        // force_create builds a new object even when one was found, and the found object stays in
        // the scene under the same name. When an object is reused, strPath stays empty and is
        // passed to the visual as is.
        if ( !exist || force_create )
        {
            switch ( user.player.gender )
            {
                case 0: strPath = "Prefabs/Player/cr_woman"; unitRenderGameObj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPath, typeof(GameObject)), Vector3.zero, Quaternion.identity); break;
                case 1: strPath = "Prefabs/Player/cr"; unitRenderGameObj = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(strPath, typeof(GameObject)), Vector3.zero, Quaternion.identity); break;
            }

            // Shadowed objects survive scene loads, which is what lets a later call find and reuse
            // them.
            if ( shadow )
            {
                UnityEngine.Object.DontDestroyOnLoad(unitRenderGameObj);
            }
        }

        unitRenderGameObj.name = user.name.ToString() + "c" + user.player.gender;

        if ( shadow )
        {
            p_ui.SetLayer(unitRenderGameObj.name, 8, true, unitRenderGameObj);
        }

        p_ui.SetLocalPosition(unitRenderGameObj.name, pos, unitRenderGameObj);
        p_ui.SetLocalScale(unitRenderGameObj.name, new Vector3(scale, scale, scale), unitRenderGameObj);
        p_ui.SetLocalRotation(unitRenderGameObj.name, new Vector3(0, -180, 0), unitRenderGameObj);
        p_ui.RendererEnableUI(string.Empty, true, unitRenderGameObj);
        // Also hides the renderer of whichever object named arrow01 is found in the scene.
        p_ui.RendererEnableUI("arrow01", false, GameObject.Find("arrow01"));

        CUnit unit = new CUnit();

        unit.unitType = CUnit.e_UnitType.user;
        unit.property = user.player.GetMainPlayer();
        unit.name = user.name;
        unit.InitUnit();

        unit.visual = new CVisual();
        unit.visual.objVisual = unitRenderGameObj;
        unit.visual.Init(strPath);

        unit.animator = unitRenderGameObj.GetComponentInChildren<CAnimatorUser>();
        unit.GetAnimatorUser().SetUnit(unit);

        // The character controller and collider are turned off, so the model takes no part in
        // movement or collisions.
        CharacterController cc = unitRenderGameObj.GetComponentInChildren<CharacterController>();
        cc.enabled = false;
        unitRenderGameObj.GetComponent<Collider>().enabled = false;

        // Only a reused object is marked destroyable here; a newly created one is left as CUnit
        // creates it.
        if ( exist )
        {
            unit.canDestroy = true;
        }

        return unit;
    }

    /// <summary>
    /// Destroys both gender variants of the local user's model, matching the name + "c" + gender
    /// scheme that MakeUserUnit uses.
    /// </summary>
    public static void DeleteMakeUserUnit(CUI p_ui)
    {
        GameObject unitRenderGameObj = GameObject.Find(CSingleton<CClient>.instance.user.name + "c" + 0);
        if ( unitRenderGameObj != null ) { UnityEngine.Object.Destroy(unitRenderGameObj); }
        unitRenderGameObj = GameObject.Find(CSingleton<CClient>.instance.user.name + "c" + 1);
        if ( unitRenderGameObj != null ) { UnityEngine.Object.Destroy(unitRenderGameObj); }
    }

    /// <summary>
    /// Inserts or overwrites: a second call with the same key replaces the stored position.
    /// </summary>
    public void SetSceneScrollPos(string key, Vector3 pos)
    {
        if ( !SceneScrollPos.ContainsKey(key) )
        {
            SceneScrollPos.Add(key, pos);
        }
        else
        {
            SceneScrollPos[key] = pos;
        }
    }

    public Vector3 GetSceneScrollPos(string key)
    {
        if ( SceneScrollPos.ContainsKey(key) ) { return SceneScrollPos[key]; }
        return Vector3.zero;
    }

    public Dictionary<int, string> NewItems
    {
        get { return NewItemList; }
    }

    /// <summary>
    /// Removes one new-item marker by server id and renumbers the rest to 0..Count-1, so later
    /// appends keyed by Count stay unique. An id that is not present changes nothing and triggers
    /// no save.
    /// </summary>
    public void ClearNewItem(string serverId)
    {
        if ( NewItemList.ContainsValue(serverId) )
        {
            int findKey = -1;
            // If the id appears under several keys, the last one enumerated wins, and only that
            // entry is removed.
            foreach ( int key in NewItemList.Keys )
            {
                if ( serverId.Equals(NewItemList[key]) )
                {
                    findKey = key;
                }
            }
            if ( findKey >= 0 )
            {
                NewItemList.Remove(findKey);
                // The remaining values are collected in enumeration order and re-added under keys
                // 0, 1, 2 and so on. When enumeration follows insertion order, removing key 1 from
                // {0:a, 1:b, 2:c} yields {0:a, 1:c}.
                List<string> tmpKeySet = new List<string>();
                foreach ( int key in NewItemList.Keys )
                {
                    tmpKeySet.Add(NewItemList[key]);
                }
                NewItemList.Clear();
                for ( int i = 0; i < tmpKeySet.Count; i++ )
                {
                    NewItemList.Add(i, tmpKeySet[i]);
                }


                // The file is saved only when a marker was actually removed.
                CFileControl s_ctl = (CFileControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_FILE_CONTROL);
                s_ctl.SaveFile();
            }
        }
    }

    public Dictionary<string, string> QuestRewards
    {
        get { return QuestRewardList; }
    }

    public Dictionary<string, Vector3> SceneScrollPositions
    {
        get { return SceneScrollPos; }
    }

    // 버전 체크 : 버전 동의값.
    public CommonData.eCheckVersion GetVersionAgreement()
    {
        return versionAgreement;
    }

    public void SetVersionAgreement(CommonData.eCheckVersion setVersion)
    {
        versionAgreement = setVersion;
    }

    public string GetServerCheckNotice()
    {
        return serverCheckNotice;
    }

    public void SetServerCheckNotice(string strNotice)
    {
        serverCheckNotice = strNotice;
    }

    public cPVPInviteMsg GetPVPInviteMsg()
    {
        return pvp_invite_msg;
    }

    /// <summary>
    /// Pushes the check time 600 seconds past Time.time and clears bStartInvite.
    /// </summary>
    public void ResetKakaoFriendTime()
    {
        CheckInviteFriendTime = Time.time + 600f;
        bStartInvite = false;
    }

    void onFriendsError(string arg0, string arg1)
    {
    }
    
    public Dictionary<string, cParticleColorActive> ParticleActive
    {
        get { return particleActive; }
    }

    public Dictionary<int, int> FriendInvenSlotCount
    {
        get { return friendInvenSlotCount; }
    }

    /// <summary>
    /// Wrapper over the public rewardType field. Reading or writing either one reads or writes the
    /// same value.
    /// </summary>
    public E_REWARD_TYPE RewardType
    {
        get { return rewardType; }
        set { rewardType = value; }
    }

    public E_REWARD_TYPE rewardType;

    /// <summary>
    /// Wrapper over the public isRewardLifeEffect field, which can also be set directly.
    /// </summary>
    public bool IsRewardLifeEffect
    {
        get { return isRewardLifeEffect; }
        set { isRewardLifeEffect = value; }
    }

    public bool isRewardLifeEffect;
}
