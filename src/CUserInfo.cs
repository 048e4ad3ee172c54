using System;
using System.Collections.Generic;

/// <summary>
/// A player's account: currencies, experience, PvP record, items and cleared maps. The screens
/// fill it from the server's replies.
/// </summary>
public class CUserInfo
{
	// Currencies.
	public int life;
	public int m_nLife { get { return life; } set { life = value; } }
	public int m_I_LIFE { get { return life; } set { life = value; } }
	public int player_life_time;
	public int m_I_LIFE_TIME { get { return player_life_time; } set { player_life_time = value; } }
	// When the life count was last refreshed (CClock seconds).
	public long cur_energy_time;
	public long m_nLastRefreshTime { get { return cur_energy_time; } set { cur_energy_time = value; } }
	public int gold;
	public int m_nGold { get { return gold; } set { gold = value; } }
	public int m_I_GOLD { get { return gold; } set { gold = value; } }
	public int player_gold { get { return gold; } set { gold = value; } }
	public int nGold { get { return gold; } set { gold = value; } }
	public int cash;
	public int m_nDiamond { get { return cash; } set { cash = value; } }
	public int m_I_CASH { get { return cash; } set { cash = value; } }
	public int m_iCash { get { return cash; } set { cash = value; } }
	public int player_cash { get { return cash; } set { cash = value; } }
	public int m_nPresentPoint;
	public int m_nLottoPoint;
	public int m_nBuyArrowCount;

	// Experience; the level follows from it (CUnitControl.ExpToLevel).
	public int m_nExp;
	public int nExp { get { return m_nExp; } set { m_nExp = value; } }
	public int exp { get { return m_nExp; } set { m_nExp = value; } }
	public int m_I_EXP { get { return m_nExp; } set { m_nExp = value; } }
	public int m_I_LEVEL;

	// PvP.
	public int nClass;
	public int m_nLastRankIndex { get { return nClass; } set { nClass = value; } }
	public int honor;
	public int nHonor { get { return honor; } set { honor = value; } }
	public int player_honor { get { return honor; } set { honor = value; } }
	public int m_PVP_Win_Count;
	public int nPVPWinCount { get { return m_PVP_Win_Count; } set { m_PVP_Win_Count = value; } }
	public int m_PVP_Lose_Count;
	public int nPVPLoseCount { get { return m_PVP_Lose_Count; } set { m_PVP_Lose_Count = value; } }
	public int nPVPDrawCount;
	public int pvp_point;
	public int nPVPPoint { get { return pvp_point; } set { pvp_point = value; } }
	public int nPVPClassPoint;
	public int pvp_score;
	public int pvp_bet;
	public int player_score;
	public int nDCoin;
	public int m_nRank;
	public int player_rank { get { return m_nRank; } set { m_nRank = value; } }
	public string m_strRankName;
	public int m_Rank;
	public string room_title_name;

	// The character.
	public int gender;
	public int job;
	public string pc_name;
	public string compose_code;
	public int StatsStrength;
	public int StatsDex;
	public int StatsHp;
	public int StatsLuk;
	public string m_strPersonalNumber;

	// Flags and values the lobby keeps.
	public int m_Equip;
	public int m_nChapterCap;
	public int m_nMaxStage;
	public int m_nTotalMailCnt;
	public int m_WarningItemLV;
	public int m_nSoundVolume;
	public bool m_bIsSoundOn;
	public bool m_bPetDragon;
	public bool m_bRevengeBattleInvite;
	public bool m_bNoticeUpdate;
	public bool m_bRookiePackage;
	public bool player_rookie_package { get { return m_bRookiePackage; } set { m_bRookiePackage = value; } }
	// The monthly package is owned.
	public bool m_bSalesPackage;
	public bool player_monthly_package { get { return m_bSalesPackage; } set { m_bSalesPackage = value; } }
	public bool m_bSalesPackge1;
	public bool m_bSalesPackge2;
	public bool m_bSalesPackge3;
	public bool player_pm_premium;
	public bool player_pm_secret;
	public DateTime player_pm_sync_time;
	public bool m_bIsPrevTutorialIncentive;
	public bool m_bGetLotteryFreeCoupon;
	public int m_nEventStartPackItemRewardArrow;
	public string m_strMapEvent;
	public DateTime m_EventStartSoundOnDateTime;
	public DateTime m_LotteryTimer;
	public DateTime m_LotteryDate { get { return m_LotteryTimer; } set { m_LotteryTimer = value; } }

	// Maps cleared, by map index.
	public Dictionary<int, stClearMapInfo> mClearMapInfo = new Dictionary<int, stClearMapInfo>();
	public Dictionary<int, stClearMapInfo> m_dicClearMapInfo { get { return mClearMapInfo; } }
	public bool m_bSetClearMapInfo;
	// Items used in the current stage.
	public List<int> mStageUseItem = new List<int>();

	// Items owned, and the server ids of those equipped.
	public List<CItem> ItemListTemp = new List<CItem>();
	public List<long> equipItemList = new List<long>();

	CPlayerInfo m_cMainPlayer = new CPlayerInfo();

