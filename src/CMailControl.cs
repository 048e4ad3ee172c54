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

	// Each mail with what it gives: its content type and value, and the item it holds.
	public void SetMailList(GameServer.CGamePacket.PackMailInfo[] array)
	{
		m_lstMail.Clear();
		if( array == null )
			return;
		foreach( GameServer.CGamePacket.PackMailInfo pack in array )
		{
			stMailInfo mail = new stMailInfo();
			mail.mail_serial = pack.m_nSerial.n;
			mail.item_index = pack.m_PackItem.m_nIndex.n;
			mail.type = (eContentType)pack.eContentType.n;
			mail.item_value = pack.eContentValue.n;
			m_lstMail.Add(mail);
		}
	}

	// The tab a mail is listed in, by what it gives.
	public static e_Tab TabOf(stMailInfo mail)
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
		CItemControl itemControl = (CItemControl)m_cClient.Control(EControlID.CI_START_INIT);
		for( int i = 0; i < m_lstShowMail.Count; ++i )
		{
			ui.AddDynamicUI(((GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/mail_item"))).transform, "mail_grid", i.ToString());
			ui.SetUIData("Btt_mail_item" + i, m_lstShowMail[i].mail_serial);
			// The row says what the mail gives: the currency and its amount, or the item's name.
			string strCurrency = CurrencyName(m_lstShowMail[i].type);
			ui.EditUILabelText("txt_mail_item" + i, strCurrency != null ? strCurrency + " +" + m_lstShowMail[i].item_value : CLocalization.Get(itemControl.GetItemInfo(m_lstShowMail[i].item_index).name));
			ui.EditButtonLinkScript("Btt_mail_item" + i, ui);
			ui.EditButtonLinkFunction("Btt_mail_item" + i, "EH_btn_mail_item");
		}
	}

	// The name of a gold, cash or life content; null for an item.
	public static string CurrencyName(eContentType eType)
	{
		switch( eType )
		{
			case eContentType.gold: return CLocalization.Get("script_const_gold");
			case eContentType.cash: return CLocalization.Get("script_const_odin");
			case eContentType.life: return CLocalization.Get("script_const_life");
		}
		return null;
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
		GameServer.CGameClient gameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		gameClient.SendC_GS_MAIL_ITEM(nMailSerial, (int)eTab);
	}

	// The server gave what was asked for: those mails leave the box, their gold, cash or life is added
	// and their items join the player's.
	public void SetMailItem(GameServer.CGamePacket.GS_C_MAIL_ITEM revMsg)
	{
		foreach( GameServer.CGamePacket.PackItem pack in revMsg.m_PackItemArray.array )
			m_cClient.m_Player.m_Info.AddItem(new CItem(pack));
		List<stMailInfo> taken = m_lstMail.FindAll(mail => m_nRequestSerial == 0 ? TabOf(mail) == m_eRequestTab : mail.mail_serial == m_nRequestSerial);
		foreach( stMailInfo mail in taken )
			switch( mail.type )
			{
				case eContentType.gold: m_cClient.m_Player.m_Info.m_nGold += mail.item_value; break;
				case eContentType.cash: m_cClient.m_Player.m_Info.m_nDiamond += mail.item_value; break;
				case eContentType.life: m_cClient.m_Player.m_Info.m_nLife += mail.item_value; break;
			}
		m_lstMail.RemoveAll(taken.Contains);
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
