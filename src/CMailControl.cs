using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mailbox: the mails the server lists, by tab, and taking their items.
/// </summary>
public class CMailControl : CControl
{
	public enum e_Tab
	{
		item,
		presentPoint,
		coin,
	}

	public e_Tab m_eTab = e_Tab.item;
	public List<stMailInfo> m_lstMail = new List<stMailInfo>();
	// The mails of the tab the popup shows.
	public List<stMailInfo> m_lstShowMail = new List<stMailInfo>();

	// Asked for and not yet answered: one mail's serial, or 0 for all of a tab.
	long m_nRequestSerial = -1;
	e_Tab m_eRequestTab;

	// Each mail with the item it holds, as what that item counts for.
	public void SetMailList(GameServer.CGamePacket.PackMailInfo[] array)
	{
		m_lstMail.Clear();
		if( array == null )
			return;
		CItemControl itemControl = (CItemControl)m_cClient.Control(EControlID.CI_START_INIT);
		foreach( GameServer.CGamePacket.PackMailInfo pack in array )
		{
			stMailInfo mail = new stMailInfo();
			mail.mail_serial = pack.m_nSerial.n;
			mail.item_index = pack.m_PackItem.m_nIndex.n;
			CItemInfo info = itemControl.GetItemInfo(mail.item_index);
			mail.type = info == null ? eContentType.gold : (eContentType)info.ContentTypeFromPartType(info.m_ePartType);
			m_lstMail.Add(mail);
		}
	}

	// The tab a mail is listed in, by what it gives.
	static e_Tab TabOf(stMailInfo mail)
	{
		if( mail.type == eContentType.gold || mail.type == eContentType.cash )
			return e_Tab.coin;
		if( mail.type == eContentType.life )
			return e_Tab.presentPoint;
		return e_Tab.item;
	}

	// The tab's mails in the mail popup: a row a mail, whose button carries its serial.
	public void OpenMailPopup()
	{
		m_lstShowMail = m_lstMail.FindAll(mail => TabOf(mail) == m_eTab);
		((CFileControl)m_cClient.Control(EControlID.CI_FILE_CONTROL)).CurrentUI.RemovePopupUI("popup_mail(Clone)");
		CUI ui = OpenPopup("popup_mail", "Btt_mail_item_all", "EH_btn_mail_item_all");
		for( int i = 0; i < m_lstShowMail.Count; ++i )
		{
			ui.AddDynamicUI(((GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/mail_item"))).transform, "mail_grid", i.ToString());
			ui.SetUIData("Btt_mail_item" + i, m_lstShowMail[i].mail_serial);
			ui.EditButtonLinkScript("Btt_mail_item" + i, ui);
			ui.EditButtonLinkFunction("Btt_mail_item" + i, "EH_btn_mail_item");
		}
	}

	// The event page's notice.
	public void OpenNoticePopup()
	{
		((CNoticeControl)m_cClient.Control(EControlID.CI_NOTICE_CONTROL)).ActiveInWebNotice();
	}

	// Asks the server for the mail's item, or for all the tab's with 0.
	public void GetMailItem(long nMailSerial, e_Tab eTab)
	{
		m_nRequestSerial = nMailSerial;
		m_eRequestTab = eTab;
		GameServer.CGameClient gameClient = CSingleton<CNetClient>.ࢇ.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		gameClient.SendC_GS_MAIL_ITEM(nMailSerial, (int)eTab);
	}

	// The server gave what was asked for: those mails leave the box, their items join the player's.
	public void SetMailItem(GameServer.CGamePacket.GS_C_MAIL_ITEM revMsg)
	{
		foreach( GameServer.CGamePacket.PackItem pack in revMsg.m_PackItemArray.array )
			m_cClient.m_Player.m_Info.AddItem(new CItem(pack));
		if( m_nRequestSerial == 0 )
			m_lstMail.RemoveAll(mail => TabOf(mail) == m_eRequestTab);
		else
			m_lstMail.RemoveAll(mail => mail.mail_serial == m_nRequestSerial);
		m_nRequestSerial = -1;
		OpenMailPopup();
	}

	public void Clear()
	{
		m_lstMail.Clear();
		m_lstShowMail.Clear();
		m_nRequestSerial = -1;
	}
}
