// Namespaces of the network library that the game's files import; nothing in them is called.
namespace CooNetwork { }
namespace NetworkLibraryForUnity { }
namespace NetworkLibrary.NetworkLibrary.Http { }
namespace NetworkLibrary.NetworkLibrary.ServerPacket.Rank { }
namespace GameServer.CGameData { }
namespace GameServer.CResultCode { }
