using UnityEngine;

/// <summary>
/// The quest popup of a screen: a row a quest of CQuestControl with its progress and, on a clear
/// one, a button claiming its reward; the reward popup of the quest claimed.
/// </summary>
public class CQuestPopup
{
	public static CQuestPopup instance { get { return CSingleton<CQuestPopup>.Instance; } }

	// The quest whose reward was just taken; 0 for none.
	public int m_iQuestRewardIndex = 0;

	// The screen the popup is on.
	CUI m_UI;

	// Opens the quest popup on the screen, a row a quest.
	public void Init(CUI ui)
	{
		m_UI = ui;
		ui.RemovePopupUI("popup_quest(Clone)");
		GameObject popup = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_quest"));
		ui.AddDynamicUI(popup.transform, "Anchor");
		ui.AddPopupUI("popup_quest(Clone)");
		ui.EditButtonLinkScript("Btt_quest_close", ui);
		ui.EditButtonLinkFunction("Btt_quest_close", "RemovePopupUI");

		foreach( CQuestProcess quest in QuestControl().m_Quest.Values )
		{
			string strPostfix = quest.nStepIndex.ToString();
			GameObject row = (GameObject)Object.Instantiate(ResourceSwitcher.Load("Prefabs/UI/quest_item"));
			ui.AddDynamicUI(row.transform, "quest_grid", strPostfix);
			ui.EditUILabelText("txt_quest_name" + strPostfix, null, quest.m_szStepKey);
			ui.SetUIData("Btt_quest_reward" + strPostfix, quest.nStepIndex);
			ui.EditButtonLinkScript("Btt_quest_reward" + strPostfix, ui);
			ui.EditButtonLinkFunction("Btt_quest_reward" + strPostfix, "EH_btn_QuestReward");
		}
		ResetPopup();
	}

	// Claims the reward of the clear quest; the server's answer shows it.
	public void SendQuestReward(int nQuestIndex)
	{
		GameServer.CGameClient gameClient = CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_GAME) as GameServer.CGameClient;
		gameClient.SendC_GS_QUEST_REWARD(nQuestIndex);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty("script_const_waitting_for_reply", m_UI);
		m_UI.StartCoroutine("WaitForCloseEmpty", 10);
	}

	// What the claimed quest paid.
	public void ShowQuestRewardPopup(int iQuestRewardIndex)
	{
		CQuestProcess quest;
		if( !QuestControl().m_Quest.TryGetValue(iQuestRewardIndex, out quest) )
			return;
		string strReward = CLocalization.Get("script_const_get_reward_item").Replace("%1",
			CLocalization.Get("script_const_" + quest.m_Reward.rewardtype) + " +" + quest.m_Reward.quan);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(strReward, null, "EH_btn_popup_set_ok_OK", m_UI);
	}

	// The rows again from the quests' state: the progress, or that the reward is taken, and the
	// claim button on the clear ones only.
	public void ResetPopup()
	{
		foreach( CQuestProcess quest in QuestControl().m_Quest.Values )
		{
			string strPostfix = quest.nStepIndex.ToString();
			if( quest.m_nState == (int)CQuestControl.e_State.reward )
				m_UI.EditUILabelText("txt_quest_count" + strPostfix, null, "script_text_rewarded");
			else
				m_UI.EditUILabelText("txt_quest_count" + strPostfix, quest.nValue2_Now + "/" + quest.nValue2_Max);
			m_UI.ActiveUI("Btt_quest_reward" + strPostfix, quest.m_nState == (int)CQuestControl.e_State.clear);
		}
	}

	static CQuestControl QuestControl()
	{
		return (CQuestControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_QUEST_CONTROL);
	}
}
