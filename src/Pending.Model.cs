// Temporary: the types of other parts that the model calls, until their branches have them.
using System;
using System.Collections.Generic;

public partial class CUI : UnityEngine.MonoBehaviour { }

public class CNetClient
{
	public enum E_CLIENT { CLIENT_GAME, CLIENT_PVP, CLIENT_VERSION, CLIENT_CHAT }
	public object GetClient(E_CLIENT eClient) { return null; }
}

namespace CommonNet
{
	public enum ErrorNum : short { NONE = 0 }
}

namespace NetworkLibrary.Packet
{
	public class PKS_PACKET { public short sError; }
	public struct PKS_VALUE<T> { public T n; }
	public struct PKS_BOOL { public bool b; }
	public struct PKS_STRING { public string str; }
	public struct PKS_TIME { public DateTime time; }
	public class PKS_ARRAY<T> { public T[] array; }
	public class PKS_LIST<T> { public List<T> array; }
}

namespace GameServer
{
	using NetworkLibrary.Packet;

	public class CGamePacket
	{
		public enum E_PAID_PACKAGE_TYPE { ROOKIE, MONTHLY }

		public class PackItem { public PKS_VALUE<long> m_nUniqueID; public PKS_VALUE<int> m_nIndex; }
		public class PackMailInfo { public PKS_VALUE<long> m_nSerial; public PackItem m_PackItem; }

		public class PackQuest
		{
			public PKS_VALUE<int> questIndex;
			public PKS_VALUE<int> state;
			public PKS_VALUE<int> value;
		}

		public class PackEvent
		{
			public PKS_VALUE<int> eventIndex;
			public PKS_VALUE<int> eventType;
			public PKS_VALUE<int> value;
			public PKS_STRING name;
		}

		public class GS_C_MAIL_LIST : PKS_PACKET { public PKS_ARRAY<PackMailInfo> m_PackMailInfoArray; }
		public class GS_C_MAIL_ITEM : PKS_PACKET { }
		public class GS_C_QUEST_LIST : PKS_PACKET { public PKS_ARRAY<PackQuest> quest_list; }
		public class GS_C_EVENT_LIST : PKS_PACKET { public PKS_ARRAY<PackEvent> event_list; }
	}

	public class CGameClient
	{
		public void SendC_GS_QUEST_PROCESS(int nStepIndex, int nValue) { }
		public void SendC_GS_MAIL_ITEM(long lMailSerial) { }
		public void SendC_GS_SHOP_PURCHASE(int nIndex) { }
		public void SendC_GS_SHOP_GOLD(int nIndex) { }
		public void SendC_GS_SHOP_LIFE(int nIndex) { }
		public void SendC_GS_SHOP_CASH(int p0, string guid, int p2, string p3, string orderId, string productId, string purchaseTime, string developerPayload, string purchaseToken, string currencycode, string price) { }
	}
}
