/*
 * Init fills the item and lottery tables from their data files, and the lookups below search them.
 * Items are held by part and then by item index; price, lottery price, rate and option rows are
 * held in plain lists. GetItemInfo searches every part for an index. The two chapter lookups pick
 * the rows of the highest chapter not above the player's. The CItem overload of CalcItemPower
 * fills any unset override from the item and then calls the CItemInfo overload. Init has to run
 * before any lookup, and each call rebuilds every table.
 */
using System.Collections.Generic;

/// <summary>
/// The item tables: items by part (Data/Item), grow prices (Data/ItemPrice) and the lottery's
/// prices, rates and option ranges.
/// </summary>
public class CItemControl : CControl
{
	/// <summary>
	/// Part, then item index, then row. An index is unique within one part, since Dictionary.Add
	/// throws on a duplicate, but the same index may appear under more than one part.
	/// </summary>
	public Dictionary<CItemInfo.e_Part, Dictionary<int, CItemInfo>> gameItemDB = new Dictionary<CItemInfo.e_Part, Dictionary<int, CItemInfo>>();
	public Dictionary<CItemInfo.e_Part, Dictionary<int, CItemInfo>> m_lstItemInfo { get { return gameItemDB; } }

	List<CItemPrice> m_lstItemPrice = new List<CItemPrice>();
	List<CLotteryPrice> m_lstLotteryPrice = new List<CLotteryPrice>();
	List<CLotteryTypeRate> m_lstLotteryTypeRate = new List<CLotteryTypeRate>();
	List<CLotteryOption> m_lstLotteryOption = new List<CLotteryOption>();

	public override void Init()
	{
		// The table is cleared first so Init can run again: the per-part Add below would throw on
		// a part key that is already present.
		gameItemDB.Clear();
		// Every part has its table, empty or not: the event shop reads them all.
		foreach( CItemInfo.e_Part ePart in System.Enum.GetValues(typeof(CItemInfo.e_Part)) )
			gameItemDB.Add(ePart, new Dictionary<int, CItemInfo>());
		foreach( Dictionary<string, string> row in LoadTable("Data/Item") )
		{
			// Enum.Parse throws if a row's part text names no e_Part value.
			CItemInfo.e_Part ePart = (CItemInfo.e_Part)System.Enum.Parse(typeof(CItemInfo.e_Part), row["part"]);
			// Pet rows become CItemInfoPet so they also carry their model path; every other part
			// gets a plain CItemInfo.
			CItemInfo info = ePart == CItemInfo.e_Part.pet ? new CItemInfoPet { pathName = row["pathName"] } : new CItemInfo();
			info.m_iItemIndex = Int(row, "index");
			info.m_ePartType = ePart;
			info.m_iAffix = Int(row, "affix");
			info.m_strIconName = row["icon"];
			info.name = row["name"];
			info.m_strItemEnumType = row["part"];
			info.Tier = Int(row, "tier");
			info.m_iGrade = Int(row, "grade");
			info.m_iMaxLevel = Int(row, "maxLevel");
			info.m_iOption = Int(row, "option");
			info.m_iOptionValue = Int(row, "optionValue");
			info.m_iLifePrice = Int(row, "life");
			info.m_iGoldPrice = Int(row, "gold");
			info.m_iCashPrice = Int(row, "cash");
			info.m_iPower = Int(row, "power");
			info.m_iPowerGrow = Int(row, "powerGrow");
			info.m_iAttack = Int(row, "attack");
			info.m_iDefence = Int(row, "defence");
			info.m_iRune = Int(row, "rune");

			// Add throws on a second row with the same index in the same part, which stops Init
			// partway through the file.
			gameItemDB[ePart].Add(info.m_iItemIndex, info);
		}

		m_lstItemPrice.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/ItemPrice") )
			m_lstItemPrice.Add(new CItemPrice { m_iGrade = Int(row, "grade"), m_iGrowLevel = Int(row, "level"), m_iEvolution = Int(row, "evolution"),
				m_iGold = Int(row, "gold"), m_iLotteryCash = Int(row, "lotteryCash"), m_iLotteryCashCostume = Int(row, "lotteryCashCostume") });

		m_lstLotteryPrice.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/LotteryPrice") )
			m_lstLotteryPrice.Add(new CLotteryPrice { m_iChapter = Int(row, "chapter"), m_iLotteryCount = Int(row, "lotteryCount"), m_iResetPrice = Int(row, "resetPrice"),
				m_iFreeLimitCount = Int(row, "freeLimitCount"), m_iDailyFreeCouponCnt = Int(row, "dailyFreeCoupon") });

		m_lstLotteryTypeRate.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/LotteryTypeRate") )
			m_lstLotteryTypeRate.Add(new CLotteryTypeRate { m_iChapter = Int(row, "chapter"),
				m_ContentsCategory = (eContentType)System.Enum.Parse(typeof(eContentType), row["type"]), m_type_weight = Int(row, "weight") });

		m_lstLotteryOption.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/LotteryOption") )
			m_lstLotteryOption.Add(new CLotteryOption { m_iLevel = Int(row, "level"), m_iPart = Int(row, "part"), m_iOption = Int(row, "option"),
				m_iMin = Int(row, "min"), m_fMax = Int(row, "max"), m_iInitMin = Int(row, "initMin"), m_iInitMax = Int(row, "initMax") });
	}

