/// <summary>
/// One slot of the lottery board: what it gives and whether it was picked.
/// </summary>
public class CLotteryItem
{
	public eContentType m_ContentsCategory { get { return (eContentType)m_I_ContentsPart; } }
	public int m_I_ContentsPart;
	public int m_I_BonusCost;
	public int m_I_Picked;
	public CItem m_Item;
}
