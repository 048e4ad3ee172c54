/// <summary>
/// One row of the item table (Data/Item): what an item of this index is and costs.
/// </summary>
public class CItemInfo
{
	public enum e_Part
	{
		weapon,
		armor,
		necklace,
		ring,
		earring,
		pet,
		costume_weapon,
		costume_armor,
		accessory,
		consume,
		material,
		etc,
	}

	public enum e_ShopType
	{
		coin,
	}

	public enum e_Option_Type
	{
		MP,
		Resist,
		RunePoint,
	}

	public enum e_EventType
	{
	}

	public int m_iItemIndex;
	public int index { get { return m_iItemIndex; } }
	public e_Part m_ePartType;
	public e_Part m_typeShopWeps { get { return m_ePartType; } }
	public e_ShopType m_typeShopType;
	public e_ShopType m_eShopType { get { return m_typeShopType; } }
	public int m_iAffix;
	public string m_strIconName;
	public string m_lEffectImage { get { return m_strIconName; } }
	public string m_EffectImage { get { return m_strIconName; } }
	public string m_szImageName { get { return m_strIconName; } }
	public string name;
	public string m_strItemEnumType;
	public int Tier;
	public int m_iGrade;
	public int m_iMaxLevel;
	public int m_iOption;
	public int m_iOptionValue;
	// Prices in life, gold and cash.
	public int m_iLifePrice;
	public int m_iGoldPrice;
	public int m_iCashPrice;
	// Power at level 0, and what each level adds.
	public int m_iPower;
	public int m_iPowerGrow;
	public int m_iAttack;
	public int m_iDefence;
	public int m_iRune;

	// The reward content an item of the part counts as; the accessories are the skill items.
	public int ContentTypeFromPartType(e_Part ePart)
	{
		switch( ePart )
		{
			case e_Part.weapon: return (int)eContentType.weapon;
			case e_Part.armor: return (int)eContentType.armor;
			case e_Part.costume_weapon: return (int)eContentType.weapon_costume;
			case e_Part.costume_armor: return (int)eContentType.armor_costume;
			case e_Part.pet: return (int)eContentType.pet;
		}
		return (int)eContentType.skill;
	}
}
