using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The system messages shown on screen, each for its time.
/// </summary>
public class CSystemMessageControl : CControl
{
	public class CMessage
	{
		public E_SYS_MESSAGE m_eType;
		public string m_strMessage;
		public float m_fEndTime;
	}

	public List<CMessage> m_lstMessage = new List<CMessage>();

	public void Add(E_SYS_MESSAGE eType, float fTime, string strMessage)
	{
		m_lstMessage.Add(new CMessage { m_eType = eType, m_strMessage = strMessage, m_fEndTime = Time.time + fTime });
	}

	public void Clear(E_SYS_MESSAGE eType)
	{
		m_lstMessage.RemoveAll(message => message.m_eType == eType);
	}

	// The server check notice; nothing in this part shows it.
	public void SetServerCheckTime(bool bCheck, int nTime)
	{
	}

	// A message goes once its time is up.
	public override void Update()
	{
		m_lstMessage.RemoveAll(message => message.m_fEndTime <= Time.time);
	}

	public override void OnDestroy()
	{
		m_lstMessage.Clear();
	}
}
