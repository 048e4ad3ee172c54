/// <summary>
/// The in-game UI. HideGameUI hides it before a scene change.
/// </summary>
public class CGameUIManager
{
	public bool m_bShowGameUI = false;

	public void HideGameUI()
	{
		m_bShowGameUI = false;
	}
}
