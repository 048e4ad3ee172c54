using System.Collections;
using UnityEngine;

/// <summary>
/// The daily or weekly attendance popup.
/// </summary>
public class CDailyControl : CControl
{
	// None (0): no attendance to show, as the lobby holds it until a check that is not blocked.
	public enum eDailyEventType
	{
		eDailyEventNone,
		eDailyEventDaily,
		eDailyEventWeek,
	}

	// The event whose popup is open; -1 while closed.
	public int m_nOpenEvent = -1;

	// Opens the event's popup after the delay.
	public IEnumerator OpenDailyPopup(byte bEventRewardType, byte bEventType, float fDelay)
	{
		return OpenWeeklyPopup(bEventRewardType, bEventType, false, fDelay);
	}

	public IEnumerator OpenWeeklyPopup(byte bEventRewardType, byte bEventType, bool bIsWeekendATT, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		m_nOpenEvent = bEventType;
		// The popup shows the reward's kind and, for a weekend's attendance, its mark.
		CUI ui = OpenPopup("popup_daily", "Btt_daily_close", "EH_btn_daily_close");
		ui.EditUILabelText("txt_daily_reward", CMailControl.CurrencyName((eContentType)bEventRewardType));
		ui.ActiveUI("daily_weekend", bIsWeekendATT);
	}

	public void CloseDailyPopup()
	{
		m_nOpenEvent = -1;
		((CFileControl)m_cClient.Control(EControlID.CI_FILE_CONTROL)).CurrentUI.RemovePopupUI("popup_daily(Clone)");
	}
}
