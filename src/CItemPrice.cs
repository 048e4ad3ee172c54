/// <summary>
/// One row of the item price table (Data/ItemPrice): what growing an item of a grade, level and
/// evolution costs, and the cash a lottery draw of it costs by part.
/// </summary>
public class CItemPrice
{
	public int m_iGrade;
	public int m_iGrowLevel;
	public int m_iEvolution;
	public int m_iGold;
	public int m_iLotteryCash;
	public int m_iLotteryCashCostume;

	// Costumes draw at their own price.
	public int GetLotteryCash(CItemInfo.e_Part iSlotID)
	{
		if( iSlotID == CItemInfo.e_Part.costume_weapon || iSlotID == CItemInfo.e_Part.costume_armor )
			return m_iLotteryCashCostume;
		return m_iLotteryCash;
	}
}
