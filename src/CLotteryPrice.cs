/// <summary>
/// One row of the lottery price table (Data/LotteryPrice), by the player's chapter.
/// </summary>
public class CLotteryPrice
{
	public int m_iChapter;
	public int m_iLotteryCount;
	public int m_iResetPrice;
	public int m_iFreeLimitCount;
	public int m_iDailyFreeCouponCnt;
}
