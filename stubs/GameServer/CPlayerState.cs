// Part of the game server stand-in: the one player it keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>The one player the server stand-in keeps, loaded from seed.json, and its tables.</summary>
	public class CPlayerState
	{
		public class Item { public long uid; public int index; }
		public class Mail { public long serial; public int index, type, value; }
		public class ClearMap { public int map, rank, kill, star, score, reward; public DateTime date; }
		public class Product { public int cash, gold, cost, amount, index; public int[] items; }
		public class Quest { public int index, state, value; }
		public class Event { public int index, type, value, gift, count; public string name; }
		public class Slot { public int type, value, gold, cash, item; }
		public class Friend { public int cash, online; }

		public string personalNumber, rankName, googleID, googleName, agreementVersion, agreementText;
		public int exp, equip, cash, gold, life, honor, arrow, arena, rank, chapterCap, maxStage, lottoPoint, pvpWin, pvpLose, pvpPoint,
			totalRanker, lotterySeconds, killGold, winGold, killExp, winExp, pvpWinPoint, monthlyGold, monthlyCash,
			monthlyDays, monthlyDay, dailyEvent, dailyReward, dailyType, patchVersion, reviewReward, inviteReward, pvpRoom, eventProduct, pickCount;
		public int pvpClass;
		// A start-pack (its content type and count) or arrow reward waiting for the next lobby entry.
		public int startPackType, startPackCount, startPackArrow;
		public long nextUid;
		public bool petDragon, reviewed, monthlyPackage, rookiePackage, dailyWeekend;
		public DateTime monthlyNext, lotteryFree, eventEnd, dailyChecked;
		// The event shop's seconds left: the seed's count sets its end.
		public int eventSeconds { get { return (int)Math.Max(0, (eventEnd - DateTime.Now).TotalSeconds); } set { eventEnd = DateTime.Now.AddSeconds(value); } }
		public List<Item> items;
		public List<Mail> mails;
		public List<ClearMap> clearMaps;
		public Dictionary<string, int> coupons;
		public Dictionary<string, Friend> friends;
		public Dictionary<string, string> patchFiles;
		public Dictionary<string, Product> shopCash, shopGold, shopLife;
		public List<Product> eventItems;
		public List<Slot> lottery;
		public List<Quest> quests;
		public List<Event> events;
		public bool[] picked;
		public HashSet<string> usedCoupons = new HashSet<string>(), invited = new HashSet<string>(), receipts = new HashSet<string>();
		public Dictionary<string, DateTime> gifts = new Dictionary<string, DateTime>();

		public static CPlayerState Load(string strSeedFile)
		{
			CPlayerState state = JsonSerializer.Deserialize<CPlayerState>(File.ReadAllText(strSeedFile), new JsonSerializerOptions { IncludeFields = true });
			state.picked = new bool[state.lottery.Count];
			state.lotteryFree = DateTime.Now.AddSeconds(state.lotterySeconds);
			return state;
		}

		public Item AddItem(int index)
		{
			Item item = new Item { uid = nextUid++, index = index };
			items.Add(item);
			return item;
		}

		// Gold, cash or life adds its value to that counter; false for any other content (an item).
		public bool AddCounter(eContentType type, int value)
		{
			switch (type)
			{
				case eContentType.gold: gold += value; return true;
				case eContentType.cash: cash += value; return true;
				case eContentType.life: life += value; return true;
			}
			return false;
		}
	}
}
