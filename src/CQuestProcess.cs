/// <summary>
/// A quest step of the quest table (Data/Quest) and the player's progress in it.
/// </summary>
public class CQuestProcess
{
	public int nStepIndex;
	public E_QUEST_TYPE m_eType;
	public E_QUEST_SECTION m_SectionType;
	public string m_szUniqueName;
	// The step's name: its language key (Data/Quest), and its text in the language applied.
	public string m_szStepKey;
	public string stepName { get { return CLocalization.Get(m_szStepKey, false); } }
	public int nQuestNpc;
	// What the quest is about (a map or a level), the count to reach and the count so far, and a
	// further condition (a rank or an item).
	public int nValue1;
	public int nValue2_Max;
	public int nValue2_Now;
	public int nValue3;
	public int m_nState = (int)CQuestControl.e_State.progress;
	// What taking the reward of the clear quest pays.
	public stQuestReward m_Reward;

	// nCount more toward the goal (one by default); reaching it clears the quest.
	public void QuestProcess(int nCount = 1)
	{
		if( nValue2_Now < nValue2_Max )
			nValue2_Now = System.Math.Min(nValue2_Now + nCount, nValue2_Max);
		if( nValue2_Now >= nValue2_Max )
			m_nState = (int)CQuestControl.e_State.clear;
	}
}
