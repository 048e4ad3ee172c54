/// <summary>
/// One row of the lottery rate table (Data/LotteryTypeRate): how often a content type is drawn in
/// a chapter.
/// </summary>
public class CLotteryTypeRate
{
	public int m_iChapter;
	public eContentType m_ContentsCategory;
	public int m_type_weight;
}
