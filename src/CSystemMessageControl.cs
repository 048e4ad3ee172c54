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

	// The server check to come: whether one is set and its start (Unix time, in seconds).
	public bool m_bServerCheck;
	public int m_nServerCheckTime;

	public void Add(E_SYS_MESSAGE eType, float fTime, string strMessage)
	{
		m_lstMessage.Add(new CMessage { m_eType = eType, m_strMessage = strMessage, m_fEndTime = Time.time + fTime });
	}

	public void Clear(E_SYS_MESSAGE eType)
	{
		m_lstMessage.RemoveAll(message => message.m_eType == eType);
	}

	public void SetServerCheckTime(bool bCheck, int nTime)
	{
		m_bServerCheck = bCheck;
		m_nServerCheckTime = nTime;
	}

	// A message goes once its time is up; once the server check starts, the game is told the server is down, and once
	// the check is lifted, that it is up again.
	public override void Update()
	{
		m_lstMessage.RemoveAll(message => message.m_fEndTime <= Time.time);
		if (m_bServerCheck && System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= m_nServerCheckTime)
			CSingleton<CGlobalUI>.Instance.SetVersionAgreement(CommonData.eCheckVersion.eServerChecking);
		else if (!m_bServerCheck && CSingleton<CGlobalUI>.Instance.GetVersionAgreement() == CommonData.eCheckVersion.eServerChecking)
			CSingleton<CGlobalUI>.Instance.SetVersionAgreement(CommonData.eCheckVersion.eAgreement);
	}

	public override void OnDestroy()
	{
		m_lstMessage.Clear();
	}
}
