using NetworkLibrary.Packet;

namespace PVPServer
{
	// The PvP server's packets: the login request and its reply, which names the room.
	public class CPVPPacket
	{
		public enum SUB { C_PVP_REQ_LOGIN = 1, PVP_C_RES_LOGIN = 1001 }

		public class PVP_C_RES_LOGIN : PKS_PACKET { public PKS_VALUE<int> roomIndex; }
	}
}
