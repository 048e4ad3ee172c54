/// <summary>
/// A reward of the gacha, the mail or the attendance.
/// </summary>
public struct stGachaElement
{
	public enum e_GachaRewardType
	{
	}
}

// The reward of one day of attendance.
public struct stDailyReward
{
}
