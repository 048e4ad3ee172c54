/// <summary>
/// One row of the lottery option table (Data/LotteryOption): the range an option of an item level,
/// part and option type is drawn in, and the range it starts in.
/// </summary>
public class CLotteryOption
{
	public int m_iLevel;
	public int m_iPart;
	public int m_iOption;
	public int m_iMin;
	public int m_fMax;
	public int m_iInitMin;
	public int m_iInitMax;
}
