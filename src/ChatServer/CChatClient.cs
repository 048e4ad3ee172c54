using NetworkLibrary;

namespace ChatServer
{
	// The chat server's packets; none is sent or handled by the game's files.
	public class CChatPacket
	{
		public enum SUB { }
	}

	public class CChatClient : CNetSocket
	{
		public CChatClient() : base(typeof(CChatPacket))
		{
		}
	}
}
