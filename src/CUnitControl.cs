using System.Collections.Generic;

/// <summary>
/// The player tables: levels and the experience each needs (Data/Level), PvP classes
/// (Data/PVPClass) and share rewards (Data/ShareReward).
/// </summary>
public class CUnitControl : CControl
{
	public enum e_Rank
	{
		NONE,
		F,
		E,
		D,
		C,
		B,
		A,
		S,
		SS,
		GRADE_PLATINUM,
	}

	public enum E_SHARE_REWARD_TYPE
	{
		SHARE_REWARD_LEVELUP = 0,
		SHARE_REWARD_LOTTERY = 1,
		SHARE_REWARD_PVP = 2,
		SHARE_REWARD_TUTORIALCLEAR = 5,
		SHARE_REWARD_CHAPTERCLEAR = 7,
		LEVEL_UP = SHARE_REWARD_LEVELUP,
		TUTORIAL_CLEAR = SHARE_REWARD_TUTORIALCLEAR,
		RANK_CLEAR = SHARE_REWARD_CHAPTERCLEAR,
	}

	// A level that gives a share reward is its own value; any other is NONE.
	public enum E_SHARE_REWARD_LEVELUP_LEVEL
	{
		NONE = 0,
	}

	// Each row: the level, the experience from it to the next, the lives it holds and its stats.
	List<Dictionary<string, string>> m_lstLevel = new List<Dictionary<string, string>>();
	List<CPVPClass> m_lstPVPClass = new List<CPVPClass>();
	Dictionary<E_SHARE_REWARD_TYPE, int> m_dicShareReward = new Dictionary<E_SHARE_REWARD_TYPE, int>();
	List<int> m_lstShareLevel = new List<int>();

	public override void Init()
	{
		m_lstLevel = LoadTable("Data/Level");

		m_lstPVPClass.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/PVPClass") )
			m_lstPVPClass.Add(new CPVPClass { m_nStartHonor = Int(row, "start"), m_nNeedHonor = Int(row, "need"), m_nPVP = Int(row, "pvp"),
				m_PVPGrade = Int(row, "grade"), m_nPVPUpScore = Int(row, "upScore"), m_numberOfStars = Int(row, "stars"),
				n32AddPVPClassPoint = Int(row, "classPoint"), m_nGoldBonus = Int(row, "goldBonus"), m_nRewardRate = Int(row, "rewardRate") });

		m_dicShareReward.Clear();
		m_lstShareLevel.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/ShareReward") )
		{
			if( row["type"] == "level" )
				m_lstShareLevel.Add(Int(row, "value"));
			else
				m_dicShareReward[(E_SHARE_REWARD_TYPE)System.Enum.Parse(typeof(E_SHARE_REWARD_TYPE), row["type"])] = Int(row, "value");
		}
	}

	// The experience from the level to the next; 0 past the table.
	public int LevelNeedExp(int nLevel)
	{
		Dictionary<string, string> row = m_lstLevel.Find(r => Int(r, "level") == nLevel);
		return row == null ? 0 : Int(row, "exp");
	}

	// The level reached with the experience; the last level of the table at most.
	public int ExpToLevel(int nExp)
	{
		int nLevel = 1;
		foreach( Dictionary<string, string> row in m_lstLevel )
		{
			nLevel = Int(row, "level");
			int nNeed = Int(row, "exp");
			if( nNeed == 0 || nExp < nNeed )
				break;
			nExp -= nNeed;
		}
		return nLevel;
	}

	// The experience gained inside the current level.
	public int LevelToGainExp(int nExp)
	{
		int nLevel = ExpToLevel(nExp);
		foreach( Dictionary<string, string> row in m_lstLevel )
		{
			if( Int(row, "level") >= nLevel )
				break;
			nExp -= Int(row, "exp");
		}
		return nExp;
	}

	// The lives the level holds.
	public int GetArrowNumber(int nLevel)
	{
		return LevelStat(nLevel, "arrow");
	}

	// A figure of the level's row (hp, atk, def, arrow).
	public int LevelStat(int nLevel, string strColumn)
	{
		Dictionary<string, string> row = m_lstLevel.Find(r => Int(r, "level") == nLevel);
		return row == null ? 0 : Int(row, strColumn);
	}

	// The class the honor value falls in; the chapter gives no other class.
	public CPVPClass GetPVPClass(int nHonorValue, int nChapter)
	{
		CPVPClass found = m_lstPVPClass.Count > 0 ? m_lstPVPClass[0] : null;
		foreach( CPVPClass pvpClass in m_lstPVPClass )
			if( pvpClass.m_nStartHonor <= nHonorValue )
				found = pvpClass;
		return found;
	}

	public int GetShareRewardValue(E_SHARE_REWARD_TYPE eType)
	{
		int nValue;
		return m_dicShareReward.TryGetValue(eType, out nValue) ? nValue : 0;
	}

	public E_SHARE_REWARD_LEVELUP_LEVEL GetShareRewardLevelup(int nLevel)
	{
		return m_lstShareLevel.Contains(nLevel) ? (E_SHARE_REWARD_LEVELUP_LEVEL)nLevel : E_SHARE_REWARD_LEVELUP_LEVEL.NONE;
	}

	/// <summary>
	/// A bot to play against, named as given: the player's level, class, look and equipment.
	/// </summary>
	public CUser CreateBotUser(CUserInfo player, string strName)
	{
		CUser bot = new CUser();
		bot.name = strName;
		bot.m_Info.m_nExp = player.m_nExp;
		bot.m_Info.nClass = player.nClass;
		bot.m_Info.gender = player.gender;
		bot.m_Info.ItemListTemp.AddRange(player.ItemListTemp);
		bot.m_Info.equipItemList.AddRange(player.equipItemList);
		return bot;
	}
}
