// Stand-in for the game server and the PvP server (the servers are not here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using CommonNet;
using NetworkLibrary;
using NetworkLibrary.Packet;
using static GameServer.CGamePacket;

namespace GameServer
{
	/// <summary>
	/// Stand-in for the game server and the PvP server: listens on loopback and answers each request
	/// with the reply its handler expects, computed from the request and the one player's state. A
	/// connection must enter the lobby (C_GS_MAIN_ENTER) before anything else; a request it cannot
	/// serve is answered with an error packet.
	/// </summary>
	public class CGameServer
	{
		class Session { public bool entered; public NetworkStream stream; }

		readonly string m_strSeedFile;
		readonly byte[] m_ReceiptKey;
		readonly Random m_Random = new Random();
		readonly List<TcpClient> m_Clients = new List<TcpClient>();
		readonly List<Session> m_Sessions = new List<Session>();
		// The invites pushed and not yet answered, by their serial.
		readonly Dictionary<long, GS_C_PVP_REQ_INVITE_FRIEND> m_Invites = new Dictionary<long, GS_C_PVP_REQ_INVITE_FRIEND>();
		TcpListener m_Game, m_PVP;
		public CPlayerState m_State;
		// The game's tables, read as the client reads them: the quests' goals and rewards, the levels, the share
		// rewards, the maps' chapters and the lottery's prices.
		static readonly CQuestControl s_Quests = Table(new CQuestControl());
		static readonly CUnitControl s_Units = Table(new CUnitControl());
		static readonly CMapControl s_Maps = Table(new CMapControl());
		static readonly CItemControl s_Items = Table(new CItemControl());
		// The share types the screens send (1 PvP, 2 chapter clear, 3 lottery, 6 level-up) and what each pays.
		static readonly Dictionary<int, CUnitControl.E_SHARE_REWARD_TYPE> s_ShareTypes = new Dictionary<int, CUnitControl.E_SHARE_REWARD_TYPE>
		{
			{ 1, CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_PVP }, { 2, CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_CHAPTERCLEAR },
			{ 3, CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LOTTERY }, { 6, CUnitControl.E_SHARE_REWARD_TYPE.SHARE_REWARD_LEVELUP },
		};

		public int GamePort { get { return ((IPEndPoint)m_Game.LocalEndpoint).Port; } }
		public int PVPPort { get { return ((IPEndPoint)m_PVP.LocalEndpoint).Port; } }

		public CGameServer(string strSeedFile, string strReceiptKey)
		{
			m_strSeedFile = strSeedFile;
			m_ReceiptKey = Encoding.UTF8.GetBytes(strReceiptKey);
			m_State = CPlayerState.Load(strSeedFile);
		}

		// Port 0 takes a free port.
		public void Start(int nGamePort, int nPVPPort)
		{
			m_Game = Listen(nGamePort, Game);
			m_PVP = Listen(nPVPPort, PVP);
		}

		public void Stop()
		{
			m_Game.Stop();
			m_PVP.Stop();
			lock (m_Clients)
				foreach (TcpClient client in m_Clients)
					client.Close();
		}

