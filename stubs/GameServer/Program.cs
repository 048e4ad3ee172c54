// Starts the game server stand-in.
using System;
using System.IO;
using System.Text.Json;
using System.Threading;
using NetworkLibrary.Packet;

namespace GameServer
{
	// Starts the stand-ins on the ports of Resources/Settings/Server.txt and runs until stopped. Each line on standard
	// input (a pipe or a file) is a packet pushed to the players in the lobby: its SUB name, then its fields as JSON.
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
			// A terminal is not read: a server started in the background would be stopped by reading it.
			string line;
			while (Console.IsInputRedirected && (line = Console.ReadLine()) != null)
				Push(server, line.Trim());
			Thread.Sleep(Timeout.Infinite);
		}

		// "GS_C_... {json}": the packet class of that SUB, its fields read as the client reads them off the wire.
		static void Push(CGameServer server, string line)
		{
			if (line == string.Empty)
				return;
			string[] parts = line.Split(' ', 2);
			Type type = Enum.IsDefined(typeof(CGamePacket.SUB), parts[0]) ? typeof(CGamePacket).GetNestedType(parts[0]) : null;
			if (type == null)
			{
				Console.WriteLine("push failed: no packet " + parts[0]);
				return;
			}
			try
			{
				server.Push((PKS_PACKET)JsonSerializer.Deserialize(parts.Length > 1 ? parts[1] : "{}", type, new JsonSerializerOptions { IncludeFields = true }));
				Console.WriteLine("pushed " + parts[0]);
			}
			catch (JsonException e)
			{
				Console.WriteLine("push failed: " + e.Message);
			}
		}
	}
}
