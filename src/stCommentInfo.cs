/// <summary>
/// One row of the lobby comment table (Data/Comment): when the character says a line.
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

	public e_Type m_eType;
	// How long the comment is said, in seconds.
	public float m_fTime;
}
