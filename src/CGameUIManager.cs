/// <summary>
/// The in-game UI, which HideGameUI hides before a scene change. No in-game UI is in this part.
/// </summary>
public class CGameUIManager
{
	public void HideGameUI()
	{
	}
}
