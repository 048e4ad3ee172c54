using NetworkLibrary;

namespace VersionServer
{
	// The version server's packets; none is sent or handled by the game's files.
	public class CVersionPacket
	{
		public enum SUB { }
	}

	public class CVersionClient : CNetSocket
	{
		public CVersionClient() : base(typeof(CVersionPacket))
		{
		}
	}
}
