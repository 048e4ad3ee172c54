/// <summary>
/// One row of the lobby comment table (Data/Comment): a line the character says, and when.
/// </summary>
public struct stCommentInfo
{
	public enum e_Type
	{
		normal,
		touch,
		login,
		loginWeek,
		rotation,
		min3,
		min5,
		min10,
	}

	public int m_nIndex;
	public e_Type m_eType;
	public string m_strKey;
}
