/// <summary>
/// How many popups of each check are showing; nothing in this part reads the count.
/// </summary>
public class OVERLAPPED_UI_CHECK_SET
{
	public static readonly OVERLAPPED_UI_CHECK_SET Instance = new OVERLAPPED_UI_CHECK_SET();

	public void SetCount(CHECK_CONTROLLER.CHECK_TYPE type, int count)
	{
	}
}
