/// <summary>
/// One row of the PvP class table (Data/PVPClass). A player's honor value is the class times ten
/// plus the points won in it; the row covers the values from m_nStartHonor on, m_nNeedHonor of them.
/// </summary>
public class CPVPClass
{
	public int m_nStartHonor;
	public int m_nNeedHonor;
	// The grade shown: class, step and star as three digits.
	public int m_nPVP;
	public int m_PVPGrade;
	public int m_nPVPUpScore;
	public int m_numberOfStars;
	public int n32AddPVPClassPoint;
	// Gold bonus of the class.
	public int m_nGoldBonus;
	// Honor a match gives, in percent of its total points.
	public int m_nRewardRate;

	// The honor gained inside this class.
	public int GetHonor(int nHonorValue)
	{
		return nHonorValue - m_nStartHonor;
	}

	// Honor for a match: the rate of its points, one more for each chapter past the first.
	public int RewardHonor(int nHonorValue, int mTotalPoint, int nChapter)
	{
		return mTotalPoint * m_nRewardRate / 100 + (nChapter - 1);
	}
}
