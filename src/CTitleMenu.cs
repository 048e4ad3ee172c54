/// <summary>
/// The title screen's menu. ManageOnTitleBtn turns its buttons on once the version and the
/// agreement are checked; StartGame carries the game on from the title to the lobby.
/// </summary>
public class CTitleMenu
{
	public bool m_bTitleBtnOn = false;

	public void ManageOnTitleBtn()
	{
		m_bTitleBtnOn = true;
	}

	// Connects the game client and goes on to the lobby, whose screen enters it (MAIN_ENTER). A
	// failed connect is met there: the lobby's first request is answered with a network error.
	public void StartGame(CUI ui)
	{
		CSingleton<CNetClient>.ࢇ.ConnectGameServer();
		ui.StartCoroutine(ui.LoadScene(CDefine.LOBBY_SCENE_NAME));
	}
}
