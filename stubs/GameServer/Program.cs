// Starts the game server stand-in.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	// Starts the stand-ins on the ports of Resources/Settings/Server.txt and runs until stopped.
	public static class Program
	{
		public static void Main(string[] args)
		{
			string[] game = CNetClient.ReadSetting("Settings/Server", "GameServer").Split(':');
			string http = CNetClient.ReadSetting("Settings/Server", "HttpPort");
			CGameServer server = new CGameServer(Path.Combine(AppContext.BaseDirectory, "seed.json"), CNetClient.ReadSetting("Settings/Billing", "ReceiptKey"));
			server.Start(int.Parse(game[1]), int.Parse(CNetClient.ReadSetting("Settings/Server", "PvpPort")));
			new CHttpServer(server, int.Parse(http)).Start();
			Console.WriteLine("game server on 127.0.0.1:" + server.GamePort + ", PvP on " + server.PVPPort + ", HTTP on " + http);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
