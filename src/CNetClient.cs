using NetworkLibrary;
using UnityEngine;

/// <summary>
/// The game's network clients (game, PvP, version and chat server) and the signed-in player's session
/// and account. The game server's address is the GameServer line of the text asset Settings/Server.
/// </summary>
public class CNetClient
{
	public enum E_CLIENT { CLIENT_GAME, CLIENT_PVP, CLIENT_VERSION, CLIENT_CHAT }

	public GameServer.CGameClient m_ClientGame = new GameServer.CGameClient();
	private PVPServer.CPVPClient m_ClientPVP = new PVPServer.CPVPClient();
	private VersionServer.CVersionClient m_ClientVersion = new VersionServer.CVersionClient();
	private ChatServer.CChatClient m_ClientChat = new ChatServer.CChatClient();

	public string strSessionID;
	public string strAccountID;
	public string Nickname;
	public string GoogleID;
	public string GoogleName;
	public long UserIndex { get { return CSingleton<CClient>.Instance.m_Player.m_Index; } set { CSingleton<CClient>.Instance.m_Player.m_Index = value; } }
	public bool m_bSkeepTutorial;
	public bool m_bReconnect;
	public bool m_bClearDataReconnect;
	public bool isActiveMobageAccountSetting;

	public static CNetClient Instance { get { return CSingleton<CNetClient>.Instance; } }
	public static CNetClient instance { get { return CSingleton<CNetClient>.Instance; } }
	public string strNickname { get { return Nickname; } set { Nickname = value; } }
	public string m_strPlayerName { get { return Nickname; } set { Nickname = value; } }
	public string UserID { get { return strAccountID; } set { strAccountID = value; } }

	public CNetClient()
	{
		string[] address = ReadSetting("Settings/Server", "GameServer").Split(':');
		m_ClientGame.pConnectInfo.strIP = address[0];
		m_ClientGame.pConnectInfo.iPort = int.Parse(address[1]);
	}

	public CNetSocket GetClient(E_CLIENT eClient)
	{
		switch (eClient)
		{
			case E_CLIENT.CLIENT_GAME: return m_ClientGame;
			case E_CLIENT.CLIENT_PVP: return m_ClientPVP;
			case E_CLIENT.CLIENT_VERSION: return m_ClientVersion;
			default: return m_ClientChat;
		}
	}

	public bool ConnectGameServer()
	{
		return m_ClientGame.Connect();
	}

	// Connects to the PvP server that GS_C_PVP_CREATE_ROOM named and logs in with this session.
	public bool ConnectPVPServer()
	{
		if (!m_ClientPVP.Connect())
			return false;
		m_ClientPVP.SendC_PVP_REQ_LOGIN(strSessionID, strAccountID);
		return true;
	}

	// The value of a "key = value" line of a settings text asset, or null.
	public static string ReadSetting(string strAsset, string strKey)
	{
		TextAsset asset = Resources.Load(strAsset) as TextAsset;
		foreach (string line in asset.text.Split('\n'))
		{
			string[] pair = line.Split(new char[] { '=' }, 2);
			if (pair.Length == 2 && pair[0].Trim() == strKey)
				return pair[1].Trim();
		}
		return null;
	}
}
