using System.Collections.Generic;

/// <summary>
/// How many popups of each check are showing.
/// </summary>
public class OVERLAPPED_UI_CHECK_SET
{
	public static readonly OVERLAPPED_UI_CHECK_SET Instance = new OVERLAPPED_UI_CHECK_SET();

	Dictionary<CHECK_CONTROLLER.CHECK_TYPE, int> m_dicCount = new Dictionary<CHECK_CONTROLLER.CHECK_TYPE, int>();

	public void SetCount(CHECK_CONTROLLER.CHECK_TYPE type, int count)
	{
		m_dicCount[type] = count;
	}
}
