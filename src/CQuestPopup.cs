/// <summary>
/// The quest popup of a screen, and the quest reward shown in it.
/// </summary>
public class CQuestPopup
{
	public static CQuestPopup instance { get { return CSingleton<CQuestPopup>.ࢇ; } }
	public static CQuestPopup gkw { get { return instance; } }

	public CUI m_cUI;
	// The quest whose reward was just taken; 0 for none.
	public int m_iQuestRewardIndex = 0;
	// The reward the popup shows; 0 for none.
	public int m_iShowReward = 0;

	public void Init(CUI ui)
	{
		m_cUI = ui;
		m_iShowReward = 0;
	}

	public void ShowQuestRewardPopup(int iQuestRewardIndex)
	{
		m_iShowReward = iQuestRewardIndex;
	}

	public void ResetPopup()
	{
		m_iShowReward = 0;
	}
}
