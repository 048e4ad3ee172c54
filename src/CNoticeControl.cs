using System;
using System.Collections.Generic;

/// <summary>
/// The lobby's notices: the web event popups shown one after another, then the web notice.
/// </summary>
public class CNoticeControl : CControl
{
	public class CWebEvent
	{
		public string m_strIDEventBoard;
		public string m_strURL;
	}

	public List<CWebEvent> m_lstWebEvent = new List<CWebEvent>();
	// One past the event popup shown last.
	public int iActiveIndex = 0;
	public bool bCurrentActiveNotice = false;
	// The page the web view shows; empty while it is closed.
	public string m_strWebViewURL = string.Empty;

	// Starts over for a lobby visit: the events of Data/WebEvent, none shown yet.
	public void init()
	{
		m_lstWebEvent.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/WebEvent") )
			m_lstWebEvent.Add(new CWebEvent { m_strIDEventBoard = row["id"], m_strURL = row["url"] });
		iActiveIndex = 0;
		bCurrentActiveNotice = false;
		// The first event not hidden today opens at once; the lobby's close handler shows the next.
		string strToday = DateTime.Now.ToString("yyMMdd");
		Dictionary<string, string> dicHidden = CSingleton<CGlobalUI>.Instance.m_dicEventPopup;
		int nFirst = m_lstWebEvent.FindIndex(e => !dicHidden.ContainsKey(e.m_strIDEventBoard) || dicHidden[e.m_strIDEventBoard] != strToday);
		if( nFirst >= 0 )
		{
			ShowEventPopup(nFirst);
			iActiveIndex = nFirst + 1;
		}
		else
		{
			// Every event is hidden today: the list is used up, and the web notice opens as after the last one.
			iActiveIndex = m_lstWebEvent.Count;
			bCurrentActiveNotice = true;
			ActiveInWebNotice();
		}
	}

	// The event's page in the event popup, closed by the lobby's EH_btn_Event_close.
	public void ShowEventPopup(int nIndex)
	{
		m_strWebViewURL = m_lstWebEvent[nIndex].m_strURL;
		OpenPopup("popup_notice_list", "Btt_notice_list_close", "EH_btn_Event_close");
	}

	public void ActiveInWebNotice()
	{
		m_strWebViewURL = "notice";
		OpenPopup("popup_notice", "Btt_notice_close", "EH_btn_Notice_close");
	}

	public void DeactivateWebView()
	{
		m_strWebViewURL = string.Empty;
	}
}