		TcpListener Listen(int nPort, Func<int, JsonElement, Session, List<PKS_PACKET>> handler)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, nPort);
			listener.Start();
			Run(() =>
			{
				try
				{
					while (true)
					{
						TcpClient client = listener.AcceptTcpClient();
						lock (m_Clients)
							m_Clients.Add(client);
						Run(() => Serve(client, handler));
					}
				}
				catch (SocketException) { }
				catch (ObjectDisposedException) { }
				catch (InvalidOperationException) { }   // stopped before the first accept
			});
			return listener;
		}

		static void Run(ThreadStart start)
		{
			Thread thread = new Thread(start);
			thread.IsBackground = true;
			thread.Start();
		}

		// A push (number 0) to every connection in the lobby, as another player's act makes the server send.
		public void Push(PKS_PACKET packet)
		{
			// An invite is kept by its serial until it is answered.
			if (packet is GS_C_PVP_REQ_INVITE_FRIEND invite)
				lock (this)
					m_Invites[invite.SerialNo.n] = invite;
			byte[] frame = CNetSocket.MakeFrame(packet, 0);
			lock (m_Sessions)
				foreach (Session session in m_Sessions)
					if (session.entered)
						lock (session)
							session.stream.Write(frame, 0, frame.Length);
		}

		void Serve(TcpClient client, Func<int, JsonElement, Session, List<PKS_PACKET>> handler)
		{
			Session session = new Session();
			lock (m_Sessions)
				m_Sessions.Add(session);
			try
			{
				NetworkStream stream = session.stream = client.GetStream();
				byte[] frame;
				while ((frame = CNetSocket.ReadFrame(stream)) != null)
				{
					JsonElement args = JsonDocument.Parse(new ReadOnlyMemory<byte>(frame, 8, frame.Length - 8)).RootElement;
					List<PKS_PACKET> replies;
					lock (this)
						replies = handler(BitConverter.ToInt32(frame, 0), args, session);
					foreach (PKS_PACKET reply in replies)
					{
						byte[] answer = CNetSocket.MakeFrame(reply, BitConverter.ToInt32(frame, 4));
						lock (session)
							stream.Write(answer, 0, answer.Length);
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }   // closed by Stop between two reads
			lock (m_Sessions)
				m_Sessions.Remove(session);
			client.Close();
		}

		static List<PKS_PACKET> Reply(params PKS_PACKET[] packets) { return new List<PKS_PACKET>(packets); }
		static List<PKS_PACKET> Error(ErrorNum error) { return Reply(new PKS_PACKET { sError = (short)error }); }
		static T Fail<T>(T packet, ErrorNum error) where T : PKS_PACKET { packet.sError = (short)error; return packet; }
		static PKS_VALUE<int> N(int n) { return new PKS_VALUE<int>(n); }
		static PKS_VALUE<long> N(long n) { return new PKS_VALUE<long>(n); }
		static PKS_BOOL B(bool b) { return new PKS_BOOL(b); }
		static PKS_STRING S(string str) { return new PKS_STRING(str); }
		static PackItem Pack(long uid, int index) { return new PackItem { m_nUniqueID = N(uid), m_nIndex = N(index) }; }
		// The uids of the player's items of the equipped index, as the client reads its equipment.
		static PKS_ARRAY<PKS_VALUE<int>> EquipList(CPlayerState p) { return new PKS_ARRAY<PKS_VALUE<int>>(p.items.FindAll(i => i.index == p.equip).ConvertAll(i => N((int)i.uid)).ToArray()); }
		static int Int(JsonElement e) { return e.ValueKind == JsonValueKind.True ? 1 : e.ValueKind == JsonValueKind.False ? 0 : e.GetInt32(); }

		// The lobby entry's reply, then once a start-pack or arrow reward the player has waiting.
		static List<PKS_PACKET> Entered(CPlayerState p, GS_C_MAIN_ENTER enter)
		{
			List<PKS_PACKET> replies = Reply(enter);
			if (p.startPackCount > 0 || p.startPackArrow > 0)
			{
				replies.Add(new GS_C_EVENT_REWARD
				{
					m_nEventStartPackItemType = new PKS_VALUE<byte>((byte)p.startPackType), m_nEventStartPackCount = N(p.startPackCount),
					m_nEventStartPackItemRewardArrow = N(p.startPackArrow), m_bOptionReview = B(!p.reviewed),
				});
				// The pack's count is added to its counter, as the client adds it.
				p.AddCounter((eContentType)p.startPackType, p.startPackCount);
				p.startPackCount = p.startPackArrow = 0;
			}
			return replies;
		}

		List<PKS_PACKET> PVP(int sub, JsonElement a, Session s)
		{
			if ((PVPServer.CPVPPacket.SUB)sub != PVPServer.CPVPPacket.SUB.C_PVP_REQ_LOGIN)
				return Error(ErrorNum.FAIL_UNKNOWN_PACKET);
			return Reply(new PVPServer.CPVPPacket.PVP_C_RES_LOGIN { roomIndex = N(m_State.pvpRoom) });
		}

		List<PKS_PACKET> Game(int sub, JsonElement a, Session s)
		{
			CPlayerState p = m_State;
			if ((SUB)sub != SUB.C_GS_MAIN_ENTER && !s.entered)
				return Error(ErrorNum.FAIL_NOT_LOGIN);
			switch ((SUB)sub)
			{
				case SUB.C_GS_MAIN_ENTER:
					s.entered = true;
					return Entered(p, new GS_C_MAIN_ENTER
					{
						m_SZPersonalNumber = S(p.personalNumber), m_sRankName = S(p.rankName), m_strMapEvent = S(string.Empty),
						m_nExp = N(p.exp), m_nEquip = N(p.equip), m_nCash = N(p.cash), m_nGold = N(p.gold), m_nLife = N(p.life),
						m_nArrow = N(p.arrow), m_nArena = N(p.arena), m_nRank = N(p.rank), m_nTotalMailCnt = N(p.mails.Count),
						m_nChapterCap = N(p.chapterCap), m_nLottoPoint = N(p.lottoPoint), m_nPVPWinCount = N(p.pvpWin),
						m_nPVPLoseCount = N(p.pvpLose), m_nMaxStage = N(p.maxStage), m_nEventCash = N(p.eventProduct),
						m_nEventCashRemainTime = N((long)p.eventSeconds), m_nLotteryTimer = new PKS_VALUE<double>(LotteryRemain(p)),
						m_bPetDragon = B(p.petDragon), m_bSalesPackge1 = B(p.monthlyPackage), m_bSalesPackge2 = B(p.rookiePackage),
						m_PackItemArray = new PKS_ARRAY<PackItem>(p.items.ConvertAll(i => Pack(i.uid, i.index)).ToArray()),
						m_nLastRankIndex = N(p.pvpClass),
						m_nHonor = N(p.honor),
						equip_list = EquipList(p),
					});
				case SUB.C_GS_DAILY_CHECK:
				{
					// A day's attendance counts once: its first check; the later ones that day are blocked.
					bool blocked = p.dailyChecked == DateTime.Today;
					p.dailyChecked = DateTime.Today;
					return Reply(new GS_C_DAILY_CHECK
					{
						m_nTotalRanker = N(p.totalRanker), m_bEventID = new PKS_VALUE<byte>((byte)p.dailyEvent),
						m_nRewardType = new PKS_VALUE<byte>((byte)p.dailyReward), m_nEventType = new PKS_VALUE<byte>((byte)p.dailyType),
						m_bBlocked = B(blocked), m_bIsWeekendATT = B(p.dailyWeekend),
					});
				}
				case SUB.C_GS_EVENT_SHOP:
					return Reply(new GS_C_EVENT_SHOP
					{
						m_nEventCash = N(p.eventProduct), m_nEventCashRemainTime = N((long)p.eventSeconds),
						m_PackItemArray = new PKS_ARRAY<PackItem>(p.eventItems.ConvertAll(i => Pack(0, i.index)).ToArray()),
						m_Price_ItemArray = new PKS_ARRAY<PKS_VALUE<int>>(p.eventItems.ConvertAll(i => N(i.cost)).ToArray()),
					});
				case SUB.C_GS_EVENT_LIST:
					return Reply(new GS_C_EVENT_LIST { event_list = new PKS_ARRAY<PackEvent>(p.events.ConvertAll(e => new PackEvent { eventIndex = N(e.index), eventType = N(e.type), value = N(e.value), name = new PKS_STRING(e.name) }).ToArray()) });
				case SUB.C_GS_QUEST_LIST:
					return Reply(new GS_C_QUEST_LIST { quest_list = new PKS_ARRAY<PackQuest>(p.quests.ConvertAll(q => new PackQuest { questIndex = N(q.index), state = N(q.state), value = N(q.value) }).ToArray()) });
				case SUB.C_GS_MAIL_LIST:
					return Reply(new GS_C_MAIL_LIST { m_PackMailInfoArray = new PKS_ARRAY<PackMailInfo>(p.mails.ConvertAll(m => new PackMailInfo { m_nSerial = N(m.serial), m_PackItem = Pack(0, m.index), eContentType = N(m.type), eContentValue = N(m.value) }).ToArray()) });
				case SUB.C_GS_MAIL_ITEM:
				{
					// One mail by its serial, or with 0 every mail of the tab.
					long serial = a[0].GetInt64();
					int tab = Int(a[1]);
					// A mail's tab is reckoned as the client reckons it, from what it gives.
					List<CPlayerState.Mail> taken = p.mails.FindAll(m => serial == 0 ? (int)CMailControl.TabOf(new stMailInfo { type = (eContentType)m.type }) == tab : m.serial == serial);
					if (taken.Count == 0)
						return Reply(Fail(new GS_C_MAIL_ITEM(), ErrorNum.FAIL_NOT_FOUND));
					List<PackItem> granted = new List<PackItem>();
					foreach (CPlayerState.Mail mail in taken)
					{
						p.mails.Remove(mail);
						// Gold, cash or life adds its value to that counter; any other content is the item.
						if (p.AddCounter((eContentType)mail.type, mail.value))
							continue;
						CPlayerState.Item item = p.AddItem(mail.index);
						granted.Add(Pack(item.uid, item.index));
					}
					return Reply(new GS_C_MAIL_ITEM { m_PackItemArray = new PKS_ARRAY<PackItem>(granted.ToArray()) });
				}
				case SUB.C_GS_CLEAR_MAP_LIST:
					return Reply(new GS_C_CLEAR_MAP_LIST
					{
						m_PackClearMapArray = new PKS_ARRAY<PackClearMap>(p.clearMaps.ConvertAll(c => new PackClearMap
						{
							m_nUnitIndex = N(c.map), m_nClearRank = N(c.rank), m_nClearScore_Kill = N(c.kill), m_nClearScore_Star = N(c.star),
							m_nMaxScore = N(c.score), m_nRewardCount = N(c.reward), m_ClearDate = new PKS_TIME(c.date),
						}).ToArray()),
					});
				case SUB.C_GS_GET_PAID_PACKAGE_INFO:
					return Reply(new GS_C_GET_PAID_PACKAGE_INFO { m_bRookiePackage = B(p.rookiePackage), m_bSalesPackage = B(p.monthlyPackage) });
				case SUB.C_GS_KAKAO_FRIEND_LIST:
				{
					List<PackFriend> friends = new List<PackFriend>();
					foreach (JsonElement id in a[0].EnumerateArray())
						friends.Add(Friend(id.GetString()));
					return Reply(new GS_C_KAKAO_FRIEND_LIST { friendlist = new PKS_ARRAY<PackFriend>(friends.ToArray()) });
				}
				case SUB.C_GS_KAKAO_FRIEND_GIFT:
					p.gifts[a[0].GetString()] = DateTime.Now;
					return Reply(new GS_C_KAKAO_FRIEND_GIFT { pf = Friend(a[0].GetString()) });
				case SUB.C_GS_KAKAO_INVITE_LIST:
				{
					List<PKS_STRING> invited = new List<PKS_STRING>();
					foreach (string id in p.invited)
						invited.Add(S(id));
					return Reply(new GS_C_KAKAO_INVITE_LIST { iCount = N(invited.Count), invitefriendlist = new PKS_ARRAY<PKS_STRING>(invited.ToArray()) });
				}
				case SUB.C_GS_KAKAO_INVITE:
					if (p.invited.Add(a[0].GetString()))
						p.cash += p.inviteReward;
					return Reply(new GS_C_KAKAO_INVITE { ps_cash = N(p.cash) });
				case SUB.C_GS_KAKAO_GIFT_COUPON:
				{
					// 1: no such coupon, 2: already used, 0: its cash is granted.
					string code = a[0].GetString();
					int result = !p.coupons.ContainsKey(code) ? 1 : !p.usedCoupons.Add(code) ? 2 : 0;
					if (result == 0)
						p.cash += p.coupons[code];
					return Reply(new GS_C_KAKAO_GIFT_COUPON { ps_result = N(result), ps_cash = N(p.cash) });
				}
				case SUB.C_GS_UPDATE_ID:
					p.googleID = a[1].GetString();
					p.googleName = a[2].GetString();
					return Reply(new PKS_PACKET());
				case SUB.C_GS_FLAG_EGG:
					p.petDragon = true;
					return Reply(new PKS_PACKET());
				case SUB.C_GS_EQUIP_ITEM:
				{
					CPlayerState.Item item = p.items.Find(i => i.uid == a[0].GetInt64());
					if (item == null)
						return Error(ErrorNum.FAIL_NOT_FOUND);
					p.equip = item.index;
					return Reply(new PKS_PACKET());
				}
				case SUB.C_GS_DIS_ACCOUNT_REGIST:
					// The account is gone: the next entry starts from the seed.
					m_State = CPlayerState.Load(m_strSeedFile);
					return Reply(new PKS_PACKET());
				case SUB.C_GS_QUEST_PROCESS:
				{
					CPlayerState.Quest quest = p.quests.Find(q => q.index == Int(a[0]));
					if (quest == null)
						p.quests.Add(quest = new CPlayerState.Quest { index = Int(a[0]) });
					quest.value += Int(a[1]);
					// At the quest's goal (Data/Quest) it is clear: its reward can be taken.
					CQuestProcess goal;
					if (quest.state == (int)CQuestControl.e_State.progress && s_Quests.m_Quest.TryGetValue(quest.index, out goal) && quest.value >= goal.nValue2_Max)
						quest.state = (int)CQuestControl.e_State.clear;
					return Reply(new PKS_PACKET());
				}
				case SUB.C_GS_QUEST_REWARD:
				{
					// A clear quest pays its reward (Data/Quest) once and is taken; a refusal carries its fields zero.
					CPlayerState.Quest quest = p.quests.Find(q => q.index == Int(a[0]));
					CQuestProcess row;
					if (quest == null || quest.state != (int)CQuestControl.e_State.clear || !s_Quests.m_Quest.TryGetValue(quest.index, out row))
						return Reply(Fail(new GS_C_QUEST_REWARD
						{
							questIndex = N(0), questKind = N(0), questValue = N(0), select_imgIndex = N(0), is_era = B(false),
							player_cash = N(0), player_gold = N(0), player_life = N(0),
						}, ErrorNum.FAIL_NOT_FOUND));
					quest.state = (int)CQuestControl.e_State.reward;
					switch (row.m_Reward.rewardtype)
					{
						case E_QUEST_REWARD.gold: p.gold += row.m_Reward.quan; break;
						case E_QUEST_REWARD.odin: p.cash += row.m_Reward.quan; break;
						case E_QUEST_REWARD.life: p.life += row.m_Reward.quan; break;
					}
					return Reply(new GS_C_QUEST_REWARD
					{
						questIndex = N(quest.index), questKind = N((int)row.m_eType), questValue = N(quest.value), select_imgIndex = N(0), is_era = B(false),
						player_cash = N(p.cash), player_gold = N(p.gold), player_life = N(p.life),
					});
				}
				case SUB.C_GS_SHOP_PURCHASE:
				{
					int index = Int(a[0]);
					GS_C_SHOP_PURCHASE reply = new GS_C_SHOP_PURCHASE { shopCashIndex = N(index), uid = new PKS_GUID(Guid.NewGuid()) };
					// The rookie package is sold once.
					if (!p.shopCash.ContainsKey(index.ToString()) || (index == 65538 && p.rookiePackage))
						return Reply(Fail(reply, ErrorNum.FAIL_NOT_FOUND));
					string payload = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
					reply.payload = new PKS_ARRAY<PKS_STRING>(new PKS_STRING[] { S(payload.Substring(0, 16)), S(payload.Substring(16)) });
					return Reply(reply);
				}
				case SUB.C_GS_SHOP_CASH: return Reply(ShopCash(p, Int(a[0]), a[1].GetString(), a[8].GetString()));
				case SUB.C_GS_SHOP_GOLD:
				case SUB.C_GS_SHOP_LIFE:
				{
					int index = Int(a[0]);
					bool bGold = (SUB)sub == SUB.C_GS_SHOP_GOLD;
					CPlayerState.Product product;
					ErrorNum error = !(bGold ? p.shopGold : p.shopLife).TryGetValue(index.ToString(), out product) ? ErrorNum.FAIL_NOT_FOUND
						: p.cash < product.cost ? ErrorNum.FAIL_NOT_ENOUGH_CASH : ErrorNum.NONE;
					if (error == ErrorNum.NONE)
					{
						p.cash -= product.cost;
						if (bGold) p.gold += product.amount; else p.life += product.amount;
					}
					PKS_PACKET reply = bGold
						? (PKS_PACKET)new GS_C_SHOP_GOLD { shopGoldIndex = N(index), cash = N(p.cash), gold = N(p.gold), honor = N(p.honor) }
						: new GS_C_SHOP_LIFE { shopLifeIndex = N(index), cash = N(p.cash), gold = N(p.gold), life = N(p.life), honor = N(p.honor) };
					return Reply(Fail(reply, error));
				}
				case SUB.C_GS_SHOP_ITEM:
				{
					// The item is chosen by its item index among the event shop's items.
					int index = p.eventItems.FindIndex(e => e.index == Int(a[0])), count = Int(a[1]);
					GS_C_SHOP_ITEM reply = new GS_C_SHOP_ITEM();
					if (index < 0)
						return Reply(Fail(reply, ErrorNum.FAIL_NOT_FOUND));
					CPlayerState.Product product = p.eventItems[index];
					if (p.cash < product.cost * count)
						return Reply(Fail(reply, ErrorNum.FAIL_NOT_ENOUGH_CASH));
					p.cash -= product.cost * count;
					CPlayerState.Item item = null;
					for (int i = 0; i < count; i++)
						item = p.AddItem(product.index);
					reply.item_list = Pack(item.uid, item.index);
					reply.cash = N(p.cash);
					reply.gold = N(p.gold);
					reply.honor = N(p.honor);
					reply.player_rank = N(p.rank);
					return Reply(reply);
				}
				case SUB.C_GS_EVENT_CONTINUE:
				{
					// The running event of that type and product mails its gift; it finishes with its last gift.
					int type = Int(a[0].GetProperty("m_eType")), value = Int(a[0].GetProperty("m_nValue"));
					GS_C_EVENT_CONTINUE reply = new GS_C_EVENT_CONTINUE { parentType = N(type), shopCashIndex = N(value) };
					CPlayerState.Event evt = p.events.Find(e => e.type == type && e.value == value);
					if (evt == null)
						return Reply(Fail(reply, ErrorNum.FAIL_NOT_FOUND));
					CItemInfo gift = s_Items.GetItemInfo(evt.gift);
					p.mails.Add(new CPlayerState.Mail { serial = p.nextUid++, index = evt.gift, type = gift.ContentTypeFromPartType(gift.m_ePartType) });
					if (--evt.count <= 0)
						p.events.Remove(evt);
					reply.eventFinish = B(evt.count <= 0);
					return Reply(reply);
				}
				case SUB.C_GS_MONTHLY_PACKAGE_LIST:
				{
					// Day 0 asks for the list; the current day claims that day's reward once it is due.
					int day = Int(a[0]);
					GS_C_MONTHLY_PACKAGE_LIST reply = new GS_C_MONTHLY_PACKAGE_LIST();
					if (!p.monthlyPackage || (day != 0 && (day != p.monthlyDay || DateTime.Now < p.monthlyNext || p.monthlyDay > p.monthlyDays)))
						reply.sError = (short)ErrorNum.FAIL_NOT_FOUND;
					else if (day != 0)
					{
						p.gold += p.monthlyGold;
						p.cash += p.monthlyCash;
						p.monthlyDay++;
						p.monthlyNext = DateTime.Now.AddDays(1);
					}
					reply.m_nCurDay = N(p.monthlyDay);
					reply.m_nRemainSec = N((int)Math.Max(0, (p.monthlyNext - DateTime.Now).TotalSeconds));
					reply.m_nDailyGold = N(p.monthlyGold);
					reply.m_nDailyCash = N(p.monthlyCash);
					reply.m_nShownDay = N(p.monthlyDay);
					return Reply(reply);
				}
				case SUB.C_GS_OPTION_REVIEW:
					// A decline, or a player paid before, is granted nothing: answered as a refusal.
					if (!a[0].GetBoolean() || p.reviewed)
						return Reply(Fail(new GS_C_OPTION_REVIEW_CONFORM { player_cash = N(p.cash) }, ErrorNum.FAIL_NOT_FOUND));
					p.reviewed = true;
					p.cash += p.reviewReward;
					return Reply(new GS_C_OPTION_REVIEW_CONFORM { player_cash = N(p.cash) });
				case SUB.C_GS_SHARE_REWARD:
				{
					CUnitControl.E_SHARE_REWARD_TYPE type;
					if (s_ShareTypes.TryGetValue(Int(a[0]), out type))
						p.cash += s_Units.GetShareRewardValue(type);
					return Reply(new GS_C_SHARE_REWARD { cash = N(p.cash) });
				}
				case SUB.C_GS_PVP_RES_INVITE_FRIEND:
				{
					// Accepting an invite pushed joins the inviter's room, on the invite's map, on the PvP server stand-in; an
					// invite not pushed (or already answered) is refused as cancelled (3). The consumables chosen are paid as
					// the client sums them: each its first cost of gold, cash, life (Data/Item); more than the player holds
					// is refused, and nothing is charged.
					GS_C_PVP_REQ_INVITE_FRIEND invite;
					if (!m_Invites.TryGetValue(a[1].GetInt64(), out invite))
						return Reply(new GS_C_PVP_RES_INVITE_FRIEND { sResult = N(3) });
					int gold = 0, cash = 0, life = 0;
					foreach (JsonElement index in a[0].EnumerateArray())
					{
						CItemInfo info = s_Items.GetItemInfo(Int(index));
						if (info == null || info.m_ePartType != CItemInfo.e_Part.consume)
							continue;
						if (info.m_iGoldPrice != 0) gold += info.m_iGoldPrice; else if (info.m_iCashPrice != 0) cash += info.m_iCashPrice; else life += info.m_iLifePrice;
					}
					if (gold > p.gold || cash > p.cash || life > p.life)
						return Reply(Fail(new GS_C_PVP_RES_INVITE_FRIEND(), ErrorNum.FAIL_NOT_ENOUGH_CASH));
					m_Invites.Remove(a[1].GetInt64());
					p.pvpRoom = invite.HonorIndex.n;
					p.gold -= gold;
					p.cash -= cash;
					p.life -= life;
					return Reply(new GS_C_PVP_RES_INVITE_FRIEND { sResult = N(0) }, new GS_C_PVP_CREATE_ROOM
					{
						pvp_point = N(p.pvpPoint), life = N(p.life), cash = N(p.cash), gold = N(p.gold), room_title_name = S("PvP"),
						pvp_ip_name = S("pvp"), pvp_ip_address = S(IPAddress.Loopback.ToString()), pvp_port = N(PVPPort),
						equip_list = EquipList(p),
					});
				}
				case SUB.C_GS_GAME_RESULT:
				{
					bool win = a[0].GetBoolean();
					int rating = Int(a[1]), kill = Int(a[2]), map = Int(a[9]);
					int addGold = kill * p.killGold + (win ? p.winGold : 0), addExp = kill * p.killExp + (win ? p.winExp : 0);
					p.gold += addGold;
					p.exp = Math.Min(p.exp + addExp, LevelExp(int.MaxValue));
					// A won match clears the map played: its rank, kills and date, and a draw of its reward board for each
					// rank from C up (the board shows rank - 3 points).
					CPlayerState.ClearMap clear = p.clearMaps.Find(c => c.map == map);
					if (win && clear == null)
						p.clearMaps.Add(clear = new CPlayerState.ClearMap { map = map });
					if (win)
					{
						clear.rank = rating;
						clear.kill = kill;
						clear.date = DateTime.Now;
						clear.reward = Math.Max(0, rating - (int)CUnitControl.e_Rank.D);
					}
					return Reply(new GS_C_GAME_RESULT
					{
						bApplyReward = B(true), n32AddGold = N(addGold), n32AddExp = N(addExp), n32KillCount = N(kill),
						n32TotalGold = N(p.gold), n32TotalExp = N(p.exp), n32TotalHonor = N(p.honor), n32TotalRank = N(rating),
						stPlayResult = new PackPlayResult { eRank = N(rating), n32MapIndex = N(map), n32DropExp = N(addExp), n32RewardCount = N(win ? clear.reward : 0), stClearTime = new PKS_TIME(DateTime.Now) },
					});
				}
				case SUB.C_GS_PVP_GAME_RESULT:
				{
					bool win = a[0].GetBoolean();
					int addGold = win ? p.winGold : 0, addExp = win ? p.winExp : 0;
					if (win) p.pvpWin++; else p.pvpLose++;
					p.pvpPoint += win ? p.pvpWinPoint : 0;
					p.gold += addGold;
					p.exp = Math.Min(p.exp + addExp, LevelExp(int.MaxValue));
					return Reply(new GS_C_PVP_GAME_RESULT
					{
						bApplyReward = B(true), bPVPClassWin = B(win), bPVPClassLose = B(!win), n32RewardGold = N(addGold), n32RewardExp = N(addExp),
						n32TotalExp = N(p.exp), n32TotalGold = N(p.gold), n32TotalHonor = N(p.honor), n32TotalPVPPoint = N(p.pvpPoint),
						n32TotalPVPWinCount = N(p.pvpWin), n32TotalPVPLoseCount = N(p.pvpLose),
					});
				}
				case SUB.C_GS_SELECT_REWARD:
				{
					// One of the draws the clear of the stage left.
					CPlayerState.ClearMap clear = p.clearMaps.Find(c => c.map == Int(a[0]));
					if (clear == null || clear.reward <= 0)
						return Reply(Fail(new GS_C_SELECT_REWARD(), ErrorNum.FAIL_NOT_FOUND));
					clear.reward--;
					int slot = m_Random.Next(p.lottery.Count);
					long uid = Grant(p, p.lottery[slot]);
					return Reply(new GS_C_SELECT_REWARD
					{
						Lottery_Box = Board(p, s2 => s2.type), GameConst_BonusCost = Board(p, s2 => s2.value), lottery_win_item = BoardItems(p),
						GameConst_ClearStageId = N(Int(a[0])), GameConst_PointRemain = N(clear.reward), Pickup = new PKS_VALUE<short>((short)slot), eContentType = N(p.lottery[slot].type),
						eContentValue = N(p.lottery[slot].value), nDBItemUniqueID = N(uid), m_I_CASH = N(p.cash), m_I_GOLD = N(p.gold),
						m_I_LIFE = N(p.life), m_I_EXP = N(p.exp), m_I_LEVEL = N(s_Units.ExpToLevel(p.exp)),
					});
				}
				case SUB.C_GS_GET_LOTTERYBOARD:
					if (a[0].GetBoolean())
					{
						// A reset costs the chapter's reset price (Data/LotteryPrice) until the free time comes; a free one
						// sets the next free time.
						bool free = LotteryRemain(p) == 0;
						int cost = free ? 0 : LotteryPrice(p).m_iResetPrice;
						if (p.cash < cost)
							return Reply(Fail(new GS_C_GET_LOTTERYBOARD(), ErrorNum.FAIL_NOT_ENOUGH_CASH));
						p.cash -= cost;
						if (free)
							p.lotteryFree = DateTime.Now.AddSeconds(p.lotterySeconds);
						p.picked = new bool[p.lottery.Count];
						p.pickCount = 0;
					}
					return Reply(new GS_C_GET_LOTTERYBOARD
					{
						Lottery_Box = Board(p, s2 => s2.type), GameConst_BonusCost = Board(p, s2 => s2.value), lottery_win_item = BoardItems(p),
						Lottery_Pick = new PKS_ARRAY<PKS_VALUE<int>>(Array.ConvertAll(p.picked, b => N(b ? 1 : 0))), PickCount = N(p.pickCount),
						Lottery_RefreshTime = new PKS_VALUE<double>(LotteryRemain(p)), m_I_CASH = N(p.cash), m_I_GOLD = N(p.gold),
					});
				case SUB.C_GS_PICK_LOTTERY:
				{
					// 0 draws: it is charged the price the board shows (Data/LotteryPrice: the free limit and a coupon a
					// draw made), then takes one of the slots not picked yet (the board starts over when all are). 1..3 buys
					// that slot at its price.
					GS_C_PICK_LOTTERY reply = new GS_C_PICK_LOTTERY();
					CLotteryPrice price = LotteryPrice(p);
					int buy = Int(a[0]), cost = buy > 0 ? BuyCost(p, p.lottery[buy - 1]) : price.m_iFreeLimitCount + price.m_iDailyFreeCouponCnt * p.pickCount;
					if (buy > 0 && p.picked[buy - 1])
						return Reply(Fail(reply, ErrorNum.FAIL_NOT_FOUND));
					if (p.cash < cost)
						return Reply(Fail(reply, ErrorNum.FAIL_NOT_ENOUGH_CASH));
					if (Array.TrueForAll(p.picked, b => b))
						p.picked = new bool[p.lottery.Count];
					int slot = buy - 1;
					if (buy == 0)
						do slot = m_Random.Next(p.lottery.Count); while (p.picked[slot]);
					p.picked[slot] = true;
					p.pickCount++;
					p.cash -= cost;
					reply.nDBItemUniqueID = N(Grant(p, p.lottery[slot]));
					reply.m_iPickup = new PKS_VALUE<short>((short)slot);
					reply.eContentType = N(p.lottery[slot].type);
					reply.eContentValue = N(p.lottery[slot].value);
					reply.m_I_CASH = N(p.cash);
					reply.m_I_GOLD = N(p.gold);
					reply.m_I_LIFE = N(p.life);
					return Reply(reply);
				}
				case SUB.C_GS_ADMIN_LEVEL:
					p.exp = LevelExp(Int(a[0]));
					return Reply(new GS_C_ADMIN_LEVEL { m_nExp = N(p.exp) });
				case SUB.C_GS_ADMIN_ITEM:
					p.AddItem(Int(a[0]));
					return Reply(new PKS_PACKET());
				case SUB.C_GS_ADMIN_LIFE:
					p.life = Int(a[0]);
					return Reply(new GS_C_ADMIN_LIFE { life = N(p.life) });
				case SUB.C_GS_ADMIN_GOLD:
					p.gold = Int(a[0]);
					return Reply(new GS_C_ADMIN_GOLD { gold = N(p.gold) });
				case SUB.C_GS_ADMIN_CASH:
					p.cash = Int(a[0]);
					return Reply(new GS_C_ADMIN_CASH { cash = N(p.cash) });
				case SUB.C_GS_ADMIN_RESET:
					m_State = CPlayerState.Load(m_strSeedFile);
					return Reply(new GS_C_ADMIN_RESET());
				case SUB.C_GS_ADMIN_RESETALL:
					m_State = CPlayerState.Load(m_strSeedFile);
					return Reply(new GS_C_ADMIN_RESETALL());
			}
			return Error(ErrorNum.FAIL_UNKNOWN_PACKET);
		}

		// Cash is granted only for a receipt the billing stand-in signed ("index|payload|guid|sig", the
		// purchase token) for this product, and only once.
		PKS_PACKET ShopCash(CPlayerState p, int index, string guid, string receipt)
		{
			string[] part = (receipt ?? string.Empty).Split('|');
			CPlayerState.Product product;
			bool valid = part.Length == 4 && part[0] == index.ToString() && p.shopCash.TryGetValue(part[0], out product)
				&& part[3] == Convert.ToHexString(HMACSHA256.HashData(m_ReceiptKey, Encoding.UTF8.GetBytes(part[0] + "|" + part[1] + "|" + part[2]))).ToLowerInvariant()
				&& p.receipts.Add(receipt);
			if (index == 65537 || index == 65538)
			{
				GS_C_PURCHASE_PACKAGE package = new GS_C_PURCHASE_PACKAGE { sRecepit = S(guid), shopCashIndex = N(index) };
				if (!valid)
					return Fail(package, ErrorNum.FAIL_SHOP_CASH_RECEIPT);
				List<long> uids = new List<long>();
				product = p.shopCash[part[0]];
				foreach (int item in product.items ?? new int[0])
					uids.Add(p.AddItem(item).uid);
				p.cash += product.cash;
				p.gold += product.gold;
				if (index == 65537) p.monthlyPackage = true; else p.rookiePackage = true;
				if (index == 65537 && p.monthlyDay == 0) p.monthlyDay = 1;
				package.cash = N(p.cash);
				package.gold = N(p.gold);
				package.list = new PKS_ARRAY<long>(uids.ToArray());
				return package;
			}
			GS_C_SHOP_CASH reply = new GS_C_SHOP_CASH { receipt = S(guid), shopCashIndex = N(index) };
			if (!valid)
				return Fail(reply, ErrorNum.FAIL_SHOP_CASH_RECEIPT);
			p.cash += p.shopCash[part[0]].cash;
			reply.cash = N(p.cash);
			reply.honor = N(p.honor);
			return reply;
		}

		PackFriend Friend(string id)
		{
			// atime is the time since the last gift, as an offset from DateTime.MinValue; two days means none.
			// A Kakao friend who does not play the game has no cash and no last login.
			DateTime last;
			TimeSpan since = m_State.gifts.TryGetValue(id, out last) ? DateTime.Now - last : TimeSpan.FromDays(2);
			CPlayerState.Friend friend = m_State.friends.GetValueOrDefault(id, new CPlayerState.Friend());
			return new PackFriend { id = S(id), lv = N(1), cash = N((long)friend.cash), iOnline = N(friend.online), atime = new PKS_TIME(DateTime.MinValue + since) };
		}

		static long Grant(CPlayerState p, CPlayerState.Slot slot)
		{
			p.gold += slot.gold;
			p.cash += slot.cash;
			return slot.item != 0 ? p.AddItem(slot.item).uid : 0;
		}

		static PKS_ARRAY<PKS_VALUE<int>> Board(CPlayerState p, Converter<CPlayerState.Slot, int> value)
		{
			return new PKS_ARRAY<PKS_VALUE<int>>(p.lottery.ConvertAll(slot => N(value(slot))).ToArray());
		}

		static PKS_ARRAY<PackItem> BoardItems(CPlayerState p)
		{
			return new PKS_ARRAY<PackItem>(p.lottery.FindAll(slot => slot.item != 0).ConvertAll(slot => Pack(0, slot.item)).ToArray());
		}

		static T Table<T>(T control) where T : CControl
		{
			control.Init();
			return control;
		}

		// The experience that reaches the level (Data/Level), the table's last level at most: the player's stops there.
		static int LevelExp(int nLevel)
		{
			int exp = 0;
			for (int level = 1; level < Math.Min(nLevel, s_Units.ExpToLevel(int.MaxValue)); level++)
				exp += s_Units.LevelNeedExp(level);
			return exp;
		}

		// The player's chapter: that of the furthest map cleared, as the client reckons it.
		static int Chapter(CPlayerState p)
		{
			int last = 0;
			foreach (CPlayerState.ClearMap clear in p.clearMaps)
				last = Math.Max(last, clear.map);
			return last == 0 ? 1 : Math.Max(1, (int)s_Maps.GetMapInfo(last).level);
		}

		static CLotteryPrice LotteryPrice(CPlayerState p) { return s_Items.GetLotteryPrice(Chapter(p)); }

		// Buying a slot outright costs what the board shows: an item its grade's lottery cash (Data/ItemPrice), another
		// slot its type's rate (Data/LotteryTypeRate).
		static int BuyCost(CPlayerState p, CPlayerState.Slot slot)
		{
			if (slot.item == 0)
				return s_Items.GetLotteryTypeRate(Chapter(p))[slot.type].m_type_weight;
			CItemInfo info = s_Items.GetItemInfo(slot.item);
			return s_Items.GetItemPrice(info.m_iGrade, 0, 0).GetLotteryCash(info.m_ePartType);
		}

		// Seconds until the free reset; 0 once it has come.
		static double LotteryRemain(CPlayerState p)
		{
			return Math.Max(0, (p.lotteryFree - DateTime.Now).TotalSeconds);
		}
	}
}
