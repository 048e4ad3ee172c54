/// <summary>
/// The quest popup of a screen; its prefab is not in this part.
/// </summary>
public class CQuestPopup
{
	public static CQuestPopup instance { get { return CSingleton<CQuestPopup>.ࢇ; } }
	public static CQuestPopup gkw { get { return instance; } }

	// The quest whose reward was just taken; 0 for none.
	public int m_iQuestRewardIndex = 0;

	public void Init(CUI ui)
	{
	}

	public void ShowQuestRewardPopup(int iQuestRewardIndex)
	{
	}

	public void ResetPopup()
	{
	}
}
