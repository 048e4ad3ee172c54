/// <summary>
/// The title screen's menu. ManageOnTitleBtn turns its buttons on once the version and the
/// agreement are checked.
/// </summary>
public class CTitleMenu
{
	public bool m_bTitleBtnOn = false;

	public void ManageOnTitleBtn()
	{
		m_bTitleBtnOn = true;
	}
}
