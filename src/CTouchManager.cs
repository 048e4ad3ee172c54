/// <summary>
/// Touch handling across scenes. ResetTouch drops the touch state before a scene change, so a
/// touch begun in one scene does not act in the next.
/// </summary>
public class CTouchManager
{
	public void ResetTouch()
	{
		CSingleton<CInput>.Instance.isHelpTouch = false;
		CSingleton<CInput>.Instance.isAndroidBackButton = false;
	}
}