	public void AddItem(CItem cItem)
	{
		ItemListTemp.Add(cItem);
	}

	public bool ExistItem(long nIndex)
	{
		return GetItem(nIndex) != null;
	}

	public CItem GetItem(long itemUId)
	{
		return ItemListTemp.Find(item => item.serverId == itemUId);
	}

	public bool IsEquipItem(long itemUId)
	{
		return equipItemList.Contains(itemUId);
	}

	// Drops the items and what was equipped, before the server's list replaces them.
	public void ClearEquipItem()
	{
		ItemListTemp.Clear();
		equipItemList.Clear();
	}

	// The equipped item of the part, or null.
	public CItem GetItemParts(CItemInfo.e_Part ePart)
	{
		return ItemListTemp.Find(item => item.m_eItemPart == ePart && IsEquipItem(item.serverId));
	}

	// True when the equipped item of the part can still grow and the player has the gold for it.
	public bool CanUpgradeParts(CItemInfo.e_Part ePart)
	{
		CItem item = GetItemParts(ePart);
		if( item == null || item.IsMaxLevel() )
			return false;
		CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		CItemPrice price = itemControl.GetItemPrice(item.m_iGrade, item.m_iGrowLevel, item.m_iEvolution);
		return price != null && price.m_iGold <= gold;
	}

	/// <summary>
	/// The player's fighting figures: the level's base values plus the power of the equipped items, their
	/// defence, and their aim speed and critical rate options.
	/// </summary>
	public CPlayerInfo GetMainPlayer()
	{
		CUnitControl unitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
		CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
		int level = unitControl.ExpToLevel(m_nExp);

		float fAddATK = 0.0f, fAddHP = 0.0f, fPDEF = 0.0f, fACC = 0.0f, fCRI = 0.0f;
		foreach( CItem item in ItemListTemp )
		{
			if( IsEquipItem(item.serverId) == false )
				continue;
			if( item.m_eItemPart == CItemInfo.e_Part.armor )
				fAddHP += itemControl.CalcItemPower(item, -1, -1, -1);
			else
				fAddATK += itemControl.CalcItemPower(item, -1, -1, -1);
			fPDEF += item.Deffence();
			foreach( CItem.COption option in item.m_dicOption )
			{
				if( option.m_opType == eItemOption.aim_speed )
					fACC += option.m_opValue;
				else if( option.m_opType == eItemOption.critical_rate )
					fCRI += option.m_opValue;
			}
		}

		m_cMainPlayer.m_fAddATK = fAddATK;
		m_cMainPlayer.m_fATK = unitControl.LevelStat(level, "atk") + fAddATK;
		m_cMainPlayer.m_fAddHP = fAddHP;
		m_cMainPlayer.m_fHP = unitControl.LevelStat(level, "hp") + fAddHP;
		m_cMainPlayer.m_fDEF = unitControl.LevelStat(level, "def");
		m_cMainPlayer.m_fPDEF = fPDEF;
		m_cMainPlayer.m_fACC = fACC;
		m_cMainPlayer.m_fCRI = fCRI;
		return m_cMainPlayer;
	}

	// Sets every stat point back to zero.
	public void ResetStatsPoint()
	{
		StatsStrength = 0;
		StatsDex = 0;
		StatsHp = 0;
		StatsLuk = 0;
	}

	// An administrator's reset: the account as new.
	public void AdminReset()
	{
		m_nExp = 0;
		gold = 0;
		cash = 0;
		life = 0;
		ClearEquipItem();
		ResetClearMapInfo();
	}

	public void ResetClearMapInfo()
	{
		mClearMapInfo.Clear();
		m_bSetClearMapInfo = false;
	}

	public void AddClearMapInfo(stClearMapInfo cInfo)
	{
		mClearMapInfo[cInfo.n32MapIndex] = cInfo;
	}

	// The match result replaces the map's entry.
	public void UpdateClearMapInfo(stClearMapInfo cInfo)
	{
		AddClearMapInfo(cInfo);
	}

	public CUnitControl.e_Rank GetClearMapRank(int nMapIndex)
	{
		stClearMapInfo info;
		return mClearMapInfo.TryGetValue(nMapIndex, out info) ? info.eClearRank : CUnitControl.e_Rank.NONE;
	}

	// Rewards still to take for the cleared map.
	public int GetClearMapReward(int nMapIndex)
	{
		stClearMapInfo info;
		return mClearMapInfo.TryGetValue(nMapIndex, out info) ? info.m_iRewardCount : 0;
	}

	// The furthest map cleared; 0 before any.
	public int GetPlayerLocation()
	{
		int nLocation = 0;
		foreach( int nMapIndex in mClearMapInfo.Keys )
			nLocation = Math.Max(nLocation, nMapIndex);
		return nLocation;
	}

	// The chapter of the furthest map cleared; 1 before any.
	public int GetPlayerChapter()
	{
		int nLocation = GetPlayerLocation();
		if( nLocation == 0 )
			return 1;
		CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_MAP_CONTROL);
		return Math.Max(1, (int)mapControl.GetMapInfo(nLocation).level);
	}
}
