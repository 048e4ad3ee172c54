/*
 * Each m_-named property is a second name for a field (m_nClearType for n32MapIndex, m_nClearRank
 * for eClearRank, m_dtClearDate for tClearTime), so setting either name changes both; eClearRank
 * starts as NONE.
 */
using System;

/// <summary>
/// A map the player has cleared, with the best result.
/// </summary>
public class stClearMapInfo
{
	public int n32MapIndex;
	public int m_nClearType { get { return n32MapIndex; } set { n32MapIndex = value; } }
	public CUnitControl.e_Rank eClearRank = CUnitControl.e_Rank.NONE;
	public CUnitControl.e_Rank m_nClearRank { get { return eClearRank; } set { eClearRank = value; } }
	public DateTime tClearTime;
	public DateTime m_dtClearDate { get { return tClearTime; } set { tClearTime = value; } }
	public int n32LimitTime;
	public int nDropCapCash;
	public int nDropExp;
	public int m_nClearScore_Kill;
	public int m_nClearScore_Star;
	public int m_nMaxScore;
	public int m_iRewardCount;
	public bool bShareReward;
	public bool m_bRave;
}
