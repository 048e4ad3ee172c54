using System.Collections.Generic;

/// <summary>
/// The other players of the current match.
/// </summary>
public class CUserControl : CControl
{
	public List<CUser> m_lstUser = new List<CUser>();

	public void AddUser(CUser user)
	{
		m_lstUser.Add(user);
	}
}
