/// <summary>
/// Touch handling across scenes. ࠄ drops the touch state before a scene change, so a touch begun
/// in one scene does not act in the next.
/// </summary>
public class CTouchManager
{
	public void ࠄ()
	{
		CSingleton<CInput>.ࢇ.isHelpTouch = false;
		CSingleton<CInput>.ࢇ.isAndroidBackButton = false;
	}
}
