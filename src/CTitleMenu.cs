/// <summary>
/// The title screen's menu. ManageOnTitleBtn gives the way on once the version and the agreement
/// are checked; StartGame carries the game on from the title to the lobby.
/// </summary>
public class CTitleMenu
{
	// The build is older than the host's (the check calls this only then): the way on is the
	// store's page for the new build.
	public void ManageOnTitleBtn()
	{
		((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).CurrentUI.gameObject.SendMessage("GoGooglePlayStore");
	}

	// Connects the game client and goes on to the lobby, whose screen enters it (MAIN_ENTER). A
	// failed connect is met there: the lobby's first request is answered with a network error.
	public void StartGame(CUI ui)
	{
		CSingleton<CNetClient>.Instance.ConnectGameServer();
		ui.StartCoroutine(ui.LoadScene(CDefine.LOBBY_SCENE_NAME));
	}
}
