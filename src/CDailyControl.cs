using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attendance rewards (Data/Daily) and the daily or weekly attendance popup.
/// </summary>
public class CDailyControl : CControl
{
	public enum eDailyEventType
	{
		eDailyEventDaily,
		eDailyEventWeek,
	}

	// The rewards of each attendance event, day by day.
	public Dictionary<int, List<stDailyReward>> m_dicReward = new Dictionary<int, List<stDailyReward>>();
	// The event whose popup is open, and the day of it reached; -1 while closed.
	public int m_nOpenEvent = -1;
	public int m_nRewardDay;
	public bool m_bWeekend;

	public override void Init()
	{
		m_dicReward.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/Daily") )
		{
			int nEvent = Int(row, "event");
			if( m_dicReward.ContainsKey(nEvent) == false )
				m_dicReward.Add(nEvent, new List<stDailyReward>());
			m_dicReward[nEvent].Add(new stDailyReward { type = (stGachaElement.e_GachaRewardType)System.Enum.Parse(typeof(stGachaElement.e_GachaRewardType), row["type"]), amount = Int(row, "amount") });
		}
	}

	// Opens the popup after the delay: the event type and the day reached (the reward type).
	public IEnumerator OpenDailyPopup(byte bEventRewardType, byte bEventType, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		m_nOpenEvent = bEventType;
		m_nRewardDay = bEventRewardType;
		m_bWeekend = false;
		OpenPopup("popup_daily", "Btt_daily_close", "EH_btn_daily_close");
	}

	public IEnumerator OpenWeeklyPopup(byte bEventRewardType, byte bEventType, bool bIsWeekendATT, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		m_nOpenEvent = bEventType;
		m_nRewardDay = bEventRewardType;
		m_bWeekend = bIsWeekendATT;
		OpenPopup("popup_daily", "Btt_daily_close", "EH_btn_daily_close");
	}

	public void CloseDailyPopup()
	{
		m_nOpenEvent = -1;
		((CFileControl)m_cClient.Control(EControlID.CI_FILE_CONTROL)).CurrentUI.RemovePopupUI("popup_daily(Clone)");
	}
}
