using System.Collections.Generic;

/// <summary>
/// An item the player owns (or one shown in a shop or a lottery): its row of the item table and
/// its own server id, grade, level and options.
/// </summary>
public class CItem
{
	public class COption
	{
		public eItemOption m_opType;
		public int m_opValue;
	}

	public long serverId;
	public long m_nIndex { get { return serverId; } }
	public long m_uniqueID { get { return serverId; } set { serverId = value; } }

	public CItemInfo m_sItemInfo;
	public CItemInfo m_itemShopInfo { get { return m_sItemInfo; } }
	public CItemInfo Info { get { return m_sItemInfo; } }

	public int m_iGrade;
	public int eItemGrade { get { return m_iGrade; } }
	public CItem m_sItemAbility { get { return this; } }
	public int m_iGrowLevel;
	public int m_iItemID { get { return m_iGrowLevel; } }
	public int m_iEvolution;
	public int m_iCost;
	public int m_dwPrice { get { return m_iCost; } set { m_iCost = value; } }

	public List<COption> m_dicOption = new List<COption>();
	public List<COption> m_lstOption { get { return m_dicOption; } }

	public CItemInfo.e_Part m_eItemPart { get { return m_sItemInfo.m_ePartType; } }
	public CItemInfo.e_Part m_iSlotID { get { return m_eItemPart; } }
	public string m_strIconName { get { return m_sItemInfo.m_strIconName; } }
	public string m_itemIconName { get { return m_strIconName; } }
	public string m_strNameTag { get { return m_sItemInfo.name; } }
	public string m_strItemName { get { return m_strNameTag; } }
	public string name { get { return m_strNameTag; } }
	// The key of the item's description text.
	public string m_strDescTag { get { return m_strNameTag + "_desc"; } }
	// Whether the local player has it equipped.
	public bool m_bEquipped { get { return CSingleton<CClient>.Instance.m_Player.m_Info.IsEquipItem(serverId); } }

	public CItem(GameServer.CGamePacket.PackItem pack)
	{
		serverId = pack.m_nUniqueID.n;
		SetInfo(ItemControl().GetItemInfo(pack.m_nIndex.n));
	}

	// An item built from its table row alone; the row is the one of that shop type, part and affix.
	public CItem(long uniqueID, CItemInfo.e_ShopType eShopType, CItemInfo.e_Part ePart, int iAffix, string strEffectImage, bool bNew, int iGrowLevel, int iCount)
	{
		serverId = uniqueID;
		foreach( Dictionary<int, CItemInfo> rows in ItemControl().gameItemDB.Values )
			foreach( CItemInfo info in rows.Values )
				if( info.m_typeShopType == eShopType && info.m_ePartType == ePart && info.m_iAffix == iAffix && info.m_strIconName == strEffectImage )
					SetInfo(info);
		m_iGrowLevel = iGrowLevel;
	}

	static CItemControl ItemControl()
	{
		return (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
	}

	void SetInfo(CItemInfo info)
	{
		m_sItemInfo = info;
		m_iGrade = info.m_iGrade;
		m_dicOption.Clear();
		if( info.m_iOption != (int)eItemOption.none )
			m_dicOption.Add(new COption { m_opType = (eItemOption)info.m_iOption, m_opValue = info.m_iOptionValue });
	}

	public int GetOptionType()
	{
		return m_dicOption.Count > 0 ? (int)m_dicOption[0].m_opType : 0;
	}

	public int GetOptionValue()
	{
		return m_dicOption.Count > 0 ? m_dicOption[0].m_opValue : 0;
	}

	public bool IsMaxLevel()
	{
		return m_iGrowLevel >= m_sItemInfo.m_iMaxLevel;
	}

	// Each level adds a tenth of the base value.
	public int Attack()
	{
		return m_sItemInfo.m_iAttack * (10 + m_iGrowLevel) / 10;
	}

	public int Deffence()
	{
		return m_sItemInfo.m_iDefence * (10 + m_iGrowLevel) / 10;
	}

	public int RuneStat()
	{
		return m_sItemInfo.m_iRune * (10 + m_iGrowLevel) / 10;
	}
}
