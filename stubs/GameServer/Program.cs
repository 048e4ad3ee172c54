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
			string dir = AppContext.BaseDirectory;
			string[] game = Setting(dir, "Server", "GameServer").Split(':');
			CGameServer server = new CGameServer(Path.Combine(dir, "seed.json"), Setting(dir, "Billing", "ReceiptKey"));
			server.Start(int.Parse(game[1]), int.Parse(Setting(dir, "Server", "PvpPort")));
			new CHttpServer(server, int.Parse(Setting(dir, "Server", "HttpPort"))).Start();
			Console.WriteLine("game server on 127.0.0.1:" + server.GamePort + ", PvP on " + server.PVPPort + ", HTTP on " + Setting(dir, "Server", "HttpPort"));
			Thread.Sleep(Timeout.Infinite);
		}

		public static string Setting(string dir, string strAsset, string strKey)
		{
			foreach (string line in File.ReadAllLines(Path.Combine(dir, "Resources", "Settings", strAsset + ".txt")))
			{
				string[] pair = line.Split('=', 2);
				if (pair.Length == 2 && pair[0].Trim() == strKey)
					return pair[1].Trim();
			}
			return null;
		}
	}
}
