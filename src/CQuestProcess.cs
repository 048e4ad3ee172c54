/// <summary>
/// A quest step of the quest table (Data/Quest) and the player's progress in it.
/// </summary>
public class CQuestProcess
{
	public int nStepIndex;
	public E_QUEST_TYPE m_eType;
	public E_QUEST_SECTION m_SectionType;
	public string m_szUniqueName;
	public string stepName;
	public int nQuestNpc;
	// What the quest is about (a map or a level), the count to reach and the count so far, and a
	// further condition (a rank or an item).
	public int nValue1;
	public int nValue2_Max;
	public int nValue2_Now;
	public int nValue3;
	public int m_nState = (int)CQuestControl.e_State.progress;

	// One more toward the goal; reaching it clears the quest.
	public void QuestProcess()
	{
		if( nValue2_Now < nValue2_Max )
			nValue2_Now++;
		if( nValue2_Now >= nValue2_Max )
			m_nState = (int)CQuestControl.e_State.clear;
	}
}
