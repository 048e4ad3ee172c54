/// <summary>
/// The title scene's screen: its art and buttons are not here, so the title menu's start runs
/// as the scene starts.
/// </summary>
public class CTitleUI : CUI
{
	void Start()
	{
		CSingleton<CTitleMenu>.Instance.StartGame(this);
	}
}