	// The item row of the index, whatever its part; null when there is none.
	public CItemInfo GetItemInfo(int itemIndex)
	{
		// The parts are searched in dictionary order and the first match is returned, so an index
		// shared by two parts resolves to whichever part is met first.
		foreach( Dictionary<int, CItemInfo> rows in gameItemDB.Values )
		{
			CItemInfo info;
			if( rows.TryGetValue(itemIndex, out info) )
				return info;
		}
		return null;
	}

	public CItemPrice GetItemPrice(int iGrade, int iGrowLevel, int iEvolution)
	{
		// Only an exact grade, level and evolution match counts; with none, Find returns null.
		return m_lstItemPrice.Find(p => p.m_iGrade == iGrade && p.m_iGrowLevel == iGrowLevel && p.m_iEvolution == iEvolution);
	}

	// The price row of the highest chapter not above the player's.
	public CLotteryPrice GetLotteryPrice(int iPlayerChapter)
	{
		// With chapters 1, 5 and 10 and a player at chapter 7, the result is the chapter 5 row. A
		// player at chapter 0 gets null.
		CLotteryPrice found = null;
		foreach( CLotteryPrice price in m_lstLotteryPrice )
			if( price.m_iChapter <= iPlayerChapter && (found == null || found.m_iChapter < price.m_iChapter) )
				found = price;
		return found;
	}

	// The rates of the highest chapter not above the player's, one a content type.
	public CLotteryTypeRate[] GetLotteryTypeRate(int iPlayerChapter)
	{
		// If no chapter is at or below the player's, nChapter stays -1 and the result holds only
		// rows of chapter -1, if there are any.
		int nChapter = -1;
		foreach( CLotteryTypeRate rate in m_lstLotteryTypeRate )
			if( rate.m_iChapter <= iPlayerChapter && nChapter < rate.m_iChapter )
				nChapter = rate.m_iChapter;
		return m_lstLotteryTypeRate.FindAll(rate => rate.m_iChapter == nChapter).ToArray();
	}

	public CLotteryOption GetLotteryOption(int iLevel, int iPart, int iOption)
	{
		return m_lstLotteryOption.Find(o => o.m_iLevel == iLevel && o.m_iPart == iPart && o.m_iOption == iOption);
	}

	/// <summary>
	/// The item's power: the row's base plus its growth for each level, raised a tenth for each
	/// grade and evolution. An override of 0 or more stands in for the grade, level or evolution.
	/// </summary>
	public int CalcItemPower(CItemInfo itemInfo, int firstOverride, int secondOverride, int thirdOverride)
	{
		int nGrade = firstOverride >= 0 ? firstOverride : itemInfo.m_iGrade;
		int nLevel = secondOverride >= 0 ? secondOverride : 0;
		int nEvolution = thirdOverride >= 0 ? thirdOverride : 0;
		// Integer math truncates. With power 100, grow 10, level 3, grade 2 and evolution 1: (100
		// + 3 * 10) * (10 + 2 + 1) / 10 = 130 * 13 / 10 = 169. Without overrides, the grade comes
		// from the row, while level and evolution count as 0.
		return (itemInfo.m_iPower + nLevel * itemInfo.m_iPowerGrow) * (10 + nGrade + nEvolution) / 10;
	}

	public int CalcItemPower(CItem item, int firstOverride, int secondOverride, int thirdOverride)
	{
		// A negative override is replaced by the item's own grade, level or evolution, so the
		// item's real values are used unless the caller sets an override.
		return CalcItemPower(item.m_sItemInfo, firstOverride >= 0 ? firstOverride : item.m_iGrade,
			secondOverride >= 0 ? secondOverride : item.m_iGrowLevel, thirdOverride >= 0 ? thirdOverride : item.m_iEvolution);
	}
}
