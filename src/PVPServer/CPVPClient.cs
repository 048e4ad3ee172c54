using NetworkLibrary;

namespace PVPServer
{
	// The PvP server's client; its address comes from the game server's GS_C_PVP_CREATE_ROOM.
	public class CPVPClient : CNetSocket
	{
		public CPVPClient() : base(typeof(CPVPPacket))
		{
		}

		public void SendC_PVP_REQ_LOGIN(string strSessionID, string strAccountID) { Send(CPVPPacket.SUB.C_PVP_REQ_LOGIN, strSessionID, strAccountID); }
	}
}
