/// <summary>
/// A player: the local one (CClient.m_Player) or another one met in a match.
/// </summary>
public class CUser
{
	public CUserInfo m_Info = new CUserInfo();
	public CUserInfo player { get { return m_Info; } }
	public CUserInfo userInfo { get { return m_Info; } }
	public CUserInfo m_cUserInfo { get { return m_Info; } }
	public CUserInfo m_MainPlayer_Info { get { return m_Info; } }
	public CUserInfo m_nAccount { get { return m_Info; } }
	public CUserInfo ClearMap { get { return m_Info; } }

	// The user's serial number on the server.
	public long m_Index;

	public string name = string.Empty;
	public int userClass;
	public bool continueTrainingMode;
	public bool itemTouchEnable;
}
