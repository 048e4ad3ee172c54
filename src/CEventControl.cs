using System.Collections.Generic;

/// <summary>
/// The server's running events, and the lobby character's comments (Data/Comment).
/// </summary>
public class CEventControl : CControl
{
	public List<CEventProcess> m_lstEvent = new List<CEventProcess>();
	List<stCommentInfo> m_lstComment = new List<stCommentInfo>();
	public int m_nCurrentCommentIndex = -1;
	// When the comment being said ends (Time.time).
	float m_fCommentEndTime;

	public override void Init()
	{
		m_lstComment.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/Comment") )
			m_lstComment.Add(new stCommentInfo { m_eType = (stCommentInfo.e_Type)System.Enum.Parse(typeof(stCommentInfo.e_Type), row["type"]), m_fTime = float.Parse(row["time"]) });
	}

	public void SetEventList(GameServer.CGamePacket.GS_C_EVENT_LIST revMsg)
	{
		m_lstEvent.Clear();
		if( revMsg.event_list == null || revMsg.event_list.array == null )
			return;
		foreach( GameServer.CGamePacket.PackEvent pack in revMsg.event_list.array )
			m_lstEvent.Add(new CEventProcess { m_eType = (E_EVENT_TYPE)pack.eventType.n, m_nValue = pack.value.n, name = pack.name.str });
	}

	public bool CheckEventEnable(E_EVENT_TYPE eType)
	{
		return m_lstEvent.Exists(e => e.m_eType == eType);
	}

	// The event tied to the product; an error entry when there is none.
	public CEventProcess GetEventItem(int nValue, int nUnused1, int nUnused2)
	{
		CEventProcess found = m_lstEvent.Find(e => e.m_nValue == nValue);
		return found != null ? found : new CEventProcess { isError = true };
	}

	// The event of the type tied to the product; null when there is none.
	public CEventProcess FindEventItem(int nType, int nValue)
	{
		return m_lstEvent.Find(e => (int)e.m_eType == nType && e.m_nValue == nValue);
	}

	// Drops the events of the type.
	public void ClearEventItem(int nType)
	{
		m_lstEvent.RemoveAll(e => (int)e.m_eType == nType);
	}

	// The first comment of the type; -1 when there is none.
	public int CommentTypeToIndex(stCommentInfo.e_Type eType)
	{
		return m_lstComment.FindIndex(c => c.m_eType == eType);
	}

	public stCommentInfo GetCommentInfo(int nIndex)
	{
		return nIndex >= 0 && nIndex < m_lstComment.Count ? m_lstComment[nIndex] : new stCommentInfo();
	}

	public void SetSelectComment(int nIndex)
	{
		m_nCurrentCommentIndex = nIndex;
		m_fCommentEndTime = UnityEngine.Time.time + GetCommentInfo(nIndex).m_fTime;
	}

	// A comment is being said: one was chosen and its time has not run out.
	public bool IsProgresComment()
	{
		return m_nCurrentCommentIndex >= 0 && UnityEngine.Time.time < m_fCommentEndTime;
	}
}
