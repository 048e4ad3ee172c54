using System.Collections.Generic;

/// <summary>
/// The quests (Data/Quest) and the player's progress in them, which the server's quest list sets.
/// </summary>
public class CQuestControl : CControl
{
	public enum e_State
	{
		progress,
		clear,
		reward,		// the reward is taken
	}

	public Dictionary<int, CQuestProcess> m_Quest = new Dictionary<int, CQuestProcess>();

	public override void Init()
	{
		m_Quest.Clear();
		foreach( Dictionary<string, string> row in LoadTable("Data/Quest") )
		{
			CQuestProcess quest = new CQuestProcess();
			quest.nStepIndex = Int(row, "index");
			quest.m_eType = (E_QUEST_TYPE)System.Enum.Parse(typeof(E_QUEST_TYPE), row["type"]);
			quest.m_SectionType = (E_QUEST_SECTION)System.Enum.Parse(typeof(E_QUEST_SECTION), row["section"]);
			quest.m_szUniqueName = row["uniqueName"];
			quest.m_szStepKey = row["stepName"];
			quest.nQuestNpc = Int(row, "npc");
			quest.nValue1 = Int(row, "value1");
			quest.nValue2_Max = Int(row, "max");
			quest.nValue3 = Int(row, "value3");
			quest.m_Reward.rewardtype = (E_QUEST_REWARD)System.Enum.Parse(typeof(E_QUEST_REWARD), row["reward"]);
			quest.m_Reward.quan = Int(row, "quan");
			m_Quest.Add(quest.nStepIndex, quest);
		}
	}

	// The server's progress for each quest it lists.
	public void SetQuestProcess(GameServer.CGamePacket.GS_C_QUEST_LIST revMsg)
	{
		if( revMsg.quest_list == null || revMsg.quest_list.array == null )
			return;
		foreach( GameServer.CGamePacket.PackQuest pack in revMsg.quest_list.array )
		{
			CQuestProcess quest;
			if( m_Quest.TryGetValue(pack.questIndex.n, out quest) )
			{
				quest.m_nState = pack.state.n;
				quest.nValue2_Now = pack.value.n;
			}
		}
	}

	// The reward of the quest is taken: it starts over from the server's value.
	public void SetQuestClear(int nQuestIndex, int nQuestKind, int nQuestValue, bool bEra, int nImgIndex)
	{
		CQuestProcess quest;
		if( m_Quest.TryGetValue(nQuestIndex, out quest) )
		{
			quest.m_nState = (int)e_State.progress;
			quest.nValue2_Now = nQuestValue;
		}
	}

	public int QuestClearCount()
	{
		int nCount = 0;
		foreach( CQuestProcess quest in m_Quest.Values )
			if( quest.m_nState == (int)e_State.clear )
				nCount++;
		return nCount;
	}

	public void ResetQuest()
	{
		foreach( CQuestProcess quest in m_Quest.Values )
		{
			quest.m_nState = (int)e_State.progress;
			quest.nValue2_Now = 0;
		}
	}

	public List<CQuestProcess> TypeQuestList(E_QUEST_TYPE eType)
	{
		List<CQuestProcess> list = new List<CQuestProcess>();
		foreach( CQuestProcess quest in m_Quest.Values )
			if( quest.m_eType == eType && quest.m_nState == (int)e_State.progress )
				list.Add(quest);
		return list;
	}

	// The quests of the type still in progress about the value (a map, a chapter).
	public List<CQuestProcess> CheckQuestList(E_QUEST_TYPE eType, int nValue)
	{
		return TypeQuestList(eType).FindAll(quest => quest.nValue1 == nValue);
	}

	public void CheckQuestMessage(E_QUEST_TYPE eType, int nValue)
	{
		ProcessQuests(CheckQuestList(eType, nValue));
	}

	public void CheckQuestMessage(E_QUEST_TYPE eType, int nValue, int nValue3)
	{
		ProcessQuests(CheckQuestList(eType, nValue).FindAll(quest => quest.nValue3 == nValue3));
	}

	// nCount steps at once (a purchase counts its amount).
	public void CheckQuestMessage(E_QUEST_TYPE eType, int nValue, int nValue3, int nCount)
	{
		ProcessQuests(CheckQuestList(eType, nValue).FindAll(quest => quest.nValue3 == nValue3), nCount);
	}

	// Each quest goes nCount steps on, here and on the server, and says so.
	void ProcessQuests(List<CQuestProcess> list, int nCount = 1)
	{
		GameServer.CGameClient gameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		CSystemMessageControl messageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(EControlID.CI_SYSTEM_MESSAGE_CONTROL);
		foreach( CQuestProcess quest in list )
		{
			if( gameClient != null )
				gameClient.SendC_GS_QUEST_PROCESS(quest.nStepIndex, nCount);
			quest.QuestProcess(nCount);
			messageControl.Add(E_SYS_MESSAGE.questitem, 5f, quest.stepName);
		}
	}
}
