/// <summary>
/// What a quest asks for.
/// </summary>
public enum E_QUEST_TYPE
{
	character_levelup,
	hunt_monster,
	mission_clear,
	mission_score,
	mission_useitem,
	chapter_clear,
	pvp_result,
	buy_cash,
}

// The group a quest is listed in.
public enum E_QUEST_SECTION
{
	quest_basic,
}

// What a quest's reward is (odin is the cash).
public enum E_QUEST_REWARD
{
	gold,
	odin,
	life,
}

// What a purchase event is tied to.
public enum E_EVENT_TYPE
{
	cash_buy,
	gold_buy,
	life_buy,
}
